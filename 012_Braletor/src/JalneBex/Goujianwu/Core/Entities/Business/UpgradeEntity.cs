/*
 * Upgrade check result read from JSON: a cloud version, description, download host, an upgrade
 * flag and an UpgradeType.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business {

    [DataContract]
    [JsonObject]
    public class UpgradeEntity {

        [DataMember(Name = "cloudVersion")]
        [JsonProperty(PropertyName = "cloudVersion")]
        public string CloudVersion { get; set; }

        [DataMember(Name = "description")]
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [DataMember(Name = "downloadHost")]
        [JsonProperty(PropertyName = "downloadHost")]
        public string DownloadHost { get; set; }

        /// <summary>
        /// Non-nullable, so a response without this key leaves it false.
        /// </summary>
        [DataMember(Name = "hasUpgrade")]
        [JsonProperty(PropertyName = "hasUpgrade")]
        public bool HasUpgrade { get; set; }

        /// <summary>
        /// Non-nullable, so an absent key leaves the UpgradeType default value.
        /// </summary>
        [DataMember(Name = "upgradeType")]
        [JsonProperty(PropertyName = "upgradeType")]
        public UpgradeType UpgradeType { get; set; }
    }
}
