/*
 * POST request whose JSON body is the store entity, sent to /stores/post_policy together with the
 * fields inherited from the authorization base.
 */
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Store
{
    [RequestData("/stores/post_policy", "POST")]
    internal sealed class OssPolicyRequestData : AuthorizationRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Body, RequestDataFormat = RequestDataFormat.Json)]
        public RequestStoreEntity RequestStoreInfo { get; set; }
    }
}
