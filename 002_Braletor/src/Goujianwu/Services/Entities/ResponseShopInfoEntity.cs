namespace Braletor.Goujianwu.Services.Entities
{
    using System.Runtime.Serialization;
    using Core.Entities.Domain;
    using Core.Interfaces.Model;
    using Newtonsoft.Json;

    /// <summary>
    /// A shop as the server returns it. The raw id stays a nullable long, with no EntityId wrapper.
    /// </summary>
    [JsonObject]
    [DataContract]
    internal class ResponseShopInfoEntity : IShopInfo
    {
        [JsonProperty(PropertyName = "code")]
        [DataMember(Name = "code")]
        public string Code { get; set; }

        [JsonProperty(PropertyName = "domain")]
        [DataMember(Name = "domain")]
        public string Domain { get; set; }

        [JsonProperty(PropertyName = "id")]
        [DataMember(Name = "id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "logoUrl")]
        [DataMember(Name = "logoUrl")]
        public string LogoUrl { get; set; }

        [JsonProperty(PropertyName = "name")]
        [DataMember(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Nullable, so a missing type stays null instead of the enum's first value.
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        [DataMember(Name = "type")]
        public ShopType? Type { get; set; }
    }
}
