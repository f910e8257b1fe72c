/*
 * Reads the server's answer to an upgrade check: whether an upgrade exists, the cloud version, its
 * description, the host to download from and the kind of upgrade.
 */
namespace Braletor.Goujianwu.Services.Entities
{
    using System.Runtime.Serialization;
    using Core.Entities.Business;
    using JetBrains.Annotations;
    using Newtonsoft.Json;

    [JsonObject]
    [DataContract]
    internal class ResponseUpgradeEntity
    {
        [DataMember(Name = "cloudVersion")]
        [JsonProperty(PropertyName = "cloudVersion")]
        public string CloudVersion { get; [UsedImplicitly] set; }

        [DataMember(Name = "description")]
        [JsonProperty(PropertyName = "description")]
        public string Description { get; [UsedImplicitly] set; }

        [DataMember(Name = "downloadHost")]
        [JsonProperty(PropertyName = "downloadHost")]
        public string DownloadHost { get; [UsedImplicitly] set; }

        [DataMember(Name = "hasUpgrade")]
        [JsonProperty(PropertyName = "hasUpgrade")]
        public bool HasUpgrade { get; [UsedImplicitly] set; }

        /// <summary>
        /// Nullable, so a reply without upgradeType leaves it null; present values are mapped onto
        /// the UpgradeType enum by the serializer.
        /// </summary>
        [DataMember(Name = "upgradeType")]
        [JsonProperty(PropertyName = "upgradeType")]
        public UpgradeType? UpgradeType { get; [UsedImplicitly] set; }
    }
}
