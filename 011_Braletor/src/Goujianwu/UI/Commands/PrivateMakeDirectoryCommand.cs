/*
 * Asks the user for a folder name and creates that folder under the current directory. The
 * directory is read before the prompt, so the folder goes where the user was when the command
 * started. A missing or blank name ends the command with nothing created. After success the whole
 * file system view is refreshed and the parent directory's id is kept as execution data; failures
 * and exceptions both show an error notice.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.Commands
{
    /// <summary>
    /// Makes a new folder, named by the user, in the current directory of the private cloud.
    /// </summary>
    internal class PrivateMakeDirectoryCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.CreateFolder.Name();
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            return context.GetCurrentDirectory() != null;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                var directory = context.GetCurrentDirectory();
                var input = await context.GetViewService().PromptForInput(new NewFolderInputEntity { Name = "新建文件夹" });
                // A null input, or a name that is empty or only whitespace, ends the command.
                if (string.IsNullOrWhiteSpace(input?.Name))
                {
                    return;
                }

                var result = await context.GetFileSystem().MakeDirectory(directory.Id, input.Name);
                if (result.Success())
                {
                    await context.RefreshFileSystem();
                    context.GetViewService()?.NotifyInfo("新建文件夹成功");
                    SetExecutionData(executionId, new MakeDirectoryExecutionData { DirectoryId = directory.Id });
                }
                else
                {
                    context.GetViewService()?.NotifyError("新建文件夹失败");
                }
            }
            catch (Exception ex)
            {
                Error(ex);
                context.GetViewService()?.NotifyError("新建文件夹失败");
            }
        }

        /// <summary>
        /// Execute fills in Name before prompting and reads the name back from the instance the
        /// prompt returns.
        /// </summary>
        [GoujianwuInput(Label = "新建文件夹")]
        internal class NewFolderInputEntity
        {
            [GoujianwuInputProperty(Label = "文件夹名称", AllowEmpty = false)]
            public string Name { get; set; }
        }
    }
}
