using System.Threading.Tasks;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Authorization
{
    /// <summary>
    /// Requests made on behalf of the signed-in user: the Authorization header carries
    /// "Bearer " plus the access token, filled when the request is configured before sending, so a
    /// Reset before a retry picks up a fresh token.
    /// </summary>
    public abstract class AuthorizationRequestData : BaseRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Authorization")]
        public string Authorization { get; set; }

        /// <summary>
        /// Fills the header from the authorization provider; without a token the header is left
        /// empty and the server answers that authentication failed.
        /// </summary>
        protected override async Task Configure()
        {
            var header = await Container.GetService<IAuthorizationProvider>().GetAuthorizationHeader().ConfigureAwait(false);
            Authorization = header.Result == Result.Success ? header.Data : null;
        }
    }
}
