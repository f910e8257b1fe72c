/*
 * Describes the sign-in call, a POST to /authcode whose body is a RequestSignInEntity serialized
 * as JSON. It builds on BaseRequestData rather than AuthorizationRequestData.
 */
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Authorization
{
    [RequestData("/authcode", "POST", false, "")]
    internal class SignInRequestData : BaseRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.PostData, RequestDataFormat = RequestDataFormat.Json)]
        public RequestSignInEntity SignIn { get; set; }
    }
}
