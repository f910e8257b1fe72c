namespace Braletor.Goujianwu.Services.Requests.Authorization
{
    #region

    using System.Threading.Tasks;

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Enterprise Space Info Request Data.
    /// </summary>
    [RequestData("/entr/v1/info", RequestMethod.HttpGet)]
    public sealed class EnterpriseSpaceInfoRequestData : AuthorizationRequestData
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="EnterpriseSpaceInfoRequestData" /> class.
        /// </summary>
        public EnterpriseSpaceInfoRequestData()
        {
            // The default construction will use the authorization from the credential.
            UseConfigure = true;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="EnterpriseSpaceInfoRequestData" /> class.
        /// </summary>
        /// <param name="token">The token.</param>
        public EnterpriseSpaceInfoRequestData(string token)
        {
            // A caller-supplied token replaces the configured credential, so Configure must not
            // overwrite it.
            UseConfigure = false;
            // The header takes the form "Bearer abc" for token "abc"; the token is used as given.
            this.Authorization = "Bearer " + token;
        }

        /// <summary>
        ///     Gets a value indicating whether [use configure].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [use configure]; otherwise, <c>false</c>.
        /// </value>
        private bool UseConfigure { get; }

        /// <summary>
        ///     Configures the request authorization.
        /// </summary>
        protected override async Task Configure()
        {
            // Base configuration runs only for the parameterless constructor; with an explicit
            // token it is skipped so the header set there survives.
            if (this.UseConfigure)
            {
                // Fills authorization from the stored credential.
                await base.Configure();
            }
        }
    }
}
