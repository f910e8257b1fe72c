/*
 * Async operations on content items, addressed by space and partition ids. They cover creating one
 * or many items, altering, deleting, looking up, locating, listing, checking processing state,
 * listing versions and downloading data. Every call returns a ResultWrapper, some of them carrying
 * data. Ids are EntityIds, except in the batch removal from the collected zone, which takes plain
 * strings.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Domain.Creation;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IContentService
	{
		/// <summary>
		/// Removes the contents with these ids from the user's collection; Data tells whether they
		/// were removed.
		/// </summary>
		Task<ResultWrapper<bool>> BatchRemoveContentFromCollectedZone(IEnumerable<string> contentIds);

		Task<ResultWrapper> Alter(
			EntityId spaceId,
			EntityId partitionId,
			AlterEntity<IContent> alter);

		Task<ResultWrapper> Alter(
			EntityId spaceId,
			EntityId partitionId,
			AlterEntityCollection<IContent> alter);

		/// <summary>
		/// Takes an array of content ids, so the processing state of several contents comes back as
		/// one ContentProcessEntity array.
		/// </summary>
		Task<ResultWrapper<ContentProcessEntity[]>> CheckIsProcessed(
			EntityId spaceId,
			EntityId partitionId,
			EntityId[] contentIds);

		/// <summary>
		/// Single-item Create takes a ContentCreationData and an optional trigger region. The
		/// overload below takes a ContentsCreationData with source ids and returns the created
		/// items as an array.
		/// </summary>
		Task<ResultWrapper<IContent>> Create(
			EntityId spaceId,
			EntityId partitionId,
			ContentCreationData creation,
			string triggerRegion = null);

		Task<ResultWrapper<IContent[]>> Create(
			EntityId spaceId,
			EntityId partitionId,
			ContentsCreationData creation);

		Task<ResultWrapper> Delete(
			EntityId spaceId,
			EntityId partitionId,
			EntityId[] contentIds);

		/// <summary>
		/// This overload returns a new Stream inside the result. The next overload instead writes
		/// into a stream the caller supplies, and it can request a specific version.
		/// </summary>
		Task<ResultWrapper<Stream>> FetchData(
			EntityId spaceId,
			EntityId partitionId,
			EntityId contentId,
			IProgress progressHandler,
			string platform,
			string triggerRegion = null,
			string triggerContext = null);

		Task<ResultWrapper> FetchData(
			EntityId spaceId,
			EntityId partitionId,
			EntityId contentId,
			Stream stream,
			IProgress progress,
			string platform,
			string version = null,
			string triggerRegion = null,
			string triggerContext = null);

		/// <summary>
		/// Returns the version strings of one content for the given platform.
		/// </summary>
		Task<ResultWrapper<string[]>> GetContentVersions(EntityId contentId, string platform);

		/// <summary>
		/// Lists the contents of a space and partition that match the criteria, returning them as a
		/// ContentCollectionEntity.
		/// </summary>
		Task<ResultWrapper<ContentCollectionEntity>> ListAll(
			EntityId spaceId,
			EntityId partitionId,
			ListContentCriteriaEntity criteria);

		/// <summary>
		/// Lists the resources (shared components or templates) of an enterprise space.
		/// </summary>
		Task<ResultWrapper<ResourceCollectionEntity>> ListAllResource(
			EntityId spaceId,
			EntityId partitionId,
			ListContentCriteriaEntity criteria);

		Task<ResultWrapper<IContent[]>> Locate(
			EntityId spaceId,
			EntityId partitionId,
			EntityId contentId,
			bool recursive);

		Task<ResultWrapper<IContent>> LookUp(
			EntityId spaceId,
			EntityId partitionId,
			EntityId contentId);
	}
}
