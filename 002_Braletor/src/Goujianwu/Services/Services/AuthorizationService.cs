/*
 * Keeps one bearer token for the "account" service and renews it when it is missing or near
 * expiry. A semaphore with a single slot serializes GetToken and ClearToken, so a caller that
 * waits behind a refresh finds the new token and does not fetch again. A new token is fetched only
 * after the credential manager reports an auth code, and a failed fetch clears that auth code.
 * TokenAuthorized lets other code mark the current token as just validated, which extends its
 * lifetime.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Rest;
using Newtonsoft.Json.Linq;

namespace Braletor.Goujianwu.Services.Services
{
    internal class AuthorizationService : HttpService, IAuthorizationService
    {
        private ICredentialManager _credentialManager;

        internal AuthorizationService() : base("account")
        {
        }

        /// <summary>
        /// An initial and maximum count of 1 makes this an async mutex around the token state.
        /// </summary>
        private SemaphoreSlim Semaphore { get; } = new SemaphoreSlim(1, 1);

        private TimeSpan TokenValidateDuration { get; } = TimeSpan.FromMinutes(30);

        private TimeSpan TokenValidateTolerance { get; } = TimeSpan.FromMinutes(1);

        private ICredentialManager CredentialManager => _credentialManager ??
                                                        (_credentialManager = Container
                                                            .GetService<ICredentialManager>());

        private DateTime LastAuthorizeTime { get; set; }

        private string Token { get; set; }

        public async Task<ResultWrapper> ClearToken()
        {
            using (await Semaphore.LockAsync())
            {
                try
                {
                    Token = null;
                    return await Task.FromResult(ResultWrapper.CreateByBoolean(true));
                }
                catch (Exception e)
                {
                    Error(e);
                    return await Task.FromResult(ResultWrapper.CreateByBoolean(false));
                }
            }
        }

        public async Task<ResultWrapper<string>> GetToken()
        {
            using (await Semaphore.LockAsync())
                try
                {
                    // With 30 minutes of validity and 1 minute of tolerance, a token is renewed
                    // once it is over 29 minutes old; a token fetched at minute 0 is refreshed by
                    // a call at minute 29.5.
                    if (string.IsNullOrWhiteSpace(Token) ||
                        DateTime.Now - LastAuthorizeTime > TokenValidateDuration - TokenValidateTolerance)
                    {
                        var user = await CredentialManager.GetAuthCode();
                        // Without an auth code nothing is fetched, and the return below hands back
                        // the existing token, which may be stale or empty.
                        if (user.Result == Result.Success)
                            try
                            {
                                Token = await FetchAsync<string>(new TokenRequestData());
                                LastAuthorizeTime = DateTime.Now;
                                return ResultWrapper<string>.CreateByBoolean(true, Token);
                            }
                            catch (Exception e)
                            {
                                Error($"Get Token Failed:\\n{e}");
                                // The auth code is cleared after any failed token fetch, whatever
                                // the cause of the failure.
                                await CredentialManager.ClearAuthCode();
                                return ResultWrapper<string>.CreateByBoolean(false, string.Empty, e.Message);
                            }
                    }
                    return await Task
                        .FromResult(ResultWrapper<string>.CreateByBoolean(!string.IsNullOrWhiteSpace(Token), Token));
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<string>.CreateByBoolean(false, string.Empty, e.Message);
                }
        }

        public Task<ResultWrapper> TokenAuthorized()
        {
            // Not guarded by the semaphore; it only moves the timestamp, so the current token
            // counts as fresh for another 29 minutes.
            LastAuthorizeTime = DateTime.Now;
            return Task.Run(() => { return ResultWrapper.CreateByBoolean(true); });
        }
    }
}
