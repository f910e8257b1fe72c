/*
 * Fetches shop information for a shop id from the "business" backend and wraps it in a result. On
 * error it logs and returns failure with the exception message.
 */
namespace Braletor.Goujianwu.Services {
    using System;
    using System.Threading.Tasks;

    using Braletor.Goujianwu.Tools.Basic;

    using Braletor.Goujianwu.Services.Entities;
    using Braletor.Goujianwu.Services.Requests.V1.Shop;
    using Braletor.Goujianwu.Services.Services;
    using Braletor.Goujianwu.Core.Interfaces;
    using Braletor.Goujianwu.Core.Interfaces.Model;

    class ShopInfoService : HttpService, IShopInfoService {
        public ShopInfoService(): base("business") {}

        public async Task<ResultWrapper<IShopInfo>> GetShopInfo(long? shopId) {
            return await this.SpecifyTime(async () => {
                try {
                    // A null shopId is sent unchanged in the request.
                    var requestData = new ShopInfoRequestData() {
                        ShopId = shopId,
                    };

                    var responseEntity = await this.FetchAsync<ResponseShopInfoEntity>(requestData).ConfigureAwait(false);

                    // Success depends only on a non-null response; a null body yields failure with
                    // no message.
                    return ResultWrapper<IShopInfo>.CreateByBoolean(responseEntity != null, responseEntity);
                } catch (Exception ex) {
                    Error(ex);
                    return ResultWrapper<IShopInfo>.CreateByBoolean(false, null, ex.Message);
                }
            });
        }
    }
}
