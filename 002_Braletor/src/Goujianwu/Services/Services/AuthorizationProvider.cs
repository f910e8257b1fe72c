/*
 * Builds an HTTP Authorization header value by asking the authorization service, resolved lazily
 * from the container, for a token and prefixing it with "Bearer ".
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Services.Services
{
    internal class AuthorizationProvider : LogObject, IAuthorizationProvider
    {
        private IAuthorizationService _authorizationService;

        private IAuthorizationService AuthorizationService => _authorizationService ??
                                                              (_authorizationService =
                                                                  Container.GetService<IAuthorizationService>());

        public async Task<ResultWrapper<string>> GetAuthorizationHeader()
        {
            try
            {
                var result = await AuthorizationService.GetToken();
                // Logs only the result status, not the token itself.
                Debug($"Token {result.Result}");
                // The prefix is added even on failure, so a failed result still carries "Bearer "
                // followed by whatever data came back; callers must check the flag.
                return ResultWrapper<string>.CreateByBoolean(result.Result == Result.Success,
                    $"Bearer {result.Data}");
            }
            catch (Exception e)
            {
                Error(e);
                return ResultWrapper<string>.CreateByBoolean(false, string.Empty, e.Message);
            }
        }
    }
}
