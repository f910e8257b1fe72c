/*
 * GET to "arrange/count" on the authentication base, sending the int RevitVersion as the "version"
 * query value.
 */
using Braletor.JalneBex.Goujianwu.Services.Request.Authentication;
using Braletor.JalneBex.Goujianwu.Tools.Rest;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Category
{
    [RequestData("arrange/count", "GET")]
    class PrivateCategoryCountRequestData : AuthenticationRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.QueryString, Alias = "version")]
        public int RevitVersion { get; set; }
    }
}
