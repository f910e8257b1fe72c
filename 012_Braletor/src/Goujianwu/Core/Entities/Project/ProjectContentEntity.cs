namespace Braletor.Goujianwu.Core.Entities.Project
{
    using Entities;
    using Tools.Basic;

    public class ProjectContentEntity : LoadedContentEntity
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

        #endregion
    }
}
