/*
 * Collection of recent contents on BaseCollectionEntity, built from a list alone or together with
 * a total count.
 */
#region using

using System.Collections.Generic;

#endregion

namespace Braletor.Goujianwu.Core.Entities.Recent
{
    public class RecentContentEntityCollection : BaseCollectionEntity<RecentContentEntity>
    {
        #region Constructor

        public RecentContentEntityCollection(IList<RecentContentEntity> list) : base(list)
        {
        }

        public RecentContentEntityCollection(IList<RecentContentEntity> list, int totalCount) : base(list, totalCount)
        {
        }

        #endregion
    }
}
