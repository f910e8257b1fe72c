/*
 * Async partition management within a space: create from PartitionCreationData, alter, delete,
 * look up, list all, and list the operations a partition supports. Every call takes the space id
 * first and returns a ResultWrapper, with data for the list and lookup calls.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Domain.Creation;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IPartitionService
	{
		Task<ResultWrapper> Alter(
			EntityId spaceId,
			AlterEntity<PartitionEntity> alter);

		Task<ResultWrapper> Create(
			EntityId spaceId,
			PartitionCreationData creation);

		Task<ResultWrapper> Delete(
			EntityId spaceId,
			EntityId partitionId);

		Task<ResultWrapper<IEnumerable<PartitionEntity>>> ListAll(EntityId spaceId);

		Task<ResultWrapper<IEnumerable<PartitionOperationEntity>>> ListSupportingOperations(
			EntityId spaceId,
			EntityId partitionId);

		Task<ResultWrapper<PartitionEntity>> Lookup(
			EntityId spaceId,
			EntityId partitionId);
	}
}
