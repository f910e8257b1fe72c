using System.Threading.Tasks;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Authorization
{
    /// <summary>
    /// Trades the stored auth code for an access token. Derives from BaseRequestData, since the
    /// token it asks for is what AuthorizationRequestData would need.
    /// </summary>
    [RequestData("/token", "GET")]
    internal class TokenRequestData : BaseRequestData
    {
        /// <summary>
        /// The auth code, sent as "Bearer " plus the code.
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Authorization")]
        public string AuthCode { get; set; }

        protected override async Task Configure()
        {
            var authCode = await Container.GetService<ICredentialManager>().GetAuthCode().ConfigureAwait(false);
            AuthCode = authCode.Result == Result.Success ? "Bearer " + authCode.Data : null;
        }
    }
}
