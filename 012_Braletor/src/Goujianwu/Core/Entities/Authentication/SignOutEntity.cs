/*
 * Carries one nullable long, VirtualUserId, written under the JSON key "id" by both DataContract
 * and Json.NET serializers.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Braletor.Goujianwu.Core.Entities.Authentication
{
    [DataContract]
    [JsonObject]
    public class SignOutEntity
    {
        [DataMember(Name="id")]
        [JsonProperty(PropertyName="id")]
        public long? VirtualUserId { get; set; }
    }
}
