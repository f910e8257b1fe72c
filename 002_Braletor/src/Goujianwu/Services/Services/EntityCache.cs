/*
 * Keeps entities of type T in a concurrent in-memory map keyed by their Id. Cache inserts or
 * replaces an entry, Fetch gives null for an absent id, and Remove reports whether an entry
 * existed and took it out.
 */
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using System;
using System.Collections.Concurrent;

namespace Braletor.Goujianwu.Services.Services
{
    /// <summary>
    /// 实体信息缓存
    /// </summary>
    /// <typeparam name="T">缓存对象类型</typeparam>
    internal class EntityCache<T> : ICache<T> where T : BaseEntity
    {
        /// <summary>
        /// 缓存内容Map
        /// </summary>
        private ConcurrentDictionary<EntityId, T> Contents { get; } = new ConcurrentDictionary<EntityId, T>();

        public T Fetch(EntityId id)
        {
            // A null id makes ConcurrentDictionary throw ArgumentNullException rather than return
            // null.
            if(!Contents.TryGetValue(id, out var content))
            {
                return null;
            }
            return content;            
        }

        public void Cache(T entity)
        {
            // Last write wins, so a second entity with the same Id replaces the first; a null
            // entity throws when its Id is read.
            Contents.AddOrUpdate(entity.Id, id => entity, (id, old) => entity);
        }

        public bool Remove(EntityId id)
        {
            return Contents.TryRemove(id, out var content);
        }

        public T Fetch(EntityId spaceId, EntityId partitionId, EntityId id)
        {
            throw new NotImplementedException();
        }

        public void Cache(EntityId spaceId, EntityId partitionId, T entity)
        {
            throw new NotImplementedException();
        }

        public bool Remove(EntityId spaceId, EntityId partitionId, EntityId id)
        {
            throw new NotImplementedException();
        }
    }
}
