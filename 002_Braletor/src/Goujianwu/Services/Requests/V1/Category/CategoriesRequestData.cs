/*
 * Defines the two v1 category list requests. CategoryCollectionRequestData reuses the category
 * base but re-declares CategoryId as a keyed category_id parameter, because /v1/categories has no
 * {0} slot. It still inherits recursive and version from the base.
 * SearchCategoryCollectionRequestData carries the same filters on its own, declares version itself
 * and has no recursive flag.
 */
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.V1.Category
{
    [RequestData("/v1/categories", "GET", false, "categories_collection")]
    internal sealed class CategoryCollectionRequestData : Requests.Category.CategoryRequestData
    {
        /// <summary>
        /// The override carries its own attribute, a keyed category_id parameter, instead of the
        /// base's path Index 0 mapping.
        /// </summary>
        [RequestDataProperty(Alias = "category_id")]
        public override int? CategoryId { get; set; }

        [RequestDataProperty(Alias = "is_parametric")]
        public bool? IsParametric { get; set; }

        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }

        [RequestDataProperty(Alias = "platform")]
        public string Platform { get; set; }

        [RequestDataProperty(Alias = "shop_id")]
        public long? ShopId { get; set; }

        [RequestDataProperty(Alias = "subject")]
        public string Subject { get; set; }
    }

   [RequestData("/v1/search/categories", "GET", false, "")]
   internal class SearchCategoryCollectionRequestData : Requests.Authorization.AuthorizationRequestData
   {
        [RequestDataProperty(Alias = "category_id")]
        public int? CategoryId { get; set; }

        [RequestDataProperty(Alias = "is_parametric")]
        public bool? IsParametric { get; set; }

        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }

        [RequestDataProperty(Alias = "platform")]
        public string Platform { get; set; }

        [RequestDataProperty(Alias = "shop_id")]
        public long? ShopId { get; set; }

        [RequestDataProperty(Alias = "subject")]
        public string Subject { get; set; }

        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }
    }
}
