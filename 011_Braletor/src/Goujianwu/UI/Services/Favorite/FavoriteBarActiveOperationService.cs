/*
 * Chooses which operations the active favorites bar offers for a single selected directory or
 * file. A directory marked read-only gets only the reveal operation. Otherwise the choice depends
 * on how the directory's parent list compares with the file system root, and a locate operation is
 * added when the context is in normal status. The constructor sets headers for the locate and
 * delete operations through GetOperation, while the later calls for those two pass no header
 * setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;

namespace Braletor.Goujianwu.UI.Services.Favorite
{
    internal class FavoriteBarActiveOperationService : SelectionOperationService
    {
        public FavoriteBarActiveOperationService(ICommandProvider provider) : base(provider)
        {
            GetOperation("LocateItemCommand", operation => operation.Header = "打开所在文件夹");

            GetOperation(PredefinedCommands.Delete, operation => operation.Header = "移除文件夹");
        }

        protected override async Task<OperationEntity[]> GetSingleDirectoryOperations(DirectoryItem directory,
            IFileSystemContext context)
        {
            if (context != null)
            {
                try
                {
                    // A missing or non-boolean value makes reading or casting throw; the exception
                    // is swallowed and the root-based rules below apply instead.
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
                        // Delete is offered only when the first entry of the parent list has the
                        // root's id. An empty parent list gives a null id, which differs from a
                        // non-null root id, so in that case only reveal is offered.
                        var operations = rootResult.Data.Id != parents.Data.FirstOrDefault()?.Id
                            ? new List<OperationEntity>
                            {
                                GetOperation("RevealItemCommand", operation => operation.Header = "打开文件夹所在位置")
                            }
                            : new List<OperationEntity>
                            {
                                GetOperation("RevealItemCommand", operation => operation.Header = "打开文件夹所在位置"),
                                GetOperation(PredefinedCommands.Delete)
                            };

                        if (context.GetCurrentStatus() == FileSystemStatus.Normal)
                        {
                            operations.Add(GetOperation("LocateItemCommand"));
                        }
                        
                        return operations.ToArray();
                    }
                }
            }

            // Reached when the context is null or either lookup fails, so callers get null rather
            // than an empty array.
            return null;
        }

        protected override Task<OperationEntity[]> GetSingleFileOperations(FileItem file, IFileSystemContext context)
        {
            var operations = new List<OperationEntity>
            {
                GetOperation(PredefinedCommands.Remove),
                GetOperation("RevealItemCommand", operation => operation.Header = "打开文件所在位置")
            };
            
            if (context.GetCurrentStatus() == FileSystemStatus.Normal)
            {
                operations.Add(GetOperation("LocateItemCommand"));
            }
            
            return Task.FromResult(operations.ToArray());
        }
    }
}
