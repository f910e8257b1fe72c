/*
 * Carries one feedback event to the server: the event name, the module it came from, free-form
 * headers and an untyped content payload, each mapped to the same lower-case key for both Json.NET
 * and DataContractSerializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Braletor.Goujianwu.Core.Entities.Misc;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Services.Entities
{
    /// <summary>
    /// Content is typed as object, so DataContractSerializer must be told of FamilyPlaceInfo to
    /// write or read one held there.
    /// </summary>
    [KnownType(typeof(FamilyPlaceInfo))]
    [DataContract]
    [JsonObject]
    public class RequestFeedbackEntity
    {
        /// <summary>
        /// 事件内容
        /// </summary>
        [DataMember(Name = "content")]
        [JsonProperty(PropertyName = "content")]
        public object Content { get; set; }

        /// <summary>
        /// 事件类型
        /// </summary>
        [DataMember(Name = "event")]
        [JsonProperty(PropertyName = "event")]
        public string EventName { get; set; }

        /// <summary>
        /// 报头
        /// </summary>
        [DataMember(Name = "headers")]
        [JsonProperty(PropertyName = "headers")]
        public IDictionary<string, string> Headers { get; set; }

        /// <summary>
        /// 模块
        /// </summary>
        [DataMember(Name = "module")]
        [JsonProperty(PropertyName = "module")]
        public string Module { get; set; }
    }
}
