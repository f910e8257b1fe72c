/*
 * Tracks the processing status of one content, identified by the id passed to its only
 * constructor.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    using Braletor.Goujianwu.Tools.Basic;

    public class ContentProcessEntity : BaseEntity
    {
        #region Constructor

        public ContentProcessEntity(EntityId id) : base(id)
        {
        }

        #endregion

        #region Properties

        public ProcessStatus Status { get; set; }

        #endregion
    }
}
