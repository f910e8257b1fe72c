/*
 * Supplies the operation lists for an action bar, one list per selection shape. The base class
 * picks the shape and caches each list, so these overrides only choose which operation keys appear
 * and in what order.
 */
using System.Collections.Generic;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Galrovio.UI.FileSystems
{
    internal class BarOperationService : OperationService
    {
        public BarOperationService(IOperationProvider provider) : base(provider)
        {
        }

        /// <summary>
        /// Multiple directories, multiple files and a mixed selection all share one list, so a
        /// change in GetMultiItemsOperations reaches all three.
        /// </summary>
        protected override List<OperationEntity> GetMultiDirectoriesOperations()
        {
            return GetMultiItemsOperations();
        }

        protected override List<OperationEntity> GetMultiFilesOperations()
        {
            return GetMultiItemsOperations();
        }

        protected override List<OperationEntity> GetMultiItemsOperations()
        {
            return CreateOperations(AvailableOperations.CopyTo, AvailableOperations.MoveTo, AvailableOperations.Delete);
        }

        protected override List<OperationEntity> GetNoneOperations()
        {
            // With nothing selected the bar offers no operations, and the base class hands this
            // null straight to the caller.
            return null;
        }

        protected override List<OperationEntity> GetSingleDirectoryOperations()
        {
            return CreateOperations(AvailableOperations.CopyTo, AvailableOperations.MoveTo, AvailableOperations.Rename,
                AvailableOperations.Delete);
        }

        protected override List<OperationEntity> GetSingleFileOperations()
        {
            return CreateOperations(AvailableOperations.Place, AvailableOperations.CopyTo, AvailableOperations.MoveTo,
                AvailableOperations.Rename, AvailableOperations.Delete, AvailableOperations.ViewDetail);
        }
    }
}
