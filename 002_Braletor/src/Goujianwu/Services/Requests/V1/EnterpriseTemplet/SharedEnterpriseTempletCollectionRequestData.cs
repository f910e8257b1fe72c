/*
 * Describes a GET of the contributed enterprise templates list. Its CategoryId property goes out
 * under the template_category_id alias, not category_id as in the component lists. The constructor
 * sets page 1, page size 30, category 0 and the base DataHouse flag.
 */
namespace Braletor.Goujianwu.Services.Requests.V1.EnterpriseTemplet
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Shared Enterprise Space Template Collection Request Data
    /// </summary>
    [RequestData("/entr/v1/templates/contribution", RequestMethod.HttpGet)]
    internal class SharedEnterpriseTempletCollectionRequestData : BaseBusinessRequestData
    {
        /// <summary>
        /// Status, keyword, uploader and version stay null after construction unless the caller
        /// sets them.
        /// </summary>
        public SharedEnterpriseTempletCollectionRequestData()
        {
            // Page and PageSize are non-nullable, so they hold 1 and 30 until changed.
            Page = 1;
            PageSize = 30;
            // The value is written to CategoryId but sent as template_category_id, per the alias.
            CategoryId = 0;
            // This inherited flag is set to ResourceDataBase.Yes on every new instance.
            DataHouse = ResourceDataBase.Yes;
        }

        /// <summary>
        ///     分类ID
        /// </summary>
        [RequestDataProperty(Alias = "template_category_id")]
        public int? CategoryId { get; set; }

        /// <summary>
        ///     关键字搜索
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
