/*
 * Read-only counterpart: category queries, file listing, detail lookup by id and Refresh, with no
 * edit operations.
 */
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family;
using Braletor.JalneBex.Goujianwu.Core.Entities.Internal;

namespace Braletor.JalneBex.Goujianwu.Core.Interfaces
{
    public interface IPublicService : ICategoryService, IService
    {
        RfaFileCollectionEntity QueryRfaList(RfaListQueryCondition condition);
        RfaDetail QueryDetail(long rfaId);
        void Refresh();
    }
}
