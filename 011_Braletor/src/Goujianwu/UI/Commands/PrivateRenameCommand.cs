using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class PrivateRenameCommand : FileSystemContextCommand
    {
        #region Methods

        public override string GetCommandKey()
        {
            return PredefinedCommands.Rename.Name();
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            var merged = context.GetSelectedItems();
            // Enabled only when exactly one selected item exists and it is not null.
            return merged != null && merged.Length == 1 && merged.First() != null;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                var item = context.GetSelectedItems()?.FirstOrDefault();
                if (null == item)
                {
                    return;
                }

                // A file is edited without its extension, which is added back afterwards, so the
                // prompt cannot change the extension; other items are edited by their full name.
                string extension;
                string name;
                switch (item)
                {
                    case FileItem file:
                        extension = file.Extension;
                        name = file.NameWithoutExtension;
                        break;
                    default:
                        extension = "";
                        name = item.Name;
                        break;
                }
                var input = await context.GetViewService()
                    .PromptForInput<RenameInputEntity>(new RenameInputEntity {Name = name});
                // A cancel, an empty name or one equal to the current name skips the rename, so
                // nothing is changed.
                if (!string.IsNullOrWhiteSpace(input?.Name) && input.Name != name)
                {
                    // The typed name is joined with the kept extension unchanged; for a non-file
                    // item the extension is empty, so the typed name is used whole.
                    var newName = input.Name + extension;
                    var result = await context.GetFileSystem().Rename(item, newName);
                    if (result.Success())
                    {
                        // The context's copy of the item is updated only after a successful
                        // rename, so the shown name matches the file system; a failed result
                        // changes nothing and shows no message.
                        context.UpdateItem(item, nameof(item.Name), newName);
                        context.GetViewService()?.NotifyInfo("重命名成功");
                    }
                }
            }
            catch (Exception ex)
            {
                Error(ex);
                context.GetViewService()?.NotifyError("重命名失败");
            }
        }

        #endregion

        /// <summary>
        /// Form shown by PromptForInput; its attributes give the labels and forbid an empty name.
        /// </summary>
        [GoujianwuInput(Label = "重命名")]
        internal class RenameInputEntity
        {
            [GoujianwuInputProperty(Label = "构件名称", AllowEmpty = false)]
            public string Name { get; set; }
        }
    }
}
