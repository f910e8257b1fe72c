namespace Braletor.Goujianwu.Services.Requests.V1.EnterpriseContent
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Requests.Content;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Download URL Request Data of the Content in Enterprise Space
    /// </summary>
    [RequestData("/entr/v1/components/{0}/download_url", RequestMethod.HttpGet)]
    internal class EnterpriseContentDownloadUrlRequestData : ContentRequestData
    {
        /// <summary>
        ///     筛选企业族库文件版本
        /// </summary>
        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }
    }
}
