/*
 * Supplies the authorization header value asynchronously, wrapped in a ResultWrapper.
 */
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Interfaces
{
    public interface IAuthorizationProvider
    {
        Task<ResultWrapper<string>> GetAuthorizationHeader();
    }
}
