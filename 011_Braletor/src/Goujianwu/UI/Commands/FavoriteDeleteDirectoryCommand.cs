/*
 * Removes the selected favorites items through the context's file system after the user confirms.
 * CanExecute asks the file system whether the selection can be deleted. Execute shows a
 * confirmation, then deletes by item Id under the loading indicator. On success it removes the
 * items from the context and stores them as execution data under the execution id.
 */
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class FavoriteDeleteDirectoryCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.DeleteDirectory.Name();
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            var selected = context.GetSelectedItems();
            // Reads the task's Result, so this waits for the CanDelete check before returning; a
            // null selection disables the command.
            return selected != null && context.GetFileSystem().CanDelete(selected).Result.Data;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            var selected = context.GetSelectedItems();
            if (selected == null)
                return;

            // The prompt uses the folder wording if any selected item is a DirectoryItem and the
            // selection wording otherwise; only a true dialog result goes on to delete.
            if (await context.GetViewService().ShowMessageDialog(new MessageDialogData("移除",
                selected.Any(item => item is DirectoryItem) ? $"确定移除当前本文件夹吗？" : "确定移除当前所选内容吗？")))
                await context.RunWithLoading(async () =>
                {
                    try
                    {
                        if ((await context.GetFileSystem().Delete(selected.Select(item => item.Id).ToArray())).Result == Result.Success)
                        {
                            // Items leave the context only after the delete reports Success.
                            context.RemoveItems(selected);
                            context.GetViewService()?.NotifyInfo("移除成功");
                            SetExecutionData(executionId, new FavoriteDeleteDirectoryExecutionData
                            {
                                DeletedItems = selected
                            });
                        }
                        else
                        {
                            context.GetViewService()?.NotifyError("移除失败");
                        }
                    }
                    catch (System.Exception e)
                    {
                        this.Error(e);
                        context.GetViewService()?.NotifyError("移除失败");
                    }

                });
        }
    }

    internal class FavoriteDeleteDirectoryExecutionData : ExecutionData
    {
        public FileSystemItem[] DeletedItems { get; internal set; }
    }
}
