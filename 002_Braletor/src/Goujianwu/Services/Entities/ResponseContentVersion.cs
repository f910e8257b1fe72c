/*
 * Pairs a platform name with an optional version number; entries whose version is null are dropped
 * when ResponseContentEntity builds its version list.
 */
namespace Braletor.Goujianwu.Services.Entities
{
    using System.Runtime.Serialization;
    using Newtonsoft.Json;

    [JsonObject]
    [DataContract]
    public class ResponseContentVersion
    {
        [JsonProperty(PropertyName = "platform")]
        [DataMember(Name = "platform")]
        public string Platform { get; set; }

        [JsonProperty(PropertyName = "version")]
        [DataMember(Name = "version")]
        public int? Version { get; set; }
    }
}
