using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Authorization
{
    /// <summary>
    /// The user the access token belongs to.
    /// </summary>
    [RequestData("/user", "GET")]
    internal class UserRequestData : AuthorizationRequestData
    {
    }
}
