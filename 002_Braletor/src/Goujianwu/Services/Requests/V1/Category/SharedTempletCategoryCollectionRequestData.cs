namespace Braletor.Goujianwu.Services.Requests.V1.Category
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Requests.Authorization;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Category Collection Request Data Of Enterprise Space Template
    /// </summary>
    [RequestData("/entr/v1/categories/templates", RequestMethod.HttpGet)]
    internal class SharedTempletCategoryCollectionRequestData : AuthorizationRequestData
    {
        /// <summary>
        ///     关键字
        /// </summary>
        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }

        /// <summary>
        ///     审核状态
        /// </summary>
        [RequestDataProperty(Alias = "status")]
        public string Status { get; set; }

        /// <summary>
        ///     上传用户当前企业的ID，不填，则返回企业下所有人员贡献的数据
        /// </summary>
        [RequestDataProperty(Alias = "upload_user_id")]
        public long? UploadUserId { get; set; }

        /// <summary>
        ///     筛选企业族库分类版本.如果不传此参数，或者传了RevitVersion.Current 则返回当前版本的分类；如果传了其他RevitVersion 的枚举值，则返回空集
        /// </summary>
        [RequestDataProperty(Alias = "version")]
        public int? Version { get; set; }
    }
}
