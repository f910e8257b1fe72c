/*
 * Reads the id the server returns for a stored object; it is nullable, so a reply without "id"
 * gives null rather than 0.
 */
namespace Braletor.Goujianwu.Services.Entities
{
    using System.Runtime.Serialization;
    using JetBrains.Annotations;
    using Newtonsoft.Json;

    [JsonObject]
    [DataContract]
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal class ResponseStoreEntity
    {
        [JsonProperty(PropertyName = "id")]
        [DataMember(Name = "id")]
        internal long? Id { get; set; }
    }
}
