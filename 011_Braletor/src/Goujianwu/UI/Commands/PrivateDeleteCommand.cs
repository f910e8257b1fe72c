/*
 * Deletes the selected items after a confirmation dialog, sending all their ids to the file system
 * in one call while a loading indicator runs. On success the items are taken out of the context's
 * list directly rather than by reloading it. A notice is then shown, and the execution data
 * records whether more than one item was deleted.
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
    /// Deletes the selected items of the private cloud after the user confirms; a folder goes with
    /// everything in it.
    /// </summary>
    internal class PrivateDeleteCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.Delete.Name();
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            var selected = context.GetSelectedItems();
            return selected != null && selected.Length != 0;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            var selected = context.GetSelectedItems();
            if (selected == null || selected.Length == 0)
            {
                return;
            }

            // With one item the question names it; with several it asks about the selection as a
            // whole. A declined dialog ends the command with nothing sent.
            if (!await context.GetViewService().ShowMessageDialog(new MessageDialogData("删除",
                    selected.Length == 1 ? $"确定要删除“{selected[0].Name}”吗？" : "确定要删除所选内容吗？")))
            {
                return;
            }

            await context.RunWithLoading(async () =>
            {
                try
                {
                    // The list changes only when the whole deletion succeeds.
                    if ((await context.GetFileSystem().Delete(selected.Select(item => item.Id).ToArray())).Success())
                    {
                        // The same selected array whose ids were sent is removed, so the list
                        // matches what was deleted.
                        context.RemoveItems(selected);
                        context.GetViewService()?.NotifyInfo("删除成功");
                        SetExecutionData(executionId, new DeleteExecutionData { IsBatch = selected.Length > 1 });
                    }
                    else
                    {
                        context.GetViewService()?.NotifyError("删除失败");
                    }
                }
                catch (Exception e)
                {
                    Error(e);
                    context.GetViewService()?.NotifyError("删除失败");
                }
            });
        }
    }
}
