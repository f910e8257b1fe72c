/*
 * Carries a keyword and the app version for a GET on /public/filters, with AppVersion sent under
 * the key version.
 */
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Category
{
    [RequestData("/public/filters", "GET", false, "")]
    public class PublicSearchCategoryRequestData : Authorization.AuthorizationRequestData
    {
        [RequestDataProperty(Alias = "version")]
        public string AppVersion { get; set; }

        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }
    }
}
