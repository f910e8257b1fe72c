/*
 * Describes a GET of the enterprise templates list. Unlike the component lists, it filters by a
 * template category under its own alias. The constructor starts that category at 0, alongside page
 * 1, page size 30 and the base DataHouse flag. Sorting, keyword, uploader and version stay null
 * until set.
 */
namespace Braletor.Goujianwu.Services.Requests.V1.EnterpriseTemplet
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Enterprise Space Template Collection Request Data
    /// </summary>
    [RequestData("/entr/v1/templates", RequestMethod.HttpGet)]
    internal class EnterpriseTempletCollectionRequestData : BaseBusinessRequestData
    {
        /// <summary>
        /// These defaults apply to each new instance; assigning a property afterwards replaces
        /// them.
        /// </summary>
        public EnterpriseTempletCollectionRequestData()
        {
            // With PageSize left at 30, setting Page to 2 asks for the second page of 30 entries.
            Page = 1;
            PageSize = 30;
            // Starts at 0 rather than null, so the value is present by default; set null to clear
            // it.
            TemplateCategoryId = 0;
            // DataHouse comes from the base class and is set to ResourceDataBase.Yes for every
            // instance.
            DataHouse = ResourceDataBase.Yes;
        }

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
        ///     模板分类id，为0，或为空的表示没有选择分类。其他数字表示选择了分类过滤。
        /// </summary>
        [RequestDataProperty(Alias = "template_category_id")]
        public int? TemplateCategoryId { get; set; }

        /// <summary>
        ///     上传用户当前企业的id
        /// </summary>
        [RequestDataProperty(Alias = "upload_user_id")]
        public long? UploadUserId { get; set; }

        /// <summary>
        ///     筛选模板版本
        ///     如果不传此参数，或者传了RevitVersion.Current 则返回当前版本的模板；如果传了其他RevitVersion 的枚举值，则返回此版本的模板文件；
        /// </summary>
        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }
    }
}
