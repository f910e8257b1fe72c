/*
 * Async token calls, each wrapped in a ResultWrapper: clear the token, fetch it as a string, and
 * check that it is authorized.
 */
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IAuthorizationService
	{
		Task<ResultWrapper> ClearToken();

		Task<ResultWrapper<string>> GetToken();

		Task<ResultWrapper> TokenAuthorized();
	}
}
