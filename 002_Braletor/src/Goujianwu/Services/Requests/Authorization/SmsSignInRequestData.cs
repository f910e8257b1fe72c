using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Authorization
{
    /// <summary>
    /// Sign-in with a mobile number and the SMS captcha sent to it; like the password sign-in, the
    /// server answers with an auth code. Derives from BaseRequestData, since no session exists
    /// before sign-in.
    /// </summary>
    [RequestData("/authcode/sms", "POST")]
    internal class SmsSignInRequestData : BaseRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Body, Alias = "mobile")]
        public string Mobile { get; set; }

        [RequestDataProperty(RequestDataType = RequestDataType.Body, Alias = "captcha")]
        public string SmsCaptcha { get; set; }
    }
}
