/*
 * Subject entity with no members beyond those of BaseEntity.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public class SubjectEntity : BaseEntity
    {
        #region Constructor
        #endregion
    }
}
