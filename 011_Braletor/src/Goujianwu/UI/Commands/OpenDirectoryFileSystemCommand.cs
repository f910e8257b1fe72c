/*
 * Opens the single selected directory, then records that directory and the item count of its new
 * listing as execution data under the run's id.
 */
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.Commands
{
    /// <summary>
    /// Opens the single selected directory in its view, and records it with the size of its listing
    /// for the handlers registered under Open.
    /// </summary>
    internal class OpenDirectoryFileSystemCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.Open.Name();
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            var selected = context.GetSelectedItems();
            // A null selection, more than one item, or a single item that is not a directory
            // disables the command.
            return selected != null && selected.Length == 1 && selected[0] is DirectoryItem;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            // The selection is read again when the command runs; if it no longer starts with a
            // directory, nothing happens and no data is recorded.
            if (context.GetSelectedItems()?.FirstOrDefault() is DirectoryItem directory)
            {
                await context.ChangeDirectory(directory);
                // The count is read only after the directory change has been awaited, so it
                // reflects the opened directory.
                SetExecutionData(executionId, new OpenDirectoryExecutionData
                {
                    TargetDirectory = directory,
                    ResultCount = context.GetItemsTotalCount()
                });
            }
        }
    }
}
