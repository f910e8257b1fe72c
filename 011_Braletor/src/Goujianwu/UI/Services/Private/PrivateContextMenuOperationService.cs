/*
 * Builds the context-menu entries for private content, with one list per selection shape: nothing
 * selected, a single directory, a single file, or several items. The per-shape methods overridden
 * here are the hooks of SelectionOperationService. GetOperations then removes redundant separators
 * from whatever the base returns. For a single file, the save-as entry is built from the content
 * the converter maps back from the file, so its shape depends on that content's versions.
 */
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Collection;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.Interfaces;
using System.Threading.Tasks;
using static Braletor.Goujianwu.UI.FileSystem.Entities.PredefinedCommands;
using Braletor.Goujianwu.Tools.Basic;
using System.Linq;

namespace Braletor.Goujianwu.UI.Services.Private
{
    class PrivateContextMenuOperationService : SelectionOperationService
    {
        /// <summary>
        /// Filled lazily through Converter; read only when a single file is selected.
        /// </summary>
        private IAsyncConverter<IContent, FileSystemItem> _converter;
        public PrivateContextMenuOperationService(ICommandProvider provider) : base(provider)
        {
        }

        /// <summary>
        /// One separator instance is created and appended several times within the same array.
        /// </summary>
        protected SeparatorEntity Separator => _separator ?? (_separator = new SeparatorEntity());

        private IAsyncConverter<IContent, FileSystemItem> Converter => _converter ?? (_converter = Container.GetService<IAsyncConverter<IContent, FileSystemItem>>());

        private SeparatorEntity _separator;

        /// <summary>
        /// Shares the one selected item by a link.
        /// </summary>
        private OperationEntity Share => GetOperation(PrivateContentShareCommand.CommandKey, operation => operation.Header = "分享");

        /// <summary>
        /// The entries for the selection, with a separator only between two groups that kept an entry.
        /// </summary>
        public override async Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            var operations = await base.GetOperations(context);
            // Keeps a separator only if it has a real entry somewhere before it, is not directly
            // after another separator, and has a real entry somewhere after it. For example, [A,
            // S, S, B, S] becomes [A, S, B]: the second S follows an S, and the last has nothing
            // after it. A leading separator fails the first test, so operations[index - 1] is
            // never read at index 0. A null base result is returned as null.
            return operations?.Where((operation, index) => !(operation is SeparatorEntity)
                    || operations.Take(index).Any(before => !(before is SeparatorEntity)) && !(operations[index - 1] is SeparatorEntity)
                    && operations.Skip(index + 1).Any(after => !(after is SeparatorEntity)))
                .ToArray();
        }

        /// <summary>
        /// Multi-directory and multi-file selections get exactly the same entries as a mixed
        /// multi-item selection.
        /// </summary>
        protected override Task<OperationEntity[]> GetMultiDirectoriesOperations(IFileSystemContext context)
        {
            return GetMultiItemsOperations(context);
        }

        protected override Task<OperationEntity[]> GetMultiFilesOperations(IFileSystemContext context)
        {
            return GetMultiItemsOperations(context);
        }

        /// <summary>
        /// A cut group, then a separator, then delete and tags; the separator filter removes the
        /// separator if a group turns out empty.
        /// </summary>
        protected override Task<OperationEntity[]> GetMultiItemsOperations(IFileSystemContext context)
        {
            return Task.FromResult(CreateOperations(SelectionAll, Cut)
                .Append(Separator)
                .Append(CreateOperations(None, Delete, CreateTags))
                .ToArray());
        }

        protected override Task<OperationEntity[]> GetNoneOperations(IFileSystemContext context)
        {
            return Task.FromResult(CreateOperations(CreateFolder, Paste)
                .Append(Separator)
                .Append(CreateOperations(Property))
                .ToArray());
        }

        protected override Task<OperationEntity[]> GetSingleDirectoryOperations(DirectoryItem directory, IFileSystemContext context)
        {
            // Order is download, then selection and cut, then paste and delete, then rename, tags
            // and share, with separators between the groups.
            return Task.FromResult(CreateOperations(Download)
                .Append(Separator)
                .Append(CreateOperations(SelectionAll, Cut))
                .Append(Separator)
                .Append(CreateOperations(None, Paste, Delete))
                .Append(Separator)
                .Append(CreateOperations(Rename, CreateTags))
                .Append(Share)
                .ToArray());
        }

        protected override async Task<OperationEntity[]> GetSingleFileOperations(FileItem file, IFileSystemContext context)
        {
            var operations = CreateOperations(Replace);

            // Starts with neither a command nor sub-items; exactly one of the branches below fills
            // one of them.
            var opn = new OperationEntity { Header = "另存为", Name = "SaveAs", SubItems = null };
            // Maps the file back to its content; a null result also takes the else branch, so the
            // command receives that null.
            var content = await Converter.ConvertBackAsync(file);
            if (content?.Versions != null && content.Versions.Length > 0)
            {
                // With versions, save-as becomes a submenu with one entry per version, labelled by
                // the version's string form and saving that version. For example, three versions
                // give three sub-entries and no command on the parent.
                opn.SubItems = content.Versions
                    .Select(version => new OperationEntity
                    {
                        Header = $"{version}",
                        Command = new CommandEntity(new Commands.CloudContentSaveAsCommand(content, version))
                    }).ToArray();
            }
            else
            {
                // Without versions, the entry itself saves, and the command receives a null
                // version.
                opn.Command = new CommandEntity(new Commands.CloudContentSaveAsCommand(content, null));
            }
            return operations
                .Append(opn)
                .Append(Separator)
                .Append(CreateOperations(SelectionAll, Cut))
                .Append(Separator)
                .Append(CreateOperations(None, Delete))
                .Append(Separator)
                .Append(CreateOperations(Rename, CreateTags))
                .Append(Share)
                .Append(Separator)
                .Append(CreateOperations(Star))
                .ToArray();
        }
    }
}
