/*
 * Holds a command configuration as one raw string, read from the JSON key "configuration".
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business {

    [DataContract]
    [JsonObject]
    public class RibbonCommand {
        [DataMember(Name = "configuration")]
        [JsonProperty(PropertyName = "configuration")]
        public string CommandConfig { get; set; }
    }
}
