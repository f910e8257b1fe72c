/*
 * GET request for a shop component's categories under /v1. The nullable component id is marked as
 * URL index 0 and fills the {0} path slot.
 */
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.V1.Category
{
    [RequestData("/v1/shop_component/{0}/categories", "GET", false, "shop_component_categories")]
    internal class BelongToCategoryCollectionRequestData : AuthorizationRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Url, Index = 0, Alias = "shop_component_id")]
        public int? ShopComponentId { get; set; }
    }
}
