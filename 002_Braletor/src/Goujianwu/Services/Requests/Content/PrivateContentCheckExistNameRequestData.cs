namespace Braletor.Goujianwu.Services.Requests.Content
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Requests.Authorization;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Private Content Check Exist Name Request Data
    /// </summary>
    [RequestData("/private/contents/{0}/check/name", RequestMethod.HttpGet)]
    internal class PrivateContentCheckExistNameRequestData : AuthorizationRequestData
    {
        /// <summary>
        ///     The name to be checked
        /// </summary>
        [RequestDataProperty(Alias = "name")]
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the parent folder identifier of the Content to be checked with the name.
        /// </summary>
        /// <value>
        ///     The parent identifier.
        /// </value>
        [RequestDataProperty(RequestDataType = RequestDataType.Path, Index = 0)]
        public long? ParentId { get; set; }

        /// <summary>
        ///     The content type to be checked. Normal Content Or Folder Content
        /// </summary>
        [RequestDataProperty(Alias = "type")]
        public int? Type { get; set; }
    }
}
