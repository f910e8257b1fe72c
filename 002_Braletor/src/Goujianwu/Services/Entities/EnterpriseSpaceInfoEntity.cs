namespace Braletor.Goujianwu.Services.Entities
{
    using System.Runtime.Serialization;
    using Core.Entities.Domain;
    using Core.Interfaces.Model;
    using Newtonsoft.Json;
    using Tools.Basic;

    /// <summary>
    /// The enterprise account and space of a user, as the business host sends it. The EntityId
    /// members wrap the raw ids.
    /// </summary>
    [JsonObject]
    [DataContract]
    internal class EnterpriseSpaceInfoEntity : IEnterpriseSpaceInfo
    {
        /// <summary>
        /// Nullable, so a missing accountType stays null instead of the enum's first value.
        /// </summary>
        [JsonProperty(PropertyName = "accountType")]
        [DataMember(Name = "accountType")]
        public AccountType? AccountType { get; set; }

        [JsonProperty(PropertyName = "cellPhone")]
        [DataMember(Name = "cellPhone")]
        public string CellPhone { get; set; }

        [JsonProperty(PropertyName = "enterpriseName")]
        [DataMember(Name = "enterpriseName")]
        public string EnterpriseName { get; set; }

        /// <summary>
        /// Sent as enterpriseSpaceId but held in SpaceId; EnterpriseSpaceId below wraps it.
        /// </summary>
        [JsonProperty(PropertyName = "enterpriseSpaceId")]
        [DataMember(Name = "enterpriseSpaceId")]
        public long? SpaceId { get; set; }

        [JsonProperty(PropertyName = "expDate")]
        [DataMember(Name = "expDate")]
        public string ExpDate { get; set; }

        [JsonProperty(PropertyName = "logoUrl")]
        [DataMember(Name = "logoUrl")]
        public string LogoUrl { get; set; }

        /// <summary>
        /// Sent as userId but held in Uid; UserId below wraps it.
        /// </summary>
        [JsonProperty(PropertyName = "userId")]
        [DataMember(Name = "userId")]
        public long? Uid { get; set; }

        [JsonProperty(PropertyName = "userName")]
        [DataMember(Name = "userName")]
        public string UserName { get; set; }

        /// <summary>
        /// A new EntityId on every read, so it is never null, even when the host sent no id.
        /// </summary>
        public EntityId EnterpriseSpaceId => new EntityId(SpaceId);

        public EntityId UserId => new EntityId(Uid);
    }
}
