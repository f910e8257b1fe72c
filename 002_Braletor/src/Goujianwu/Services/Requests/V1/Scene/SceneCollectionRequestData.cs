/*
 * GET request listing /v1/scenes, filtered by an optional shop_id query parameter, together with
 * the inherited authorization fields.
 */
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.V1.Scene
{
    [RequestData("/v1/scenes", "GET", false, "scenes_collection")]
    internal class SceneCollectionRequestData : AuthorizationRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Query, Alias = "shop_id")]
        public long? ShopId { get; set; }
    }
}
