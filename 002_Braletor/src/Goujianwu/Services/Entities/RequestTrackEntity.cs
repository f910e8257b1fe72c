using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Services.Entities
{
    /// <summary>
    /// Body of a track report: the event's name and the object that describes it, sent as it is.
    /// </summary>
    [DataContract]
    [JsonObject]
    class RequestTrackEntity
    {
        /// <summary>
        /// 事件名称
        /// </summary>
        [DataMember(Name = "event")]
        [JsonProperty(PropertyName = "event")]
        public string EventName { get; set; }

        /// <summary>
        /// 事件参数
        /// </summary>
        [DataMember(Name = "param")]
        [JsonProperty(PropertyName = "param")]
        public object EventParam { get; set; }
    }
}
