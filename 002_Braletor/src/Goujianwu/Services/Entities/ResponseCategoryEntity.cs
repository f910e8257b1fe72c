/*
 * Maps a category node from a data-contract reply to the ICategory model. The tree arrives as
 * nested SubCategories, and Children exposes them lazily as ICategory with each child's ParentId
 * set to this node's Id.
 */
namespace Braletor.Goujianwu.Services.Entities
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Core.Interfaces.Model;
    using JetBrains.Annotations;
    using Tools.Basic;

    [DataContract]
    public class ResponseCategoryEntity : ICategory
    {
        private List<ICategory> _children;

        private EntityId _id;

        [DataMember(Name = "id")]
        public int? CategoryId { get; [UsedImplicitly] set; }

        public List<ICategory> Children
        {
            get
            {
                if (_children == null)
                {
                    // Built once on first read; if SubCategories is null, Children stays null and
                    // the check repeats on each later read.
                    _children = SubCategories?.Cast<ICategory>().ToList();
                    // ParentId is set only here, not from the "parentId" key, so a child's
                    // ParentId stays unset until its parent's Children is read.
                    _children?.ForEach(child => child.ParentId = Id);
                }

                return _children;
            }
            // ReSharper disable once UnusedMember.Global
            set { _children = value; }
        }

        public long FilteredCount { get; set; }

        public EntityId Id => _id ?? (_id = new EntityId(CategoryId));

        [DataMember(Name = "name")]
        public string Name { get; [UsedImplicitly] set; }

        [DataMember(Name = "nameEn")]
        public string NameEn { get; [UsedImplicitly] set; }

        [DataMember(Name = "parentId")]
        public int? ParentCategoryId { get; [UsedImplicitly] set; }

        public EntityId ParentId { get; set; }

        [DataMember(Name = "children")]
        public ResponseCategoryEntity[] SubCategories { get; [UsedImplicitly] set; }

        [DataMember(Name = "subjects")]
        public string[] Subjects { get; [UsedImplicitly] set; }

        public long TotalCount { get; set; }

        [DataMember(Name = "weight")]
        public double Weight { get; [UsedImplicitly] set; }

        public override bool Equals(object obj)
        {
            ResponseCategoryEntity other = obj as ResponseCategoryEntity;
            if (other != null)
            {
                return Equals(other);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Mixes the three fields that Equals compares, using the multiplier 397; the array
            // adds its reference hash, not one built from its items.
            return ((CategoryId.GetHashCode() * 397) ^ (Name?.GetHashCode() ?? 0)) * 397 ^ (SubCategories?.GetHashCode() ?? 0);
        }

        protected bool Equals(ResponseCategoryEntity other)
        {
            // Equals on two arrays compares references, so two nodes with equal but separate
            // SubCategories arrays count as unequal unless both are null.
            return CategoryId == other.CategoryId && string.Equals(Name, other.Name) && Equals(SubCategories, other.SubCategories);
        }
    }
}
