/*
 * Shares exactly one file-system item. FileSystemExecute dispatches on the parameter type to one
 * of the two Execute overloads, and both funnel into DoShare. DoShare asks the net-disk content
 * service to share the item's id, then opens the sharing dialog with a view model built for the
 * item and the returned info. It records execution data only after that succeeds. Any failure is
 * logged and shown as an error notice through the context's view service.
 */
using Braletor.Goujianwu.Core.Entities.NetDisk;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;
using Braletor.Goujianwu.UI.Views;
using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.UI.Commands
{
    # region Data

    # endregion

    # region Command

    internal class PrivateContentShareCommand : FileSystemCommand
    {
        public const string CommandKey = "Share";

        public override bool CanExecute(IFileSystemContext context)
        {
            var items = context?.GetSelectedItems();
            // Enabled only for a selection of exactly one non-null item; an empty, multiple or
            // null selection disables it.
            return items?.Length == 1 && items[0] != null;
        }

        public override bool CanExecute(ICommandParameter parameter)
        {
            return parameter?.Item != null;
        }

        public async Task Execute(string executionId, IFileSystemContext context)
        {
            var items = context?.GetSelectedItems();
            // Repeats the CanExecute test, so any other selection returns without sharing.
            if (items != null && items.Length == 1 && items[0] != null)
                await DoShare(executionId, context, items[0]);
        }

        public Task Execute(string executionId, ICommandParameter parameter)
        {
            return DoShare(executionId, parameter?.Context, parameter?.Item);
        }

        public override string GetCommandKey()
        {
            return CommandKey;
        }

        protected override async Task FileSystemExecute(string id, object parameter)
        {
            // An ICommandParameter is tried first; a parameter of neither type does nothing.
            if (parameter is ICommandParameter typedParameter)
            {
                await Execute(id, typedParameter);
                return;
            }

            if (parameter is IFileSystemContext context)
            {
                await Execute(id, context);
            }
        }

        private async Task DoShare(string executionId, IFileSystemContext context, FileSystemItem item)
        {
            try
            {
                if (null == item)
                    return;

                var result = await Container.GetService<Core.Interfaces.INetDiskContentService>().Share(new EntityId[] { item.Id });
                // A null result and any Result other than Success both throw, which lands in the
                // catch and shows the error notice.
                if (result is not { Result: Result.Success })
                {
                    throw new Exception($"share result is not successful. reason: {result?.Reason}");
                }

                var info = result.Data;
                if (info == null)
                {
                    throw new Exception($"sharing info is null");
                }

                var vm = FileSystemItemViewModel.Create(item, context, null);

                // Execution data is set only after ShowDialog returns, so a failed share records
                // none for this id.
                PrivateContentSharingWindow.ShowDialog(vm, info);

                SetExecutionData(executionId, new PrivateContentShareExecutionData
                {
                    Item = item,
                });
            }
            catch (Exception e)
            {
                Error(e);

                context?.GetViewService()?.NotifyError("分享失败");
            }
        }
    }

    #endregion
}
