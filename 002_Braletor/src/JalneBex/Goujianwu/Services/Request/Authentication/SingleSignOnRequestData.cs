using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Authentication
{
    /// <summary>
    ///     <para>
    ///         单点登录请求数据。
    ///     </para>
    /// </summary>
    [RequestData("signin/sso", "GET")]
    internal sealed class SingleSignOnRequestData : AuthenticationRequestData
    {
        /// <summary>
        ///     用户授权码。
        /// </summary>
        [RequestDataProperty(Alias = "accessToken", RequestDataType = RequestDataType.Query)]
        internal string AccessToken { get; set; }

        /// <summary>
        ///     目标地址。
        /// </summary>
        [RequestDataProperty(Alias = "targetUrl", RequestDataType = RequestDataType.Query)]
        internal string TargetUrl { get; set; }
    }
}
