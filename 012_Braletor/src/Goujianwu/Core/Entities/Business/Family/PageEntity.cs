/*
 * Paging totals read from JSON, with value equality over both nullable counts.
 */
namespace Braletor.Goujianwu.Core.Entities.Business.Family
{
    using System.Runtime.Serialization;
    using Newtonsoft.Json;

    [DataContract]
    [JsonObject]
    public class PageEntity
    {
        [DataMember(Name = "pageSize")]
        [JsonProperty(PropertyName = "pageSize")]
        public int? PageSize { get; set; }

        [DataMember(Name = "totalCount")]
        [JsonProperty(PropertyName = "totalCount")]
        public int? TotalCount { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is PageEntity other)
            {
                return Equals(other);
            }

            return false;
        }

        protected bool Equals(PageEntity other)
        {
            // Lifted nullable comparison: two nulls match, a null and a number do not.
            return PageSize == other.PageSize && TotalCount == other.TotalCount;
        }

        public override int GetHashCode()
        {
            // A null count hashes to 0, so PageSize 2 and TotalCount null give (2 * 397) ^ 0 =
            // 794.
            return (PageSize.GetHashCode() * 397) ^ TotalCount.GetHashCode();
        }
    }
}
