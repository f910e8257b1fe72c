namespace Braletor.Goujianwu.Services.Requests.CollectedContent
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The CollectedContentCollection Request Data
    /// </summary>
    [RequestData(
        "/favourite/component/search",
        RequestMethod.HttpGet,
        false,
        "collected_components_collection")]
    internal class CollectedContentCollectionRequestData : BaseBusinessRequestData
    {
        /// <summary>
        /// Favourites listing starts at page 1 with 30 rows and no category.
        /// </summary>
        public CollectedContentCollectionRequestData()
        {
            Page = 1;
            PageSize = 30;
            // Zero means every favourite category is included.
            CategoryId = 0;
            // Keyword starts as an empty string rather than null, so the keyword parameter is
            // present even when no search text is given.
            Keyword = "";
        }

        /// <summary>
        ///     The category id
        /// </summary>
        [RequestDataProperty(Alias = "category_id")]
        public int? CategoryId { get; set; }

        /// <summary>
        ///     搜索关键字
        /// </summary>
        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }

        /// <summary>
        ///     The page number of the resource collection paging.
        /// </summary>
        [RequestDataProperty(Alias = "page_no")]
        public int Page { get; set; }

        /// <summary>
        ///     The page size of the resource collection paging.
        /// </summary>
        [RequestDataProperty(Alias = "page_size")]
        public int PageSize { get; set; }
    }
}
