/*
 * Sign-in request body holding a login name, a password and an optional virtual user id, sent
 * under the keys loginname, password and virtualUserId.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Services.Entities
{
    /// <summary>
    /// The properties are internal, yet both serializers still include them because each carries an
    /// explicit JsonProperty and DataMember attribute.
    /// </summary>
    [JsonObject]
    [DataContract]
    class RequestSignInEntity
    {
        /// <summary>
        /// 此登陆的密码
        /// </summary>
        [JsonProperty(PropertyName = "password")]
        [DataMember(Name = "password")]
        internal string Password
        {
            get;
            set;
        }

        /// <summary>
        /// 此登陆的用户名
        /// </summary>
        [JsonProperty(PropertyName = "loginname")]
        [DataMember(Name = "loginname")]
        internal string UserName
        {
            get;
            set;
        }
        /// <summary>
        /// 虚拟用户标识
        /// </summary>
        [JsonProperty(PropertyName = "virtualUserId")]
        [DataMember(Name = "virtualUserId")]
        internal long? VirtualUserId
        {
            get;
            set;
        }
    }
}
