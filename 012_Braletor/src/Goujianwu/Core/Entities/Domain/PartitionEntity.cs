/*
 * A partition, built with or without its own id, recording the space it belongs to.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    using Braletor.Goujianwu.Tools.Basic;

    public class PartitionEntity : BaseEntity
    {
        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public PartitionEntity(EntityId entityId) : base(entityId)
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        public PartitionEntity():base()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Holds the owning space's id, not a space object.
        /// </summary>
        public EntityId Space { get; set; }

        #endregion
    }
}
