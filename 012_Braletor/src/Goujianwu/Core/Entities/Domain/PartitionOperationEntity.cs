/*
 * Entity with no members of its own, built only without an id.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public class PartitionOperationEntity : BaseEntity
    {
        #region Constructor

        public PartitionOperationEntity()
        {
        }

        #endregion
    }
}
