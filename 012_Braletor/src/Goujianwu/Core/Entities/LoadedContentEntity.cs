#region using

using Braletor.Goujianwu.Tools.Basic;

#endregion

namespace Braletor.Goujianwu.Core.Entities
{
    /// <summary>
    /// A content already loaded into a Revit document, such as a family of the open project or a
    /// recently used one.
    /// </summary>
    public abstract class LoadedContentEntity : BaseEntity
    {
        #region Constructor

        protected LoadedContentEntity(EntityId id) : base(id)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Whether the loaded family can be opened for editing.
        /// </summary>
        public bool CanEdit { get; set; }

        public EntityId CategoryId { get; set; }

        #endregion
    }
}
