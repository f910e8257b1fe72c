namespace Braletor.Goujianwu.Core.Entities.Project
{
    using Entities;
    using Interfaces.Model;
    using Tools.Basic;

    public class ProjectContentEntity : LoadedContentEntity, ISearchableContent
    {
        #region Constructor

        /// <summary>
        /// ProjectId is set once here and cannot change afterwards.
        /// </summary>
        public ProjectContentEntity(EntityId projectId, EntityId id) : base(id)
        {
            ProjectId = projectId;
        }

        #endregion

        #region properties

        public EntityId ProjectId { get; }

        /// <summary>
        /// As a search result: where it was found ("project") and its rank, null until set.
        /// </summary>
        public double? Sort { get; set; }

        public string Source { get; set; } = "project";

        #endregion
    }
}
