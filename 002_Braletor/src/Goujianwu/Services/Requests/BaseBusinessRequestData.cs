using Braletor.Goujianwu.Core.Resource.v1;
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests
{
    /// <summary>
    /// Adds a header naming where the request was triggered. The search engines set it to
    /// "GlobalSearch".
    /// </summary>
    internal abstract class BaseBusinessRequestData : AuthorizationRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "X-Analyzer-Trigger-Region")]
        public string AnalyzerTriggerRegion { get; set; }

        /// <summary>
        /// Whether the listing reads from the resource database; the v1 collection requests set it
        /// to Yes, the others leave it null and do not send it.
        /// </summary>
        [RequestDataProperty(Alias = "data_house")]
        public ResourceDataBase? DataHouse { get; set; }
    }
}
