/*
 * Passes a single selected file to the file system's Execute call. CanExecute allows this only
 * when exactly one item is selected and that item is a FileItem. Execute checks the type again, so
 * a directory or an empty selection does nothing. Failures are logged through Error and reported
 * to the user with an error notice.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class OpenFileFileSystemCommand : FileSystemContextCommand
    {
        protected override bool CanExecute(IFileSystemContext context)
        {
            var selected = context.GetSelectedItems();
            // A null selection and a multiple selection both disable the command; for example, two
            // selected files give false.
            if (selected == null || selected.Length != 1)
            {
                return false;
            }
            switch (selected.FirstOrDefault())
            {
                case FileItem _:
                    return true;
                default:
                    return false;
            }
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                switch (context.GetSelectedItems()?.FirstOrDefault())
                {
                    case FileItem file:
                        await context.GetFileSystem().Execute(file);
                        break;
                }
            }
            catch (Exception ex)
            {
                Error(ex);
                context.GetViewService()?.NotifyError("布置失败");
            }
        }

        public override string GetCommandKey()
        {
            return PredefinedCommands.Execute.Name();
        }
    }
}
