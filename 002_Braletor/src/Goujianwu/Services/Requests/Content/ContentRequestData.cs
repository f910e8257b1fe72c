/*
 * Provides the abstract bases that the concrete content requests build on. ContentRequestData maps
 * Id into the {0} route slot, and ContentLookUpRequestData adds an analyzer query string value on
 * top of it. ContentBatchRequestData carries an operation key, and ContentSearchRequestData
 * carries keyword, platform and version.
 */
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Content
{
    internal abstract class ContentLookUpRequestData : ContentRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.QueryString, Alias = "analyzerIOMark")]
        public string AnalyzerMark { get; set; }
    }

   internal abstract class ContentRequestData : BaseBusinessRequestData
   {
        /// <summary>
        /// The property is nullable and virtual, and Index 0 pairs with the {0} placeholder in
        /// subclass routes such as /private/contents/{0}.
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Path, Index = 0)]
        public virtual long? Id { get; set; }
   }

   /// <summary>
   /// Derives from AuthorizationRequestData, so the batch requests do not inherit Id or its path
   /// mapping.
   /// </summary>
   internal abstract class ContentBatchRequestData : Authorization.AuthorizationRequestData
   {
        /// <summary>
        /// This value is explicitly typed as a query string parameter under this key.
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.QueryString, Alias = "X-GJW-OperationKey")]
        public string OperationKey { get; set; }
   }

   internal abstract class ContentSearchRequestData : BaseBusinessRequestData
   {
        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }

        [RequestDataProperty(Alias = "platform")]
        public string Platform { get; set; }

        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }
   }
}
