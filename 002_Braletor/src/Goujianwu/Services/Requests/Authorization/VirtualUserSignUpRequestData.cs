using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Authorization
{
    /// <summary>
    /// Signs this machine up as a virtual user; the server answers with an auth code. Derives from
    /// BaseRequestData, since no session exists yet.
    /// </summary>
    [RequestData("/virtual_users", "POST")]
    internal class VirtualUserSignUpRequestData : BaseRequestData
    {
        public VirtualUserSignUpRequestData(RequestVirtualUserSignUpEntity signUp)
        {
            SignUp = signUp;
        }

        [RequestDataProperty(RequestDataType = RequestDataType.Body, RequestDataFormat = RequestDataFormat.Json)]
        public RequestVirtualUserSignUpEntity SignUp { get; }
    }
}
