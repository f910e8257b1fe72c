namespace Braletor.Goujianwu.Services.Requests.V1.EnterpriseTemplet
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Requests.Content;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The VFamilyTempletDownloadUrl Request Data
    /// </summary>
    [RequestData("/entr/v1/templates/{0}/download_url", RequestMethod.HttpGet)]
    internal class EnterpriseTempletDownloadUrlRequestData : ContentRequestData
    {
        /// <summary>
        ///     筛选模板版本
        ///     如果不传此参数，或者传了RevitVersion.Current 则返回当前版本的模板；如果传了其他RevitVersion 的枚举值，则返回此版本的模板文件；
        /// </summary>
        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }
    }
}
