/*
 * GET request for one scene under /v1/scenes. The scene id is marked as URL index 0 and fills the
 * {0} slot.
 */
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.V1.Scene
{
    [RequestData("/v1/scenes/{0}", "GET", false, "scene_single")]
    internal class SceneRequestData : AuthorizationRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Url, Index = 0, Alias = "scene_id")]
        public long? SceneId { get; set; }
    }
}
