/*
 * Describes a GET of the enterprise components list on the business base. The constructor fills in
 * defaults, so a bare instance asks for the first page of 30 with category 0. Every other filter
 * stays null until the caller sets it: keyword, parametric flag, sort field and order, uploader
 * and version. Each property goes out under its alias name.
 */
namespace Braletor.Goujianwu.Services.Requests.V1.EnterpriseContent
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Enterprise Space Content Collection Request Data
    /// </summary>
    [RequestData("/entr/v1/components", RequestMethod.HttpGet)]
    internal class EnterpriseContentCollectionRequestData : BaseBusinessRequestData
    {
        /// <summary>
        /// Assignments the caller makes after construction override these defaults.
        /// </summary>
        public EnterpriseContentCollectionRequestData()
        {
            // Page numbering starts at 1 here; Page and PageSize are non-nullable, so they always
            // hold some value.
            Page = 1;
            PageSize = 30;
            // CategoryId is nullable but starts at 0, not null; a caller must set null explicitly
            // to leave it unset.
            CategoryId = 0;
            // DataHouse lives on the base class; each new instance starts with
            // ResourceDataBase.Yes.
            DataHouse = ResourceDataBase.Yes;
        }

        /// <summary>
        ///     分类ID
        /// </summary>
        [RequestDataProperty(Alias = "category_id")]
        public int? CategoryId { get; set; }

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
        ///     排序字段，支持的排序字段包括 update_time、size
        /// </summary>
        [RequestDataProperty(Alias = "sort_field")]
        public string SortField { get; set; }

        /// <summary>
        ///     排序类型，支持的排序方式包括 asc、desc
        /// </summary>
        [RequestDataProperty(Alias = "order_type")]
        public string SortOrder { get; set; }

        /// <summary>
        ///     上传人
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
