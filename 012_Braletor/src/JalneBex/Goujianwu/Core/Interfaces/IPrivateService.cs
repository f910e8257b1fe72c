/*
 * Adds to the category queries: listing, deleting, renaming and recategorizing family files, with
 * the last three reporting success as bool, plus a Refresh.
 */
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family;
using Braletor.JalneBex.Goujianwu.Core.Entities.Internal;

namespace Braletor.JalneBex.Goujianwu.Core.Interfaces
{
    public interface IPrivateService : ICategoryService, IService
    {
        bool DeleteRfa(RfaFileEntity rfa);
        RfaFileCollectionEntity QueryRfaList(RfaListQueryCondition condition);
        bool RecategorizeRfa(RfaFileEntity rfa, CategoryEntity category);
        bool RenameRfa(RfaFileEntity rfa, string newName);
        void Refresh();
    }
}
