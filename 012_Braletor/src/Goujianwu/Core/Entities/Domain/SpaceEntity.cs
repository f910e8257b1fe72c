/*
 * A space, built with or without an id, with one flag saying viewing needs a signed-in user; the
 * flag starts false, so a new space is viewable without signing in.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    using Braletor.Goujianwu.Tools.Basic;

    public class SpaceEntity : BaseEntity
    {
        #region Constructor
        /// <summary>
        /// constructor
        /// </summary>
        public SpaceEntity(EntityId id) : base(id)
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        public SpaceEntity() : base()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// 需要登录后查看
        /// </summary>
        public bool RequireSignInToView { get; set; }

        #endregion
    }
}
