/*
 * Collection of project contents on BaseCollectionEntity, built from a list alone or together with
 * a total count.
 */
#region using

using System.Collections.Generic;

#endregion

namespace Braletor.Goujianwu.Core.Entities.Project
{
    public class ProjectContentEntityCollection : BaseCollectionEntity<ProjectContentEntity>
    {
        #region Constructor

        public ProjectContentEntityCollection(IList<ProjectContentEntity> list) : base(list)
        {
        }

        public ProjectContentEntityCollection(IList<ProjectContentEntity> list, int totalCount) : base(
            list, totalCount)
        {
        }

        #endregion
    }
}
