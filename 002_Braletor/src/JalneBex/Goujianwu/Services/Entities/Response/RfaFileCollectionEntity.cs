/*
 * One page of family-file entries together with its paging data. Equality ignores the order of the
 * entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    /// <summary>
    ///     族文件集合实体
    /// </summary>
    [DataContract]
    public class RfaFileCollectionEntity
    {
        /// <summary>
        ///     族文件列表
        /// </summary>
        [DataMember(Name = "list")]
        public IList<RfaFileEntity> List { get; set; }

        /// <summary>
        ///     分页相关的信息
        /// </summary>
        [DataMember(Name = "page")]
        public PageEntity Page { get; set; }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return obj is RfaFileCollectionEntity entity && Equals(entity);
        }

        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="other">其他实体</param>
        /// <returns>是否相同</returns>
        protected bool Equals(RfaFileCollectionEntity other)
        {
            // If either list is null, both must be. Otherwise the counts must match and the
            // distinct intersection must be as large as the other list. So [a,b] equals [b,a], but
            // [a,a] against [a,b] fails, because Intersect yields only a. Entries compare by
            // RfaFileEntity's default reference equality, and Page compares by value.
            return (List == null || other.List == null ? List == other.List : List.Count == other.List.Count && List.Intersect(other.List).Count() == other.List.Count) && Equals(Page, other.Page);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the list's reference hash with Page's value hash, using 0 for either
                // when null.
                return ((List?.GetHashCode() ?? 0) * 397) ^ (Page?.GetHashCode() ?? 0);
            }
        }
    }
}
