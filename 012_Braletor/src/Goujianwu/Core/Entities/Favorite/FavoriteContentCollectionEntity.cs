/*
 * Collection of favorite files and directories on BaseCollectionEntity, built from a list with or
 * without a total count.
 */
namespace Braletor.Goujianwu.Core.Entities.Favorite
{
    using System.Collections.Generic;

    public class FavoriteContentCollectionEntity : BaseCollectionEntity<FavoriteContentEntity>
    {
        #region Constructor

        public FavoriteContentCollectionEntity(IList<FavoriteContentEntity> list) : base(list)
        {
        }

        public FavoriteContentCollectionEntity(IList<FavoriteContentEntity> list, int totalCount) : base(list, totalCount)
        {
        }

        #endregion
    }
}
