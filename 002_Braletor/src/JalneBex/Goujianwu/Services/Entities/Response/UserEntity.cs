using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    /// <summary>
    ///     用户Entity
    /// </summary>
    [DataContract]
    public class UserEntity
    {
        /// <summary>
        ///     Token
        /// </summary>
        [DataMember(Name = "accessToken")]
        public string AccessToken { get; set; }

        /// <summary>
        ///     头像
        /// </summary>
        [DataMember(Name = "avatar")]
        public string Avatar { get; set; }

        /// <summary>
        ///     生成时间
        /// </summary>
        [DataMember(Name = "createTime")]
        public string CreateTime { get; set; }

        /// <summary>
        ///     邮箱
        /// </summary>
        [DataMember(Name = "email")]
        public string Email { get; set; }

        /// <summary>
        ///     用户编号
        /// </summary>
        [DataMember(Name = "id")]
        public string Id { get; set; }

        /// <summary>
        ///     登录名
        /// </summary>
        [DataMember(Name = "loginname")]
        public string LoginName { get; set; }

        /// <summary>
        ///     移动电话
        /// </summary>
        [DataMember(Name = "mobile")]
        public string Mobile { get; set; }

        /// <summary>
        ///     昵称
        /// </summary>
        [DataMember(Name = "nickname")]
        public string Nickname { get; set; }

        /// <summary>
        ///     登录提醒
        /// </summary>
        [DataMember(Name = "remind")]
        public bool Remind { get; set; }

        /// <summary>
        ///     会话编号
        /// </summary>
        [DataMember(Name = "sessionId")]
        public long? SessionId { get; set; }
    }
}
