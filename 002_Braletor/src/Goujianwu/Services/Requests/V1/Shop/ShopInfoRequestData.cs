/*
 * Describes a GET request for one shop, chosen by ShopId.
 */
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.V1.Shop
{
    [RequestData("/gjw-shop/v1/shops/{0}", RequestMethod.Get, false)]
    public sealed class ShopInfoRequestData : AuthorizationRequestData
    {
        /// <summary>
        /// Index 0 puts this value in the {0} slot of the path, so 42 gives /gjw-shop/v1/shops/42.
        /// </summary>
        [RequestDataProperty(Index = 0, RequestDataType = RequestDataType.RelativeUrl)]
        public long? ShopId { get; set; }
    }
}
