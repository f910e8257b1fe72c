/*
 * An open project: whether it is active, whether it is a family project, and its path.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    using Tools.Basic;

    public class ProjectEntity : BaseEntity
    {
        #region Constructor

        public ProjectEntity(EntityId id, bool isActive, bool isFamilyProject) : base(id)
        {
            IsActive = isActive;
            IsFamilyProject = isFamilyProject;
        }

        #endregion

        #region Properties

        public bool IsActive { get; set; }

        /// <summary>
        /// Fixed at construction, unlike IsActive, which callers may change.
        /// </summary>
        public bool IsFamilyProject { get; }

        public string PathName { get; set; }

        #endregion
    }
}
