/*
 * Base for project-content operation lists that depend on the selection. For a single file it
 * converts the FileItem back to a ProjectContentEntity and offers Save only when that content
 * belongs to the current project, followed by save-as and a load-into submenu. For several files
 * it offers save-as and, if the root directory resolves, the load-into submenu. The submenu lists
 * each open project except the one the content comes from. Opening, closing or switching projects
 * changes these lists, so all three events trigger OnRefreshRequired. Exceptions go to Error and
 * produce a null list.
 */
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Collection;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.UI.Services.Project
{
    public abstract class ProjectContentOperationService : SelectionOperationService
    {
        private IConverter<ProjectContentEntity, FileSystemItem> _converter;
        private IRevitInfoService _revitInfoService;

        protected ProjectContentOperationService(ICommandProvider provider) : base(provider)
        {
            // The subscriptions are made in the constructor through the lazy property, so
            // IRevitInfoService must be resolvable from Container when any derived service is
            // constructed.
            RevitInfoService.ProjectOpen += RevitInfoService_ProjectOpen;
            RevitInfoService.ProjectClosed += RevitInfoService_ProjectClosed;
            RevitInfoService.ProjectChanged += RevitInfoService_ProjectChanged;
        }

        private IConverter<ProjectContentEntity, FileSystemItem> Converter =>
            _converter ?? (_converter = Container.GetService<IConverter<ProjectContentEntity, FileSystemItem>>());

        private IRevitInfoService RevitInfoService =>
            _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());

        protected override async Task<OperationEntity[]> GetMultiFilesOperations(IFileSystemContext context)
        {
            try
            {
                var operations = new List<OperationEntity>(3);
                // The operation is looked up by the name "ProjectSaveAs" and its header is
                // overridden with the text for "save as".
                operations.Append(GetOperation("ProjectSaveAs", operation => { operation.Header = "另存为"; }));
                // With several files the root directory's Id stands in for the content's project
                // id, so the root project is excluded from the submenu. If the root lookup fails,
                // no load-into entry is added at all.
                var rootResult = await context.GetFileSystem().GetRootDirectory();
                if (rootResult.Result == Tools.Basic.Result.Success)
                {
                    operations.Append(await CreateLoadInToProjectOperation(rootResult.Data.Id, context));
                }
                return operations.ToArray();
            }
            catch (Exception e)
            {
                // Any failure, including in the service calls, is reported through Error, and the
                // caller gets null instead of a partial list.
                Error(e);
                return null;
            }
        }

        protected override async Task<OperationEntity[]> GetSingleFileOperations(FileItem file, IFileSystemContext context)
        {
            try
            {
                // ConvertBack recovers the ProjectContentEntity. content.ProjectId is read below
                // without a null check, so a null conversion ends in the catch block.
                var content = Converter.ConvertBack(file);
                var operations = new List<OperationEntity>(3);
                var projectResult = await RevitInfoService.GetCurrentProject();
                // Save is added only when the current project is known and owns this content. For
                // example, content of project A while B is current yields only save-as and
                // load-into.
                if (projectResult.Result == Tools.Basic.Result.Success && projectResult.Data.Id == content.ProjectId)
                    operations.Append(GetOperation(PredefinedCommands.Save));
                operations.Append(GetOperation("ProjectSaveAs", operation => { operation.Header = "另存为"; }));
                operations.Append(await CreateLoadInToProjectOperation(content.ProjectId, context));
                return operations.ToArray();
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        private async Task<OperationEntity> CreateLoadInToProjectOperation(Tools.Basic.EntityId currentProjectId, IFileSystemContext context)
        {
            var getProjectsResult = await RevitInfoService.GetOpenProjects(false);
            // A null Data becomes an empty array. Filtering out currentProjectId keeps content
            // from being offered for loading into its own project.
            var availableProjects = (getProjectsResult.Data?.Where(project => project.Id != currentProjectId))?.ToArray() ?? new Core.Entities.Domain.ProjectEntity[0];
            // The parent item's DelegateCommand can execute only if another project is open. Since
            // availableProjects is captured once, that state and the sub-items stay as built until
            // a refresh rebuilds the list. Each sub-item carries a load command for its project,
            // with the context attached.
            return new OperationEntity
            {
                Header = "载入到其他项目",
                Name = "LoadInto",
                Command = new CommandEntity(
                    new DelegateCommand(null, param => availableProjects.Any())),
                SubItems = availableProjects.Select(project => new OperationEntity
                {
                    Header = project.Name,
                    Command = new CommandEntity(new ProjectContentLoadIntoAnotherProjectCommand(project)) { Context = context }
                }).ToArray()
            };
        }

        private void RevitInfoService_ProjectChanged(object sender, EventArgs e)
        {
            OnRefreshRequired();
        }

        /// <summary>
        /// Closing or opening a project changes both the current project and the load-into targets,
        /// so each of these handlers requests a rebuild.
        /// </summary>
        private void RevitInfoService_ProjectClosed(object sender, Tools.Basic.EntityId e)
        {
            OnRefreshRequired();
        }

        private void RevitInfoService_ProjectOpen(object sender, Tools.Basic.EntityId e)
        {
            OnRefreshRequired();
        }
    }
}
