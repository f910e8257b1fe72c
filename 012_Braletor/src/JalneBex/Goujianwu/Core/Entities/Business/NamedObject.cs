/*
 * Base type that gives each derived entity a Name property mapped to the JSON key "name".
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business {

    [DataContract]
    [JsonObject]
    public class NamedObject {

        [DataMember(Name = "name")]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }
}
