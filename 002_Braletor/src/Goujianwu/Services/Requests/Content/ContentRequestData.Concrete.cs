/*
 * Defines the concrete content requests, one class per route and HTTP method. The four batch
 * classes share /private/contents/batch and differ only by method: POST creates, DELETE deletes,
 * PATCH mutates and GET reads processing status. Each of them inherits an operation key. The
 * single-item classes inherit an Id that fills the {0} slot in their routes. The collection,
 * creation and search classes use only keyed parameters or a JSON body.
 */
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Content
{
    /// <summary>
    /// Adds only an optional parent_id to the inherited operation key.
    /// </summary>
    [RequestData("/private/contents/batch", "POST", false, "")]
    internal class PrivateContentBatchCreationRequestData : ContentBatchRequestData
    {
        [RequestDataProperty(Alias = "parent_id")]
        public long? ParentId { get; set; }
    }

    [RequestData("/private/contents/batch", "DELETE", false, "")]
    internal sealed class PrivateContentBatchDeletionRequestData : ContentBatchRequestData
    {
    }

    [RequestData("/private/contents/batch", "PATCH", false, "")]
    internal sealed class PrivateContentBatchMutationRequestData : ContentBatchRequestData
    {
        [RequestDataProperty(Alias = "parent_id")]
        public long? ParentId { get; set; }

        [RequestDataProperty(Alias = "name")]
        public string Name { get; set; }
    }

    [RequestData("/private/contents", "GET", false, "")]
    internal sealed class PrivateContentCollectionRequestData : BaseBusinessRequestData
    {
        /// <summary>
        /// With these defaults, a request left unconfigured asks for page 1 with 30 items per page.
        /// Assigning null to ParentId repeats the nullable default, so parent_id stays null until a
        /// caller sets it.
        /// </summary>
        public PrivateContentCollectionRequestData()
        {
            Page = 1;
            PageSize = 30;
            ParentId = null;
        }

        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }

        [RequestDataProperty(Alias = "page")]
        public int Page { get; set; }

        [RequestDataProperty(Alias = "page_size")]
        public int PageSize { get; set; }

        [RequestDataProperty(Alias = "parent_id")]
        public long? ParentId { get; set; }

        [RequestDataProperty(Alias = "category_id")]
        public int? CategoryId { get; set; }
    }

    [RequestData("/private/contents", "POST", false, "")]
    internal sealed class PrivateContentCreationRequestData : ContentRequestData
    {
        /// <summary>
        /// Action is a plain int with no default assigned, so it is 0 unless set.
        /// </summary>
        [RequestDataProperty(Alias = "action")]
        public int Action { get; set; }

        [RequestDataProperty(RequestDataType = RequestDataType.PostData, RequestDataFormat = RequestDataFormat.Json)]
        public RequestContentCreationEntity Creation { get; set; }
    }

    [RequestData("/private/contents/{0}", "DELETE", false, "")]
    internal sealed class PrivateContentDeletionRequestData : ContentRequestData
    {
    }

    [RequestData("/private/contents/{0}/download_url", "GET", false, "")]
    internal sealed class PrivateContentDownloadUrlRequestData : ContentRequestData
    {
        [RequestDataProperty(Alias = "version")]
        public string AppVersion { get; set; }
    }

    [RequestData("/private/contents/{0}", "GET", false, "")]
    internal class PrivateContentLookUpRequestData : ContentLookUpRequestData
    {
        [RequestDataProperty(Alias = "more")]
        public bool More { get; set; }
    }

    [RequestData("/private/contents/{0}", "PATCH", false, "")]
    internal sealed class PrivateContentMutationRequestData : ContentRequestData
    {
        /// <summary>
        /// ContentName goes out under name and ParentId under parent_id, both alongside the Id that
        /// fills the route slot.
        /// </summary>
        [RequestDataProperty(Alias = "name")]
        public string ContentName { get; set; }

        [RequestDataProperty(Alias = "parent_id")]
        public long? ParentId { get; set; }
    }

    [RequestData("/private/contents/{0}/parent", "GET", false, "")]
    internal sealed class PrivateContentParentRequestData : ContentRequestData
    {
        [RequestDataProperty(Alias = "recursive")]
        public bool Recursive { get; set; }
    }

    [RequestData("/private/contents/batch", "GET", false, "")]
    internal class PrivateContentBatchProcessingStatusRequestData : ContentBatchRequestData
    {
    }

    [RequestData("/private/contents/_search", "GET", false, "")]
    internal class PrivateContentSearchRequestData : ContentSearchRequestData
    {
    }

    [RequestData("/public/contents/_search", "GET", false, "")]
    internal class PublicContentSearchRequestData : ContentSearchRequestData
    {
        [RequestDataProperty(Alias = "category_id")]
        public int? CategoryId { get; set; }

        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }
    }
}
