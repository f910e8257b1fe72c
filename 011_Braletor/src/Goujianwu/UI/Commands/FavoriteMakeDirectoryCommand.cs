/*
 * Lets the user pick a local folder and adds it as an entry under the file system root, unless an
 * entry for that path already exists. The steps are: ask the view service for a folder, list the
 * root's items to check for a duplicate, and derive an alias from the folder name. It then calls
 * MakeDirectory with the path as the id, switches the view to the root and notifies the user. On
 * success the path and alias are stored as execution data for this execution id.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.Commands
{
    /// <summary>
    ///     添加文件目录
    /// </summary>
    internal class FavoriteMakeDirectoryCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.MakeDirectory.Name();
        }

        /// <summary>
        /// Always enabled; a cancelled folder picker is handled inside Execute instead.
        /// </summary>
        protected override bool CanExecute(IFileSystemContext context)
        {
            return true;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            // AliasName starts empty, so it is always filled from the folder name below.
            var newDirectory = new LoadDirectoryInputEntity { AliasName = "", DirectoryPath = "" };
            var path = await context.GetViewService().SelectLocalDirectory();
            // A cancelled or blank selection ends the command with no message.
            if(string.IsNullOrWhiteSpace(path))
            return;
            else
            {
                newDirectory.DirectoryPath = path;
            }
            if (!string.IsNullOrWhiteSpace(newDirectory.DirectoryPath))
            {
                var fileSystem = context.GetFileSystem();
                var rootDirectoryResult = await fileSystem.GetRootDirectory();
                // If the root cannot be read, nothing is added and no message is shown.
                if (rootDirectoryResult.Success())
                {
                    var listResult = await fileSystem.ListItems(rootDirectoryResult.Data, new ListItemOptions());
                    // Root entries are keyed by their physical path ending in a separator, so a
                    // duplicate is found by comparing the chosen path, so ended, with each id.
                    if (listResult.Success() && listResult.Data.Where(w => newDirectory.DirectoryPath.EnsureDirectorySeparator().Equals(w.Id.Value)).Any())
                    {
                        context.GetViewService()?.NotifyError("文件夹已经存在");
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(newDirectory.AliasName))
                    {
                        // Example: a chosen path C:\Data\Models gives the alias Models, the last
                        // segment of the path.
                        newDirectory.AliasName = new DirectoryInfo(newDirectory.DirectoryPath).Name;
                    }
                    var makeDirectoryResult = await fileSystem.MakeDirectory(new EntityId(newDirectory.DirectoryPath), newDirectory.AliasName);
                    if (makeDirectoryResult.Success())
                    {
                        // The view is moved to the root, the level where the new entry sits.
                        await context.ChangeDirectory(rootDirectoryResult.Data);
                        context.GetViewService()?.NotifyInfo("添加文件夹成功");
                        SetExecutionData(executionId, new FavoriteMakeDirectoryExecutionData { DirectoryPath = newDirectory.DirectoryPath, Alias = newDirectory.AliasName });
                    }
                    else
                    {
                        // A failed MakeDirectory only shows an error; no execution data is
                        // recorded.
                        context.GetViewService()?.NotifyError("添加文件夹失败");
                    }
                }
            }
        }
    }
}
