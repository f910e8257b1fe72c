namespace Braletor.Goujianwu.Services.Requests.CollectedContent
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Requests.Category;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Collected Categories List Query Request
    /// </summary>
    [RequestData(
        "/favourite/component/category_tree",
        RequestMethod.HttpGet,
        false,
        "collected_categories_collection")]
    internal sealed class CollectedCategoriesListRequestData : CategoryRequestData
    {
        /// <summary>
        ///     The category id
        /// </summary>
        [RequestDataProperty(Alias = "category_id")]
        public override int? CategoryId { get; set; }

        /// <summary>
        ///     The keyword
        /// </summary>
        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }
    }
}
