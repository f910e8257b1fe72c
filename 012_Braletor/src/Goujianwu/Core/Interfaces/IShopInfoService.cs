/*
 * Fetches shop details for an optional shop id, wrapped in a ResultWrapper.
 */
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IShopInfoService
    {
        Task<ResultWrapper<IShopInfo>> GetShopInfo(long? shopId);
    }
}
