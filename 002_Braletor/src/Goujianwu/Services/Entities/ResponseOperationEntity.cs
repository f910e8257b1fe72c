/*
 * Reads the single operationKey string from a server reply; it stays null if the reply has no such
 * key.
 */
namespace Braletor.Goujianwu.Services.Entities
{
    using System.Runtime.Serialization;
    using Newtonsoft.Json;

    [JsonObject]
    [DataContract]
    internal class ResponseOperationEntity
    {
        [JsonProperty(PropertyName = "operationKey")]
        [DataMember(Name = "operationKey")]
        internal string OperationKey { get; set; }
    }
}
