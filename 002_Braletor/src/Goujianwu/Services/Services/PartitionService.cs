/*
 * Keeps partitions in memory per space and serves them through IPartitionService. ListAll goes
 * through GetPartitions, which seeds a single partition on the first request for a space. That
 * partition has id "default" and a fixed name, so every listed space has at least one partition.
 * Lookup searches the same dictionary but never seeds, so it only finds partitions of spaces that
 * were already listed. Alter, Create, Delete and ListSupportingOperations change nothing and
 * always report failure with NotSupported.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Domain.Creation;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Services
{
    internal class PartitionService : IPartitionService
    {
        public async Task<ResultWrapper> Alter(EntityId spaceId, AlterEntity<PartitionEntity> alter)
        {
            return await Task.FromResult(new ResultWrapper(Result.Failed, ResultReason.NotSupported));
        }

        public async Task<ResultWrapper> Create(EntityId spaceId, PartitionCreationData creation)
        {
            return await Task.FromResult(new ResultWrapper(Result.Failed, ResultReason.NotSupported));
        }

        public async Task<ResultWrapper> Delete(EntityId spaceId, EntityId partitionId)
        {
            return await Task.FromResult(new ResultWrapper(Result.Failed, ResultReason.NotSupported));
        }

        /// <summary>
        /// Always succeeds; the value is the list object that stays stored in the dictionary for
        /// this space.
        /// </summary>
        public async Task<ResultWrapper<IEnumerable<PartitionEntity>>> ListAll(EntityId spaceId)
        {
            return await Task.FromResult(ResultWrapper<IEnumerable<PartitionEntity>>.CreateByBoolean(true,
                GetPartitions(spaceId), null));
        }

        public async Task<ResultWrapper<IEnumerable<PartitionOperationEntity>>> ListSupportingOperations(
            EntityId spaceId,
            EntityId partitionId)
        {
            return await Task.FromResult(
                ResultWrapper<IEnumerable<PartitionOperationEntity>>.CreateByBoolean(false, null,
                    ResultReason.NotSupported));
        }

        public async Task<ResultWrapper<PartitionEntity>> Lookup(EntityId spaceId, EntityId partitionId)
        {
            // spaceId is not used here: the match runs over the partitions of every space, and a
            // miss returns failure with "Not Found" and a null value.
            var found = Partitions.Any(kp =>
                kp.Value.Any(partition =>
                    partition.Id.Equals(partitionId)));
            return await Task.FromResult(ResultWrapper<PartitionEntity>.CreateByBoolean(found,
                Partitions.Values.SelectMany(value => value).FirstOrDefault(partition => partition.Id.Equals(partitionId)),
                found ? null : "Not Found"));
        }

        private IEnumerable<PartitionEntity> GetPartitions(EntityId spaceId)
        {
            // The lock makes the check and the add one step, so two first calls for the same space
            // can't both add a list.
            lock (_locker)
            {
                if (!Partitions.ContainsKey(spaceId))
                {
                    Partitions.Add(spaceId,
                        new List<PartitionEntity>
                        {
                            new PartitionEntity(new EntityId("default"))
                            {
                                Name = "默认分区",
                                Space = spaceId
                            }
                        });
                }
            }
            // This read happens outside the lock; the entry is present by now because the shown
            // code only ever adds entries.
            return Partitions[spaceId];
        }

        private IDictionary<EntityId, IEnumerable<PartitionEntity>> Partitions { get; } =
            new Dictionary<EntityId, IEnumerable<PartitionEntity>>();

        private readonly object _locker = new object();
    }
}
