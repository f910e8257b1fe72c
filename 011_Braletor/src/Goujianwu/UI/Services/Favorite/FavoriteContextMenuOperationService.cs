/*
 * Chooses the context-menu operations for a single selected favorite directory or file, following
 * the same rules as the active favorites bar. It differs in supplying the header text at each
 * call: delete gets its header when it is offered, and locate gets its header whenever the context
 * is in normal status. A read-only directory gets only the reveal operation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.Entities;
using System;

namespace Braletor.Goujianwu.UI.Services.Favorite
{
    internal class FavoriteContextMenuOperationService : SelectionOperationService
    {
        public FavoriteContextMenuOperationService(ICommandProvider provider) : base(provider)
        {
        }

        protected override async Task<OperationEntity[]> GetSingleDirectoryOperations(DirectoryItem directory,
            IFileSystemContext context)
        {
            if (context != null)
            {
                try
                {
                    // If the read-only value is absent or not a boolean, the cast throws; that is
                    // ignored and the root comparison decides instead.
                    if ((bool)directory.GetValue("readonly"))
                    {
                        return new[]
                            {GetOperation("RevealItemCommand", operation => operation.Header = "打开文件夹所在位置")};
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                var rootResult = await context.GetFileSystem().GetRootDirectory();
                if (rootResult.Result == Result.Success)
                {
                    var parents = await context.GetFileSystem().GetParent(directory);
                    if (parents.Result == Result.Success)
                    {
                        // Example: a root id A and a parent list starting with A yields reveal
                        // plus delete, while a parent list starting with B, or an empty list with
                        // its null id, yields reveal only.
                        var operations = rootResult.Data.Id != parents.Data.FirstOrDefault()?.Id
                            ? new List<OperationEntity>
                            {
                                GetOperation("RevealItemCommand",
                                    op => op.Header = "打开文件夹所在位置")
                            }
                            : new List<OperationEntity>
                            {
                                GetOperation("RevealItemCommand",
                                    op => op.Header = "打开文件夹所在位置"),
                                GetOperation(PredefinedCommands.Delete,
                                    op => op.Header = "移除文件夹")
                            };

                        if (context.GetCurrentStatus() == FileSystemStatus.Normal)
                        {
                            operations.Add(
                                GetOperation("LocateItemCommand", operation => operation.Header = "打开所在文件夹"));
                        }
                        
                        return operations.ToArray();
                    }
                }
            }

            // Null signals that no operations could be worked out, either because there is no
            // context or because the root or parent lookup did not succeed.
            return null;
        }

        protected override Task<OperationEntity[]> GetSingleFileOperations(FileItem file, IFileSystemContext context)
        {
            var operations = new List<OperationEntity>
            {
                GetOperation(PredefinedCommands.Remove),
                GetOperation("RevealItemCommand",
                    op => op.Header = "打开文件所在位置")
            };
            
            // For files, remove and reveal are always present, and locate is appended last only in
            // normal status.
            if (context.GetCurrentStatus() == FileSystemStatus.Normal)
            {
                operations.Add(
                    GetOperation("LocateItemCommand", operation => operation.Header = "打开所在文件夹"));
            }
            
            return Task.FromResult(operations.ToArray());
        }
    }
}
