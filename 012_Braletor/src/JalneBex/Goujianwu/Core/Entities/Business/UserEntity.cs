/*
 * User account data exchanged as JSON under the keys shown, including an access token and session
 * id alongside profile fields.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business {

    [DataContract]
    [JsonObject]
    public class UserEntity {

        [DataMember(Name = "accessToken")]
        [JsonProperty(PropertyName = "accessToken")]
        public string AccessToken { get; set; }

        [DataMember(Name = "avatar")]
        [JsonProperty(PropertyName = "avatar")]
        public string Avatar { get; set; }

        /// <summary>
        /// Kept as the raw string from the payload; no date parsing happens here.
        /// </summary>
        [DataMember(Name = "createTime")]
        [JsonProperty(PropertyName = "createTime")]
        public string CreateTime { get; set; }

        [DataMember(Name = "email")]
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        /// <summary>
        /// The user id is a string while SessionId is a nullable long, so the two cannot be
        /// compared directly.
        /// </summary>
        [DataMember(Name = "id")]
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// The JSON key is the all-lowercase "loginname".
        /// </summary>
        [DataMember(Name = "loginname")]
        [JsonProperty(PropertyName = "loginname")]
        public string LoginName { get; set; }

        [DataMember(Name = "mobile")]
        [JsonProperty(PropertyName = "mobile")]
        public string Mobile { get; set; }

        [DataMember(Name = "nickname")]
        [JsonProperty(PropertyName = "nickname")]
        public string Nickname { get; set; }

        /// <summary>
        /// A missing "remind" key leaves this false.
        /// </summary>
        [DataMember(Name = "remind")]
        [JsonProperty(PropertyName = "remind")]
        public bool Remind { get; set; }

        [DataMember(Name = "sessionId")]
        [JsonProperty(PropertyName = "sessionId")]
        public long? SessionId { get; set; }

    }
}
