/*
 * One category count entry with a name inherited from NamedObject, a nullable category id that
 * stays null when the field is absent, and a count.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category {

    [DataContract]
    [JsonObject]
    public class CategoryCountEntity : NamedObject {

        [DataMember(Name = "categoryId")]
        [JsonProperty(PropertyName = "categoryId")]
        public int? CategoryId { get; set; }

        [DataMember(Name = "count")]
        [JsonProperty(PropertyName = "count")]
        public int Count { get; set; }
    }
}
