/*
 * A category node in a tree, with child categories, a parent id, subjects and total and filtered
 * item counts.
 */
#region using

using System.Collections.Generic;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;

#endregion

namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public class CategoryEntity : BaseEntity, ICategory
    {
        #region Private fields

        private List<ICategory> _children;

        #endregion

        #region Constructor

        public CategoryEntity(EntityId id) : base(id)
        {
        }

        public CategoryEntity()
            : base()
        {
        }

        #endregion

        #region Properties

        public List<ICategory> Children
        {
            // The list is made on first read, so Children never returns null; assigning null just
            // makes the next read create a fresh empty list.
            get { return _children ?? (_children = new List<ICategory>()); }
            set { _children = value; }
        }

        public long FilteredCount { get; set; }

        public EntityId ParentId { get; set; }

        public string[] Subjects { get; set; }

        public long TotalCount { get; set; }

        #endregion
    }
}
