/*
 * Defines the v1 shop component requests: a paged, filtered collection query and a subjects list.
 * It also defines per-component requests for download URL, lookup, family groups and platform
 * versions. The per-component classes fill the {0} slot in their routes from an inherited Id,
 * except the platform-versions request, which maps its own ShopComponentId to that slot. The
 * collection and subjects requests take only keyed filters such as category_id, platform, shop_id
 * and version.
 */
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.V1.PublicContent
{
    [RequestData("/v1/shop_components", "GET", false, "shop_components_collection")]
    internal class PublicContentCollectionRequestData : BaseBusinessRequestData
    {
        /// <summary>
        /// These defaults ask for page 1 of 30 items. CategoryId is set to 0 rather than null, so a
        /// request built with only Keyword set still holds Page 1, PageSize 30 and CategoryId 0
        /// until a caller changes them.
        /// </summary>
        public PublicContentCollectionRequestData()
        {
            Page = 1;
            PageSize = 30;
            CategoryId = 0;
        }

        /// <summary>
        /// The brand, under the key ListContentCriteriaContractResolver gives BrandCode.
        /// </summary>
        [RequestDataProperty(Alias = "brand_code")]
        public string BrandCode { get; set; }

        [RequestDataProperty(Alias = "category_id")]
        public int? CategoryId { get; set; }

        [RequestDataProperty(Alias = "is_parametric")]
        public bool? IsParametric { get; set; }

        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }

        [RequestDataProperty(Alias = "page")]
        public int Page { get; set; }

        [RequestDataProperty(Alias = "page_size")]
        public int PageSize { get; set; }

        [RequestDataProperty(Alias = "platform")]
        public string Platform { get; set; }

        [RequestDataProperty(Alias = "scene_id")]
        public long? SceneId { get; set; }

        [RequestDataProperty(Alias = "shop_id")]
        public long? ShopId { get; set; }

        [RequestDataProperty(Alias = "sort")]
        public int? Sort { get; set; }

        [RequestDataProperty(Alias = "subject")]
        public string Subject { get; set; }

        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }
    }

   [RequestData("/v1/shop_components/{0}/download_url", "GET", false, "shop_component_download_url")]
   internal sealed class PublicContentDownloadUrlRequestData : Requests.Content.ContentRequestData
   {
        [RequestDataProperty(Alias = "platform")]
        public string Platform { get; set; }

        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }
   }

    [RequestData("/v1/shop_components/{0}", "GET", false, "shop_component_details")]
    internal class PublicContentLookUpRequestData : Requests.Content.ContentLookUpRequestData
    {
        [RequestDataProperty(Alias = "shop_id")]
        public long? ShopId { get; set; }
    }

    [RequestData("/v1/shop_components/{0}/family_groups", "GET", false, "shop_component_parameters")]
    internal class PublicContentParametersRequestData : Requests.Content.ContentRequestData
    {
        [RequestDataProperty(Alias = "family_type_name")]
        public string SpecificationType { get; set; }
    }

   [RequestData("/v1/shop_components/{0}/platforms", "GET", false, "shop_component_platforms_versions")]
   internal class PublicContentPlatformVersionsRequestData : Requests.Authorization.AuthorizationRequestData
   {
        [RequestDataProperty(RequestDataType = RequestDataType.Path, Index = 0, Alias = "shop_component_id")]
        public long? ShopComponentId { get; set; }

        [RequestDataProperty(Alias = "platform")]
        public string Platform { get; set; }

        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }
    }


    [RequestData("/v1/shop_components/subjects", "GET", false, "shop_components_subjects")]
    internal class PublicContentSubjectsRequestData : Requests.Authorization.AuthorizationRequestData
    {
        [RequestDataProperty(Alias = "category_id")]
        public int? CategoryId { get; set; }

        [RequestDataProperty(Alias = "is_parametric")]
        public bool? IsParametric { get; set; }

        [RequestDataProperty(Alias = "platform")]
        public string Platform { get; set; }

        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }

        [RequestDataProperty(Alias = "shop_id")]
        public long? ShopId { get; set; }

        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }
    }
}
