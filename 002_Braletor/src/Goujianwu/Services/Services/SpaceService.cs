/*
 * Provides a fixed, in-memory list of seven named spaces and tracks which one is current. The list
 * is built on first access and reused, so ListAll, Lookup and the constructor's default all work
 * on the same instances. Every async method returns an already completed task.
 */
#region using

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Domain.Creation;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Util;
using Braletor.Goujianwu.Tools.Basic;

#endregion

namespace Braletor.Goujianwu.Services.Services
{
    /// <summary>
    /// Serves a fixed, in-memory set of five spaces; create, alter and delete are refused with
    /// NotSupported rather than throwing.
    /// </summary>
    internal class SpaceService : ISpaceService
    {
        /// <summary>
        /// Backs CurrentSpace and is only read or written while holding _locker.
        /// </summary>
        private SpaceEntity _currentSpace;

        /// <summary>
        /// Stays null until Spaces is first read, then holds the same list for the life of the
        /// service.
        /// </summary>
        private IEnumerable<SpaceEntity> _spaces;

        private readonly object _locker = new object();

        /// <summary>
        /// Reads and writes go through the lock, so callers on different threads see whole
        /// assignments.
        /// </summary>
        public SpaceEntity CurrentSpace 
        {
            get
            {
                lock (_locker)
                {
                    return _currentSpace;    
                }
            }
            set
            {
                lock(_locker)
                {
                    _currentSpace = value;    
                }
               
            }
        }

        private IEnumerable<SpaceEntity> Spaces
        {
            get
            {
                // The ?? assignment builds the list once. Later reads return the cached list, so
                // Lookup hands out the same entity objects that ListAll returns.
                return _spaces ?? (_spaces = new List<SpaceEntity>
                {
                    new SpaceEntity(SpaceEntityMixin.PublicId) {Name = "公共构件"} ,
                    new SpaceEntity(SpaceEntityMixin.ScenicId) {Name = "专题构件"},
                    new SpaceEntity(SpaceEntityMixin.PrivateId) {Name = "我的构件"},
                    new SpaceEntity(SpaceEntityMixin.LocalId) {Name = "本地构件"},
                    new SpaceEntity(Constant.EnterpriseComponentsSpaceId) {Name = "企业构件"},
                    new SpaceEntity(Constant.EnterpriseSpaceId) {Name = "企业样板"},
                    new SpaceEntity(SpaceEntityMixin.CollectedId) {Name = "我的收藏"}
                });
            }
        }

        public SpaceService()
        {
            // Starts the service with the first entry, the one built from
            // SpaceEntityMixin.PublicId, as the current space.
            CurrentSpace = Spaces.FirstOrDefault();
        }

        /// <summary>
        /// Ignores its argument and changes no state, so the list cannot grow, shrink or be
        /// renamed.
        /// </summary>
        public async Task<ResultWrapper> Alter(AlterEntity<SpaceEntity> alter)
        {
            return await Task.FromResult(new ResultWrapper(Result.ArgumentInvalid, ResultReason.NotSupported));
        }

        public async Task<ResultWrapper> Create(SpaceCreationData creation)
        {
            return await Task.FromResult(new ResultWrapper(Result.ArgumentInvalid, ResultReason.NotSupported));
        }

        public async Task<ResultWrapper> Delete(EntityId spaceId)
        {
            return await Task.FromResult(new ResultWrapper(Result.ArgumentInvalid, ResultReason.NotSupported));
        }

        public async Task<ResultWrapper<IEnumerable<SpaceEntity>>> ListAll()
        {
            // Always reports success and returns the whole cached list, not a copy.
            return await Task.FromResult(ResultWrapper<IEnumerable<SpaceEntity>>.CreateByBoolean(true, Spaces));
        }

        public async Task<ResultWrapper<SpaceEntity>> Lookup(EntityId spaceId)
        {
            // Matching uses EntityId.Equals, so a different EntityId instance with an equal value
            // still finds the space.
            var exist = Spaces.Any(space => space.Id.Equals(spaceId));
            // The list is scanned twice, once for the flag and once for the entity. With no match
            // the result carries a null entity and the message "Not Found". With a match the
            // message is null.
            return await Task.FromResult(ResultWrapper<SpaceEntity>.CreateByBoolean(exist, Spaces.FirstOrDefault(space => space.Id.Equals(spaceId)), exist ? null : "Not Found"));
        }
    }
}
