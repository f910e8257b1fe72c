/*
 * Sign-out request sent by PUT to "signout", with UsingCache set to false.
 */
using Braletor.JalneBex.Goujianwu.Tools.Rest;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Authentication
{
    [RequestData("signout", "PUT", UsingCache = false)]
    internal sealed class SignoutRequestData : AuthenticationRequestData
    {
    }
}
