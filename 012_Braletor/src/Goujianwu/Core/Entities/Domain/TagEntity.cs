/*
 * A tag that can hold child tags, forming a tree.
 */
#region using

using System.Collections.Generic;
using Braletor.Goujianwu.Tools.Basic;
#endregion

namespace Braletor.Goujianwu.Core.Entities.Domain
{
    /// <summary>
    /// TagEntity
    /// </summary>
    public class TagEntity : BaseEntity
    {
        #region Constructor
        /// <summary>
        /// constructor
        /// </summary>
        public TagEntity(EntityId id)
            : base(id)
        {
        }

        public TagEntity()
            : base()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Unlike CategoryEntity's Children, this is not created on demand and stays null until
        /// assigned.
        /// </summary>
        public IEnumerable<TagEntity> SubTags { get; set; }

        #endregion
    }
}
