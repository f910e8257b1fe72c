/*
 * Async operations on the user's favorite directory tree. They check whether a directory may be
 * created or a content deleted, create directories, delete content, list contents by criteria,
 * find parents, get the root id and roots, and look up by id. ContentChanged raises
 * GeneralChangedEventArgs of FavoriteContentEntity.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Events;

namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IFavoriteContentService
	{
		event EventHandler<GeneralChangedEventArgs<FavoriteContentEntity>> ContentChanged;

		/// <summary>
		/// The Can methods return their answer as ResultWrapper data, so a failed call and a false
		/// answer stay distinct.
		/// </summary>
		Task<ResultWrapper<bool>> CanCreateDirectory(
			FavoriteDirectoryEntity parent,
			FavoriteDirectoryEntity directory);

		Task<ResultWrapper<bool>> CanDelete(FavoriteContentEntity content);

		Task<ResultWrapper<FavoriteDirectoryEntity>> CreateDirectory(
			FavoriteDirectoryEntity parent,
			FavoriteDirectoryEntity directory);

		Task<ResultWrapper> DeleteContent(FavoriteContentEntity content);

		Task<ResultWrapper<FavoriteContentCollectionEntity>> GetContents(ListFavoriteContentCriteriaEntity criteria);

		Task<ResultWrapper<FavoriteDirectoryEntity[]>> GetParents(FavoriteContentEntity content, bool recursive);

		Task<ResultWrapper<EntityId>> GetRootId();

		Task<ResultWrapper<FavoriteDirectoryEntity[]>> GetRoots();

		Task<ResultWrapper<FavoriteContentEntity>> LookUp(EntityId contentId);
	}
}
