using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    /// <summary>
    /// 目录树对象
    /// </summary>
    [DataContract]
    public class CategoryTreeNodeEntity
    {
        /// <summary>
        /// 目录编号
        /// </summary>
        [DataMember(Name = "categoryId")]
        public int? CategoryId { get; set; }

        /// <summary>
        /// 目录名称
        /// </summary>
        [DataMember(Name = "nameZh")]
        public string NameZh { get; set; }

        /// <summary>
        /// 子节点
        /// </summary>
        [DataMember(Name = "children")]
        public List<CategoryTreeNodeEntity> Children { get; set; }

        /// <summary>
        /// 权重
        /// </summary>
        [DataMember(Name = "weight")]
        public double Weight { get; set; }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return obj is CategoryTreeNodeEntity entity && Equals(entity);
        }

        /// <summary>
        /// Checks if two objects are equal.
        /// </summary>
        /// <param name="other">The other object to check.</param>
        /// <returns>A boolean value indicating if the two objects are equal.</returns>
        protected bool Equals(CategoryTreeNodeEntity other)
        {
            // Weight takes no part in equality or the hash. Children compare with object.Equals,
            // by list reference, so equal-looking trees in separate lists differ.
            return CategoryId == other.CategoryId && string.Equals(NameZh, other.NameZh) && Equals(Children, other.Children);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // Matches Equals: CategoryId, NameZh and the Children reference only.
                var hashCode = CategoryId.GetHashCode();
                hashCode = (hashCode * 397) ^ (NameZh?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Children?.GetHashCode() ?? 0);
                return hashCode;
            }
        }
    }
}
