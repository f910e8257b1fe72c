using Braletor.JalneBex.Goujianwu.Services.Entities.Request;
using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Authentication
{
    /// <summary>
    ///     <para>
    ///         用户登录请求数据。
    ///     </para>
    /// </summary>
    [RequestData("signin", "POST", UsingCache = false)]
    internal sealed class SigninRequestData : AuthenticationRequestData
    {
        /// <summary>
        ///     用户登录信息。
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        internal Signin SigninData { get; set; }
    }
}
