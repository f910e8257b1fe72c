/*
 * Declares read and remove access to recent content, looked up by id or by criteria.
 * RecentContentChanged is a plain EventHandler that carries no details of the change.
 */
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Tools.Basic;
using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IRecentContentService
    {
        event EventHandler RecentContentChanged;

        Task<RecentContentEntity> GetContent(EntityId id);

        Task<RecentContentEntityCollection> GetContents(ListRecentContentCriteriaEntity criteria);

        Task<bool> RemoveContent(RecentContentEntity recentContent);
    }
}
