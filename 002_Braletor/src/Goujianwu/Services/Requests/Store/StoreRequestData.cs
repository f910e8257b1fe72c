/*
 * GET request to /stores/id that passes only an md5 string as a query parameter, besides the
 * inherited authorization fields.
 */
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Store
{
    [RequestData("/stores/id", "GET")]
    internal sealed class StoreRequestData : AuthorizationRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Query, Alias = "md5")]
        public string Md5 { get; set; }
    }
}
