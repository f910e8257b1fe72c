/*
 * Asks /sso/url for a single sign-on address and passes the destination Url under the dest key.
 */
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Authorization
{
    [RequestData("/sso/url", "GET", false, "")]
    internal class SingleSignOnRequestData : AuthorizationRequestData
    {
        [RequestDataProperty(Alias = "dest")]
        internal string Url { get; set; }
    }
}
