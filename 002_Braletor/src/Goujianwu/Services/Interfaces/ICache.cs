/*
 * Fetches, stores and removes entities keyed by a space id, a partition id and an entity id;
 * Remove reports a bool.
 */
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Interfaces
{
    interface ICache<T> where T : BaseEntity
    {
        T Fetch(EntityId spaceId, EntityId partitionId, EntityId id);

        void Cache(EntityId spaceId, EntityId partitionId, T entity);

        bool Remove(EntityId spaceId, EntityId partitionId, EntityId id);
    }
}
