/*
 * Server reply on a content's processing state: a nullable content id and a signed byte status,
 * from -128 to 127.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Services.Entities
{
    [JsonObject]
    [DataContract]
    class ResponseContentProcessEntity

    {
        [JsonProperty(PropertyName = "contentId")]
        [DataMember(Name = "contentId")]
        internal long? ContentId { get; set; }

        [JsonProperty(PropertyName = "status")]
        [DataMember(Name = "status")]
        internal sbyte Status { get; set; }
    }
}
