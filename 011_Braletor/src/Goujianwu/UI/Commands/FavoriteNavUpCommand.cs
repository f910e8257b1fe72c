/*
 * Moves the view up one level by asking the file system for the current directory's parent and
 * changing to the first one returned. When no parent is found and the current directory has the
 * root's id, it shows the local home path through the view service instead. A failed parent lookup
 * anywhere else does nothing.
 */
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class FavoriteNavUpCommand : FileSystemContextCommand
    {
        private IViewService _viewService;
        /// <summary>
        /// The view service is resolved from the container on first use, then reused.
        /// </summary>
        private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

        public override string GetCommandKey()
        {
            return PredefinedCommands.NavUp.Name();
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            return true;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            var currentDirectory = context.GetCurrentDirectory();
            var parentResult = await context.GetFileSystem().GetParent(currentDirectory, false);
            if (parentResult.Success())
            {
                var parent = parentResult.Data[0];
                await context.ChangeDirectory(parent);
            }
            else
            {
                var rootDirectoryResult = await context.GetFileSystem().GetRootDirectory();
                // Ids are compared rather than objects, so a root instance fetched separately
                // still matches.
                if (rootDirectoryResult.Success() && rootDirectoryResult.Data.Id == currentDirectory.Id)
                {
                    ViewService.ShowPath("/local/home");
                }
            }
        }
    }
}
