/*
 * Sign-out is a DELETE on the same /authcode route that sign-in posts to, and it adds no fields.
 */
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Authorization
{
    [RequestData("/authcode", "DELETE", false, "")]
    public sealed class SignOutRequestData : AuthorizationRequestData
    {
    }
}
