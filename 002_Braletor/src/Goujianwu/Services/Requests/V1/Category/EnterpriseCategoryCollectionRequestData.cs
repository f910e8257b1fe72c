namespace Braletor.Goujianwu.Services.Requests.V1.Category
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Requests.Authorization;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Enterprise Space Category Collection Request Data
    /// </summary>
    [RequestData("/entr/v1/categories", RequestMethod.HttpGet)]
    internal class EnterpriseCategoryCollectionRequestData : AuthorizationRequestData
    {
        /// <summary>
        ///     分类id
        /// </summary>
        [RequestDataProperty(Alias = "category_id")]
        public int? CategoryId { get; set; }

        /// <summary>
        ///     上传人
        /// </summary>
        [RequestDataProperty(Alias = "upload_user_id")]
        public long? UploadUserId { get; set; }

        /// <summary>
        ///     是否是参数化构件，留空时，无论是否为参数化构件，都返回
        /// </summary>
        [RequestDataProperty(Alias = "is_parametric")]
        public bool? IsParametric { get; set; }

        /// <summary>
        ///     关键字
        /// </summary>
        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }

        /// <summary>
        ///     筛选企业族库分类版本
        /// </summary>
        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }

        /// <summary>
        ///     content_type: component/模板
        /// </summary>
        [RequestDataProperty(Alias = "category_type")]
        public string CategoryType { get; set; }
    }
}
