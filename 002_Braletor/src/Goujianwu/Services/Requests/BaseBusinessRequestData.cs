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
    }
}
