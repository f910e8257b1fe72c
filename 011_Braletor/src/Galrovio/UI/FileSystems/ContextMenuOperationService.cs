/*
 * Builds context-menu operation lists for each selection shape, grouping related actions with a
 * separator between groups. Each method has the base class turn operation keys into entities, then
 * chains the groups with Append. The base class decides which method runs and caches the lists for
 * non-empty selections.
 */
using System.Collections.Generic;
using Braletor.Goujianwu.Tools.Collection;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Galrovio.UI.FileSystems
{
    internal class ContextMenuOperationService : OperationService
    {
        private SeparatorEntity _separator;

        public ContextMenuOperationService(IOperationProvider provider) : base(provider)
        {
        }

        /// <summary>
        /// One separator entity is created on first use and reused, so the same instance appears
        /// several times within a list and across lists.
        /// </summary>
        protected SeparatorEntity Separator => _separator ?? (_separator = new SeparatorEntity());

        protected override List<OperationEntity> GetMultiDirectoriesOperations()
        {
            return GetMultiItemsOperations();
        }

        protected override List<OperationEntity> GetMultiFilesOperations()
        {
            return GetMultiItemsOperations();
        }

        /// <summary>
        /// Shared by multi-file, multi-directory and mixed selections: the transfer actions come
        /// first, then the clipboard actions and delete.
        /// </summary>
        protected override List<OperationEntity> GetMultiItemsOperations()
        {
            return CreateOperations(AvailableOperations.CopyTo, AvailableOperations.MoveTo)
                .Append(Separator)
                .Append(CreateOperations(AvailableOperations.Copy, AvailableOperations.Cut,
                    AvailableOperations.Delete));
        }

        /// <summary>
        /// Used when nothing is selected; unlike the other lists, the base class rebuilds this one
        /// on every call.
        /// </summary>
        protected override List<OperationEntity> GetNoneOperations()
        {
            return CreateOperations(AvailableOperations.MakeDirectory, AvailableOperations.Paste)
                .Append(Separator)
                .Append(CreateOperations(AvailableOperations.Refresh));
        }

        protected override List<OperationEntity> GetSingleDirectoryOperations()
        {
            return CreateOperations(AvailableOperations.OpenDirectory)
                .Append(Separator)
                .Append(CreateOperations(AvailableOperations.CopyTo, AvailableOperations.MoveTo))
                .Append(Separator)
                .Append(CreateOperations(AvailableOperations.Copy, AvailableOperations.Paste,
                    AvailableOperations.Cut))
                .Append(Separator)
                .Append(CreateOperations(AvailableOperations.Rename, AvailableOperations.Delete));
        }

        protected override List<OperationEntity> GetSingleFileOperations()
        {
            // Separators are appended unconditionally, whether or not the neighbouring group found
            // any operations in the provider.
            return CreateOperations(AvailableOperations.Place)
                .Append(Separator)
                .Append(CreateOperations(AvailableOperations.CopyTo, AvailableOperations.MoveTo))
                .Append(Separator)
                .Append(CreateOperations(AvailableOperations.Copy, AvailableOperations.Cut))
                .Append(Separator)
                .Append(CreateOperations(AvailableOperations.Rename, AvailableOperations.Delete))
                .Append(Separator)
                .Append(CreateOperations(AvailableOperations.ViewDetail));
        }
    }
}
