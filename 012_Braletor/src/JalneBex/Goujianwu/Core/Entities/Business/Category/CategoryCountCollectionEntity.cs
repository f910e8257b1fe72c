/*
 * JSON and data-contract shape of a category count list, where each entry pairs a category with a
 * count and a separate total accompanies the list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category {

    [DataContract]
    [JsonObject]
    public class CategoryCountCollectionEntity {
        [DataMember(Name = "categoryCounts")]
        [JsonProperty(PropertyName = "categoryCounts")]
        public List<CategoryCountEntity> CategoryCounts { get; set; }

        [DataMember(Name = "total")]
        [JsonProperty(PropertyName = "total")]
        public int Total { get; set; }
    }
}
