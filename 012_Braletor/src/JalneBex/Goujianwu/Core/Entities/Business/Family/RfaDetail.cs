/*
 * Detail record for one family file, read from or written to JSON and data contracts under the
 * lowercase keys shown. Besides its inherited name, it holds two nullable ids, a category id, and
 * origin and owner strings. It also holds the family types with their parameter groups and a list
 * of parametric parameter names.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family {
    [DataContract]
    [JsonObject]
    public class RfaDetail : NamedObject {

        [DataMember(Name = "id")]
        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

        [DataMember(Name = "rfaId")]
        [JsonProperty(PropertyName = "rfaId")]
        public long? RfaId { get; set; }

        [DataMember(Name = "categoryId")]
        [JsonProperty(PropertyName = "categoryId")]
        public int? CategoryId { get; set; }

        [DataMember(Name = "origin")]
        [JsonProperty(PropertyName = "origin")]
        public string Origin { get; set; }

        [DataMember(Name = "owner")]
        [JsonProperty(PropertyName = "owner")]
        public string Owner { get; set; }

        [DataMember(Name = "familyTypes")]
        [JsonProperty(PropertyName = "familyTypes")]
        public RfaFamilyType[] FamilyTypes { get; set; }

        /// <summary>
        /// Serialized under the key "parametric", which differs from the property name
        /// ParametricParameters.
        /// </summary>
        [DataMember(Name = "parametric")]
        [JsonProperty(PropertyName = "parametric")]
        public string[] ParametricParameters { get; set; }
    }
}
