/*
 * Fetches enterprise space details, wrapped in ResultWrapper, either by token or by user id;
 * SetEnterpriseSpaceInfo stores details against a user id synchronously.
 */
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IEnterpriseSpaceService
    {
        Task<ResultWrapper<IEnterpriseSpaceInfo>> GetEnterpriseSpaceInfoByToken(string token);

        Task<ResultWrapper<IEnterpriseSpaceInfo>> GetEnterpriseSpaceInfoByUserId(string userId);

        void SetEnterpriseSpaceInfo(string userId, IEnterpriseSpaceInfo enterpriseSpaceInfo);
    }
}
