namespace Braletor.Goujianwu.Services.Requests.Downgrade
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Requests.Authorization;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Downgrade LookUp Request Data
    /// </summary>
    [RequestData("/private/downgrades/{0}", RequestMethod.HttpGet)]
    internal class DowngradeLookUpRequestData : AuthorizationRequestData
    {
        /// <summary>
        ///     The downgrade identifier.
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Path, Index = 0)]
        public long Id { get; set; }
    }
}
