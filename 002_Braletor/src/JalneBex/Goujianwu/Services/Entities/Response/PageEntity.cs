/*
 * Paging data from the service: page size and total count, both nullable, with value equality over
 * the two.
 */
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    /// <summary>
    ///     分页实体
    /// </summary>
    [DataContract]
    public class PageEntity
    {
        /// <summary>
        ///     页面大小
        /// </summary>
        [DataMember(Name = "pageSize")]
        public int? PageSize { get; set; }

        /// <summary>
        ///     总条数
        /// </summary>
        [DataMember(Name = "totalCount")]
        public int? TotalCount { get; set; }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Null is never equal. The same reference is equal without any field comparison.
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj is PageEntity entity && Equals(entity);
        }

        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="other">其他实体</param>
        /// <returns>是否相同</returns>
        protected bool Equals(PageEntity other)
        {
            return PageSize == other.PageSize && TotalCount == other.TotalCount;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // Null values hash as 0. Example: PageSize 20 and TotalCount 5 give (20 × 397) XOR
                // 5 = 7940 XOR 5 = 7937.
                return (PageSize.GetHashCode() * 397) ^ TotalCount.GetHashCode();
            }
        }
    }
}
