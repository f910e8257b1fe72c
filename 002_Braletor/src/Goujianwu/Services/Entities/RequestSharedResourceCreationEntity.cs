using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Services.Entities
{
    /// <summary>
    /// 企业共享资源创建的详细描述：the uploaded content shared and the category it is shared into.
    /// </summary>
    [DataContract]
    [JsonObject]
    class RequestSharedResourceCreationEntity
    {
        /// <summary>
        /// 分类标识
        /// </summary>
        [JsonProperty(PropertyName = "categoryId")]
        [DataMember(Name = "categoryId")]
        internal long? CategoryId { get; set; }

        /// <summary>
        /// 上传所得构件的标识
        /// </summary>
        [JsonProperty(PropertyName = "contentId")]
        [DataMember(Name = "contentId")]
        internal long? ContentId { get; set; }
    }
}
