using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Content
{
   /// <summary>
   /// A type with this same name exists in the V1.PublicContent namespace; the two are told apart
   /// only by namespace.
   /// </summary>
   [RequestData("/public/contents/subject", "GET", false, "")]
   internal class PublicContentSubjectsRequestData : Authorization.AuthorizationRequestData
   {
        /// <summary>
        /// Has no default, unlike the collection request's category 0; it stays null until set.
        /// </summary>
        [RequestDataProperty(Alias = "category_id")]
        public int? CategoryId { get; set; }

        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }

        /// <summary>
        /// Nullable, so an unset filter stays distinct from false.
        /// </summary>
        [RequestDataProperty(Alias = "is_parametric")]
        public bool? Parametric { get; set; }

        [RequestDataProperty(Alias = "platform")]
        public string Platform { get; set; }

        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }
    }

    /// <summary>
    /// Same defaults as the V1 shop listing, including category 0, but on the older
    /// "/public/contents" route.
    /// </summary>
    [RequestData("/public/contents", "GET", false, "")]
    internal sealed class PublicContentCollectionRequestData : Authorization.AuthorizationRequestData
    {
        /// <summary>
        /// Page 1 with 30 items in category 0, unless the caller sets other values.
        /// </summary>
        public PublicContentCollectionRequestData()
        {
            Page = 1;
            PageSize = 30;
            CategoryId = 0;
        }

        [RequestDataProperty(Alias = "category_id")]
        public int? CategoryId { get; set; }

        /// <summary>
        /// Set explicitly as a query-string value; false by default.
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.QueryString, Alias = "local-from-ribbon")]
        public bool FromRibbon { get; set; }

        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }

        /// <summary>
        /// Paging starts at 1.
        /// </summary>
        [RequestDataProperty(Alias = "page")]
        public int Page { get; set; }

        [RequestDataProperty(Alias = "page_size")]
        public int PageSize { get; set; }

        [RequestDataProperty(Alias = "is_parametric")]
        public bool? Parametric { get; set; }

        [RequestDataProperty(Alias = "sort")]
        public int? Sort { get; set; }

        [RequestDataProperty(Alias = "subject")]
        public string Subject { get; set; }

        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }
    }

    /// <summary>
    /// The route has one placeholder, {0}. AppVersion goes out under the alias version.
    /// </summary>
    [RequestData("/public/contents/{0}/download_url", "GET", false, "")]
    internal sealed class PublicContentDownloadUrlRequestData : ContentRequestData
    {
        [RequestDataProperty(Alias = "version")]
        public string AppVersion { get; set; }
    }

    /// <summary>
    /// Adds only its route; every property comes from ContentLookUpRequestData.
    /// </summary>
    [RequestData("/public/contents/{0}", "GET", false, "")]
    internal class PublicContentLookUpRequestData : ContentLookUpRequestData
    {
    }
}
