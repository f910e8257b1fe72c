/*
 * Paged list of RfaFilePrivateEntity items with a PageEntity, using the same content-based
 * equality as RfaFileCollectionEntity.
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
    public class RfaFilePrivateCollectionEntity {
        [DataMember(Name = "list")]
        [JsonProperty(PropertyName = "list")]
        public IList<RfaFilePrivateEntity> List { get; set; }

        [DataMember(Name = "page")]
        [JsonProperty(PropertyName = "page")]
        public PageEntity Page { get; set; }

        public override bool Equals(object obj) {
            if (obj is RfaFilePrivateCollectionEntity) return Equals((RfaFilePrivateCollectionEntity)obj);
            return false;
        }

        public override int GetHashCode() {
            unchecked {
                return ((List != null ? List.GetHashCode() : 0) * 397) ^ (Page != null ? Page.GetHashCode() : 0);
            }
        }

        /// <summary>
        /// Two null lists are equal, and a single null list makes the result false. Otherwise the
        /// counts must match, and the distinct items shared by reference must number as many as
        /// other's items. Page is then compared through object.Equals, which handles nulls before
        /// calling PageEntity.Equals.
        /// </summary>
        protected bool Equals(RfaFilePrivateCollectionEntity other) {
            return (List == null || other.List == null ? List == other.List : List.Count == other.List.Count && List.Intersect(other.List).Count() == other.List.Count)
                   && Equals(Page, other.Page);
        }
    }
}
