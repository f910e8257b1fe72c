/*
 * Opens the first selected item in the Windows shell. Its id is looked up through the favorite
 * content service. A directory entity is opened directly by its physical path, and a file entity
 * is shown selected in an Explorer window. The path is stored as execution data only when one of
 * these two cases matched and the path is not blank. Any exception is logged through Error, and
 * the user is shown an error notice.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class FavoriteRevealItemCommand : FileSystemContextCommand
    {
        #region Private

        private IFavoriteContentService _favoriteContentService;

        /// <summary>
        /// Resolved from the container on first use, then reused.
        /// </summary>
        private IFavoriteContentService FavoriteContentService =>
            _favoriteContentService ?? (_favoriteContentService = Container.GetService<IFavoriteContentService>());

        #endregion

        public override string GetCommandKey()
        {
            return "RevealItemCommand";
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            return true;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                var selectedItem = context.GetSelectedItems()?.FirstOrDefault();
                var result = await FavoriteContentService.LookUp(selectedItem?.Id);
                if (result.Success())
                {
                    string path = null;
                    switch (result.Data)
                    {
                        case FavoriteDirectoryEntity directory:
                            // Process.Start given a folder path hands it to the shell, which opens
                            // the folder.
                            Process.Start(directory.PhysicalPath);
                            path = directory.PhysicalPath;
                            break;
                        case FavoriteFileEntity file:
                            // Explorer's /select switch opens the containing folder with the file
                            // highlighted; the path is quoted so spaces survive, e.g. C:\A B\x.txt
                            // becomes /select, "C:\A B\x.txt".
                            var processStartInfo = new ProcessStartInfo
                            {
                                FileName = "explorer.exe",
                                Arguments = $" /select, \"{file.PhysicalPath}\""
                            };
                            new Process
                            {
                                StartInfo = processStartInfo
                            }.Start();
                            path = file.PhysicalPath;
                            break;
                    }

                    // A lookup result of any other type leaves path null, so no execution data is
                    // recorded.
                    if (!string.IsNullOrWhiteSpace(path))
                    {
                        SetExecutionData(executionId, new FavoriteRevealExecutionData() { ItemPath = path });
                    }
                }
            }
            catch (Exception ex)
            {
                Error(ex);
                context.GetViewService()?.NotifyError("打开当文件夹失败");
            }
        }
    }
}
