namespace Braletor.Goujianwu.Services.Entities
{
    using System.Runtime.Serialization;
    using Core.Entities.Domain;
    using Core.Interfaces.Model;
    using Newtonsoft.Json;
    using Tools.Basic;

    /// <summary>
    /// One brand of the brand aggregation, with the number of contents it holds.
    /// </summary>
    [JsonObject]
    [DataContract]
    internal class ResponseBrandEntity : IBrand
    {
        /// <summary>
        /// Backing cache for Id, filled on the first read of Id.
        /// </summary>
        private EntityId _id;

        /// <summary>
        /// Setting BrandId after Id has been read does not change the cached Id.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        [DataMember(Name = "id")]
        public long? BrandId { get; set; }

        [JsonProperty(PropertyName = "code")]
        [DataMember(Name = "code")]
        public string Code { get; set; }

        /// <summary>
        /// Number of contents of this brand; 0 when the response leaves it out.
        /// </summary>
        [JsonProperty(PropertyName = "count")]
        [DataMember(Name = "count")]
        public int Count { get; set; }

        [JsonProperty(PropertyName = "logo")]
        [DataMember(Name = "logo")]
        public string Logo { get; set; }

        [JsonProperty(PropertyName = "name")]
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "shopCode")]
        [DataMember(Name = "shopCode")]
        public string ShopCode { get; set; }

        /// <summary>
        /// Nullable, so a missing shopType stays null instead of the enum's first value.
        /// </summary>
        [JsonProperty(PropertyName = "shopType")]
        [DataMember(Name = "shopType")]
        public ShopType? ShopType { get; set; }

        /// <summary>
        /// Built from BrandId on first read and cached.
        /// </summary>
        public EntityId Id => _id ?? (_id = new EntityId(BrandId));
    }
}
