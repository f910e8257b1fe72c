/*
 * Moves the view to the directory that contains the first selected item, and records which item
 * and directory were involved. The command runs only while the context status is Browsing. It asks
 * the file system for the item's parent and clears the search keyword before changing directory.
 * It then stores the item and directory as execution data for this execution id, and any exception
 * is passed to Error.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.Commands
{
    /// <summary>
    ///     查找收藏夹的目标文件夹命令
    /// </summary>
    internal class FavoriteLocateItemCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return "LocateItemCommand";
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            return context.GetCurrentStatus() == FileSystemStatus.Browsing;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                if (context.GetSelectedItems().FirstOrDefault() is FileSystemItem selected)
                {
                    var result = await context.GetFileSystem().GetParent(selected, false);
                    // Only a successful result whose first entry is a DirectoryItem is used; an
                    // empty or non-directory result leaves the view unchanged and sets no
                    // execution data.
                    if (result.Success() && result.Data.FirstOrDefault() is DirectoryItem parent)
                    {
                        context.SetSearchKeyword(string.Empty);
                        await context.ChangeDirectory(parent);
                        SetExecutionData(executionId, new FavoriteLocateItemExecutionData { Item = selected, TargetDirectory = parent });
                    }
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }
    }
}
