using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Services.Entities
{
    /// <summary>
    /// 用于登记已上传对象的实体
    /// </summary>
    [DataContract]
    [JsonObject]
    class RequestGenerateStoreIdEntity
    {
        /// <summary>
        /// 上传策略给出的对象键
        /// </summary>
        [DataMember(Name = "objectKey")]
        [JsonProperty(PropertyName = "objectKey")]
        public string ObjectKey { get; set; }

        /// <summary>
        /// 文件的<see cref="System.Security.Cryptography.MD5"/>码
        /// </summary>
        [DataMember(Name = "md5")]
        [JsonProperty(PropertyName = "md5")]
        public string Md5 { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        [DataMember(Name = "name")]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }
}
