/*
 * Request body for submitting feedback. Create fills it from a feedback kind, the desktop version
 * and any object, which is serialised to JSON as the content. Create leaves Operator unset.
 * Equality and hashing compare all four members by value.
 */
using System.Runtime.Serialization;
using Braletor.JalneBex.Goujianwu.Services.Common;
using Braletor.JalneBex.Goujianwu.Tools.Text;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Request
{
    /// <inheritdoc />
    /// <summary>
    ///     反馈请求
    /// </summary>
    [DataContract]
    public class Feedback
    {
        /// <summary>
        ///     操作人
        /// </summary>
        [DataMember(Name = "operator")]
        public long? Operator { get; set; }

        /// <summary>
        /// 反馈类型
        /// </summary>
        [DataMember(Name = "type")]
        public string Type { get; set; }

        /// <summary>
        /// 桌面端版本
        /// </summary>
        [DataMember(Name = "desktopVersion")]
        public string DesktopVersion { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        [DataMember(Name = "content")]
        public string Content { get; set; }

        /// <summary>
        ///     创建请求对象
        /// </summary>
        /// <param name="type">反馈类型</param>
        /// <param name="desktopVersion">桌面端版本</param>
        /// <param name="content">消息</param>
        /// <returns>反馈请求对象</returns>
        internal static Feedback Create(FeedbackType type, string desktopVersion, object content)
        {
            // Type carries the enum member's name, so a member named X is sent as "X". A value not
            // defined in FeedbackType gives null.
            return new Feedback
            {
                Type = System.Enum.GetName(typeof(FeedbackType), type),
                DesktopVersion = desktopVersion,
                Content = JsonHelper.Helper.Serialize(content)
            };
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // A null or non-Feedback argument fails the type test and returns false, so the typed
            // overload never receives null.
            return obj is Feedback feedback && Equals(feedback);
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        /// <param name="other">其他请求对象</param>
        /// <returns>是否相同</returns>
        protected bool Equals(Feedback other)
        {
            // Operator compares as a nullable, so two nulls are equal. Content goes through
            // object.Equals, which compares string text.
            return Operator == other.Operator && string.Equals(Type, other.Type) &&
                   string.Equals(DesktopVersion, other.DesktopVersion) && Equals(Content, other.Content);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // unchecked lets the multiplications wrap instead of throwing when overflow checking
            // is enabled.
            unchecked
            {
                // Starts from Operator, whose hash is 0 when null. Each later member is folded in
                // by multiplying by 397 and XOR-ing, and a null member contributes 0.
                var hashCode = Operator.GetHashCode();
                hashCode = (hashCode * 397) ^ (Type?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (DesktopVersion?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Content?.GetHashCode() ?? 0);
                return hashCode;
            }
        }
    }
}
