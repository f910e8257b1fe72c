/*
 * Service reply to an upgrade check. It carries the cloud version, whether an upgrade exists, its
 * type, a description and a download host. All are bound by the DataMember names shown.
 */
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    /// <summary>
    /// 升级实体
    /// </summary>
    [DataContract]
    public class UpgradeEntity
    {
        /// <summary>
        /// 产品版本
        /// </summary>
        [DataMember(Name = "cloudVersion")]
        public string CloudVersion { get; set; }

        /// <summary>
        /// 是否升级
        /// </summary>
        [DataMember(Name = "hasUpgrade")]
        public bool HasUpgrade { get; set; }

        /// <summary>
        /// Host part for the upgrade download. An absent value deserialises as null.
        /// </summary>
        [DataMember(Name = "downloadHost")]
        public string DownloadHost { get; set; }

        /// <summary>
        /// 升级类型
        /// </summary>
        [DataMember(Name = "upgradeType")]
        public UpgradeType UpgradeType { get; set; }

        /// <summary>
        /// 升级描述
        /// </summary>
        [DataMember(Name = "description")]
        public string Description { get; set; }
    }
}
