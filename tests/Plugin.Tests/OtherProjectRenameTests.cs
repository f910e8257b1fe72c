using System;
using System.IO;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;
using Xunit;

namespace Plugin.Tests
{
    [Collection("Plugin")]
    public class OtherProjectRenameTests
    {
        private readonly PluginFixture _fixture;

        public OtherProjectRenameTests(PluginFixture fixture)
        {
            _fixture = fixture;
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
