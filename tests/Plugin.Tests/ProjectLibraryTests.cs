using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;
using Xunit;

namespace Plugin.Tests
{
    [Collection("Plugin")]
    public class ProjectLibraryTests
    {
        private readonly PluginFixture _fixture;

        public ProjectLibraryTests(PluginFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// The project library's rename (ProjectContentRenameCommand): the family of the open document is renamed
        /// through the project content service (the rename event in Revit's API context) and listed under its new
        /// name by the names the rename dialog checks (GetContentNames, here narrowed by a keyword). The contents'
        /// own listing (GetContents) sorts by WPF thumbnails, which Mono can't load.
        /// </summary>
        [Fact]
        public async Task RenamedFamilyIsListedUnderItsNewName()
        {
            var document = _fixture.OpenProject();
            foreach (var name in new[] { "Chair", "Desk" })
            {
                var file = Path.Combine(Path.GetTempPath(), "plugin-tests-families", Guid.NewGuid().ToString(), name + ".rfa");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.Copy(Path.Combine(_fixture.DataFolder, "files", "1001-2020.rfa"), file);
                using (var transaction = new Transaction(document, "Load Family"))
                {
                    transaction.Start();
                    document.LoadFamily(file, out _);
                    transaction.Commit();
                }
            }
            var project = (await _fixture.Container.GetService<IRevitInfoService>().GetCurrentProject()).Data;
            var service = _fixture.Container.GetService<IProjectContentService>();
            var names = await service.GetContentNames(project.Id, new ListProjectContentCriteriaEntity { Keyword = "hair" });
            Assert.Equal(new[] { "Chair" }, names);
            var family = document.FindFamily("Chair");
            var chair = _fixture.Container.GetService<IConverter<Family, ProjectContentEntity>>().Convert(family);

            Assert.True(await service.RenameContent(chair, "Armchair"));

            Assert.Equal(new[] { "Armchair" }, await service.GetContentNames(project.Id, new ListProjectContentCriteriaEntity { Keyword = "hair" }));
            Assert.Same(family, document.FindFamily("Armchair"));
        }

        /// <summary>
        /// 载入到其他项目 is rebuilt when a project is closed (ProjectClosed asks for a refresh, and the page
        /// rebuilds at once from GetOpenProjects): a project closed while another is active is no longer among them.
        /// </summary>
        [Fact]
        public void AClosedProjectIsNoLongerOpenWhenItsCloseIsRaised()
        {
            var a = _fixture.OpenProject();
            var b = _fixture.OpenProject();
            var c = _fixture.OpenProject();
            new UIDocument(a).ActiveView = a.ActiveView;
            var service = _fixture.Container.GetService<IRevitInfoService>();
            var converter = _fixture.Container.GetService<IConverter<Document, ProjectEntity>>();
            var names = new[] { a, b, c }.Select(document => converter.Convert(document).Name).ToArray();
            string[] open = null;
            EventHandler<EntityId> closed = (sender, id) => open = service.GetOpenProjects(false).Result.Data.Select(project => project.Name).ToArray();
            service.ProjectClosed += closed;
            try
            {
                c.Close(false);
            }
            finally
            {
                service.ProjectClosed -= closed;
            }

            Assert.Contains(names[0], open);
            Assert.Contains(names[1], open);
            Assert.DoesNotContain(names[2], open);
        }

        /// <summary>
        /// Closing the active project leaves none active; a project closed after that is still closed for the
        /// project library: ProjectClosed is raised for it and it is no longer among the open projects.
        /// </summary>
        [Fact]
        public void AProjectClosedWhileNoneIsActiveIsNoLongerOpen()
        {
            var a = _fixture.OpenProject();
            var b = _fixture.OpenProject();
            var service = _fixture.Container.GetService<IRevitInfoService>();
            var name = _fixture.Container.GetService<IConverter<Document, ProjectEntity>>().Convert(a).Name;
            b.Close(false);
            var closed = new List<EntityId>();
            EventHandler<EntityId> onClosed = (sender, id) => closed.Add(id);
            service.ProjectClosed += onClosed;
            try
            {
                a.Close(false);
            }
            finally
            {
                service.ProjectClosed -= onClosed;
            }

            Assert.Equal(new[] { new EntityId(a.DocumentId()) }, closed);
            Assert.DoesNotContain(name, service.GetOpenProjects(false).Result.Data.Select(project => project.Name));
        }

        private Family Load(Document document, string name)
        {
            var file = Path.Combine(Path.GetTempPath(), "plugin-tests-families", Guid.NewGuid().ToString(), name + ".rfa");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Copy(Path.Combine(_fixture.DataFolder, "files", "1001-2020.rfa"), file);
            return document.ImportFamily(file, null, true);
        }

        /// <summary>
        /// The project library's rename of a family of project A while project B is the active document: the
        /// family is renamed in A, and B's family of the same element id is left alone.
        /// </summary>
        [Fact]
        public async Task AFamilyOfAnInactiveProjectIsRenamedInItsOwnProject()
        {
            var chair = Load(_fixture.OpenProject(), "Chair");
            var desk = Load(_fixture.OpenProject(), "Desk");
            Assert.Equal(chair.Id, desk.Id);
            var content = _fixture.Container.GetService<IConverter<Family, ProjectContentEntity>>().Convert(chair);

            Assert.True(await _fixture.Container.GetService<IProjectContentService>().RenameContent(content, "Armchair"));

            Assert.Equal("Armchair", chair.Name);
            Assert.Equal("Desk", desk.Name);
        }
    }
}
