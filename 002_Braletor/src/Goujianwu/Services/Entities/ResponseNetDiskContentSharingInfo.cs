namespace Braletor.Goujianwu.Services.Entities
{
    using System;
    using System.Runtime.Serialization;
    using Core.Entities.NetDisk;
    using Newtonsoft.Json;

    /// <summary>
    /// The link under which the shared contents can be fetched, and when it stops working.
    /// </summary>
    [JsonObject]
    [DataContract]
    internal class ResponseNetDiskContentSharingInfo : INetDiskContentSharingInfo
    {
        [JsonProperty(PropertyName = "expirationTime")]
        [DataMember(Name = "expirationTime")]
        public DateTime ExpirationTime { get; set; }

        [JsonProperty(PropertyName = "sharingUrl")]
        [DataMember(Name = "sharingUrl")]
        public string SharingUrl { get; set; }
    }
}
