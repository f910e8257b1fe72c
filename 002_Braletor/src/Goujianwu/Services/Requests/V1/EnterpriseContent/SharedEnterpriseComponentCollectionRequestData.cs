/*
 * Describes a GET of the contributed enterprise components list. The constructor sets page 1, page
 * size 30, category 0 and the base DataHouse flag. Keyword, status, uploader and version stay null
 * unless assigned.
 */
namespace Braletor.Goujianwu.Services.Requests.V1.EnterpriseContent
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Shared Enterprise Space Content Collection Request Data
    /// </summary>
    [RequestData("/entr/v1/components/contribution", RequestMethod.HttpGet)]
    internal class SharedEnterpriseComponentCollectionRequestData : BaseBusinessRequestData
    {
        /// <summary>
        /// A caller that sets only Keyword still carries Page 1, PageSize 30 and CategoryId 0.
        /// </summary>
        public SharedEnterpriseComponentCollectionRequestData()
        {
            // The plain int paging values cannot be null, unlike CategoryId and UploadUserId.
            Page = 1;
            PageSize = 30;
            // Starting at 0 rather than null means the property holds a value by default.
            CategoryId = 0;
            // Set on the base class; every new instance gets ResourceDataBase.Yes.
            DataHouse = ResourceDataBase.Yes;
        }

        /// <summary>
        ///     分类ID
        /// </summary>
        [RequestDataProperty(Alias = "category_id")]
        public int? CategoryId { get; set; }

        /// <summary>
        ///     关键字
        /// </summary>
        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }

        /// <summary>
        ///     用于控制页码。
        /// </summary>
        [RequestDataProperty(Alias = "page_no")]
        public int Page { get; set; }

        /// <summary>
        ///     用于控制列表条目
        /// </summary>
        [RequestDataProperty(Alias = "page_size")]
        public int PageSize { get; set; }

        /// <summary>
        ///     审核状态
        /// </summary>
        [RequestDataProperty(Alias = "status")]
        public string Status { get; set; }

        /// <summary>
        ///     上传用户当前企业的人员ID
        /// </summary>
        [RequestDataProperty(Alias = "upload_user_id")]
        public long? UploadUserId { get; set; }

        /// <summary>
        ///     筛选企业族库文件版本
        /// </summary>
        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }
    }
}
