using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Authentication
{
    /// <summary>
    ///     <para>
    ///         验证签名是否过期。
    ///     </para>
    /// </summary>
    [RequestData("signin/validate", "POST")]
    internal sealed class ValidateSigninRequestData:AuthenticationRequestData
    {
        /// <summary>
        /// 机器码
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]

        internal string MachineCode { get; set; }
    }
}
