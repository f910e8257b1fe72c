/*
 * One family file entry in list results, mapped to lowercase JSON keys. It holds a name, category
 * and file ids, a favourite flag, its source, a version list and a parametric size.
 */
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family {
    [DataContract]
    [JsonObject]
    public class RfaFileEntity : NamedObject {

        [DataMember(Name = "categoryId")]
        [JsonProperty(PropertyName = "categoryId")]
        public int? CategoryId { get; set; }

        /// <summary>
        /// The JSON key is spelled "favorites" while the property is Favourites; a missing field
        /// leaves false.
        /// </summary>
        [DataMember(Name = "favorites")]
        [JsonProperty(PropertyName = "favorites")]
        public bool Favourites { get; set; }

        [DataMember(Name = "id")]
        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

        [DataMember(Name = "rfaId")]
        [JsonProperty(PropertyName = "rfaId")]
        public long? RfaId { get; set; }

        /// <summary>
        /// The "origin" key is read into the RfaSource type rather than a string.
        /// </summary>
        [DataMember(Name = "origin")]
        [JsonProperty(PropertyName = "origin")]
        public RfaSource Source { get; set; }

        [DataMember(Name = "versions")]
        [JsonProperty(PropertyName = "versions")]
        public int[] Versions { get; set; }

        [DataMember(Name = "parametricSize")]
        [JsonProperty(PropertyName = "parametricSize")]
        public int? ParametricSize { get; set; }
    }
}
