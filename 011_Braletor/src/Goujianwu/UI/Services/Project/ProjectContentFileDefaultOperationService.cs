/*
 * Offers the default file operations only while the browsed file system's root is the project
 * RevitInfoService reports as current, and only for a selection of at most one item. It fetches
 * the root directory, then the current project, converts that project to a FileSystemItem and
 * compares the two ids. Any failed result, an id mismatch or two or more selected items yields
 * null. Because the answer depends on which project is current, a ProjectChanged event requests a
 * refresh.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.Services.Private;
using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.UI.Services.Project
{
    internal class ProjectContentFileDefaultOperationService : FileDefaultOperationService
    {
        private IAsyncConverter<ProjectEntity, FileSystemItem> _projectConverter;
        private IRevitInfoService _revitInfoService;

        private IAsyncConverter<ProjectEntity, FileSystemItem> ProjectConverter =>
            _projectConverter ?? (_projectConverter = Container.GetService<IAsyncConverter<ProjectEntity, FileSystemItem>>());

        private IRevitInfoService RevitInfoService =>
            _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());

        public ProjectContentFileDefaultOperationService(ICommandProvider provider) : base(provider)
        {
            // The subscription goes through the lazy property, so Container must already resolve
            // IRevitInfoService when this service is constructed.
            RevitInfoService.ProjectChanged += RevitInfoService_ProjectChanged;
        }

        public override async Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            var rootResult = await context.GetFileSystem().GetRootDirectory();
            if (rootResult.Result == Tools.Basic.Result.Success)
            {
                var currentProjectResult = await RevitInfoService.GetCurrentProject();
                if (currentProjectResult.Result == Tools.Basic.Result.Success)
                {
                    var project = await ProjectConverter.ConvertAsync(currentProjectResult.Data);
                    // The comparison uses the converted project's Id, not
                    // currentProjectResult.Data directly. For example, browsing project A while B
                    // is current fails here and returns null.
                    if (rootResult.Data.Id == project.Id)
                    {
                        if ((context.GetSelectedItems()?.Length ?? 0) <= 1)
                        {
                            return await base.GetOperations(context);
                        }
                    }
                }
            }
            return null;
        }

        private void RevitInfoService_ProjectChanged(object sender, EventArgs e)
        {
            OnRefreshRequired();
        }
    }
}
