/*
 * Paged list payloads: PageEntity carries page size and total count, and RfaFileCollectionEntity
 * pairs a list of RfaFileEntity items with one PageEntity. Both override Equals and GetHashCode,
 * so payloads compare by content: page fields by value, and lists by count plus shared items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category;
using Newtonsoft.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family {

    [DataContract]
    [JsonObject]
    public class PageEntity {

        [DataMember(Name = "pageSize")]
        [JsonProperty(PropertyName = "pageSize")]
        public int? PageSize { get; set; }

        [DataMember(Name = "totalCount")]
        [JsonProperty(PropertyName = "totalCount")]
        public int? TotalCount { get; set; }

        /// <summary>
        /// Accepts PageEntity and any subclass; anything else, null included, is unequal.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj is PageEntity) return Equals((PageEntity)obj);
            return false;
        }

        /// <summary>
        /// Uses multiply-by-397-then-XOR, and a null field hashes to 0; for PageSize 20 and
        /// TotalCount 45 the hash is 20*397=7940, and 7940 XOR 45 gives 7977.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                return (PageSize.GetHashCode() * 397) ^ TotalCount.GetHashCode();
            }
        }

        protected bool Equals(PageEntity other) {
            return PageSize == other.PageSize && TotalCount == other.TotalCount;
        }
    }

    [DataContract]
    [JsonObject]
    public class RfaFileCollectionEntity {
        [DataMember(Name = "list")]
        [JsonProperty(PropertyName = "list")]
        public IList<RfaFileEntity> List { get; set; }

        [DataMember(Name = "page")]
        [JsonProperty(PropertyName = "page")]
        public PageEntity Page { get; set; }

        public override bool Equals(object obj) {
            if (obj is RfaFileCollectionEntity) return Equals((RfaFileCollectionEntity)obj);
            return false;
        }

        /// <summary>
        /// A null List or Page contributes 0; the list part uses the list object's own hash code.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                return ((List != null ? List.GetHashCode() : 0) * 397) ^ (Page != null ? Page.GetHashCode() : 0);
            }
        }

        /// <summary>
        /// Two null lists are equal. Intersect removes duplicates and compares with
        /// RfaFileEntity's Equals. A list holding duplicate entries therefore yields fewer matches
        /// than its count and never equals another list.
        /// </summary>
        protected bool Equals(RfaFileCollectionEntity other) {
            // Neither RfaFileEntity nor NamedObject overrides Equals, so Intersect matches items
            // by reference. Two lists holding the same three objects in different orders are
            // equal, but lists of separate copies with identical fields are not.
            return (List == null || other.List == null ? List == other.List : List.Count == other.List.Count && List.Intersect(other.List).Count() == other.List.Count)
                   && Equals(Page, other.Page);
        }
    }
}
