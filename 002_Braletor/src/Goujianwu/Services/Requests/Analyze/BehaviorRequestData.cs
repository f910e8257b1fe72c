/*
 * Describes a POST to the behavior data path on the analyze base, with a feedback entity sent as
 * the request body.
 */
namespace Braletor.Goujianwu.Services.Requests.Analyze
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Entities;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Behavior Request Data
    /// </summary>
    [RequestData("/behavior/data", RequestMethod.HttpPost)]
    internal class BehaviorRequestData : AnalyzeRequestData
    {
        /// <summary>
        /// Settable after construction; it stays null unless the caller assigns it.
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        public RequestFeedbackEntity Feedback { get; set; }
    }
}
