/*
 * Base class for analysis requests: the logged-in user's ID placed in UserId is sent as the
 * Local-uid request header.
 */
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests
{
    internal abstract class AnalyzeRequestData : BaseRequestData
    {
        /// <summary>
        /// 为了解决数据分析不同用户对应的不同安装行为，需要接口提供登录用户 ID
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Local-uid")]
        public string UserId { get; set; }
    }
}
