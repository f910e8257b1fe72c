namespace Braletor.Goujianwu.Services.Entities
{
    using System.Runtime.Serialization;
    using Newtonsoft.Json;

    /// <summary>
    /// The store id the server issued for an uploaded object.
    /// </summary>
    [JsonObject]
    [DataContract]
    internal class ResponseGenerateStoreIdEntity
    {
        [JsonProperty(PropertyName = "id")]
        [DataMember(Name = "id")]
        internal long? Id { get; set; }
    }
}
