/*
 * Asynchronously gets, sets and clears the stored auth code and reads a machine code, with each
 * call returning a ResultWrapper.
 */
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Interfaces
{
    interface ICredentialManager
    {
        Task<ResultWrapper<string>> GetAuthCode();
        Task<ResultWrapper> SetAuthCode(string authCode);
        Task<ResultWrapper> ClearAuthCode();
        Task<ResultWrapper<string>> GetMachineCode();
    }
}
