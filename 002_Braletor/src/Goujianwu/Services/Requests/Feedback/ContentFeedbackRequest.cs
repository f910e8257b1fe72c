/*
 * Describes an authorized POST to the feedback path; the content feedback entity on it is sent as
 * the request body.
 */
namespace Braletor.Goujianwu.Services.Requests.Feedback
{
    #region

    using global::Braletor.Goujianwu.Core.Entities.Feedback;
    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Requests.Authorization;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Content Feedback Request
    /// </summary>
    [RequestData("/feedback", RequestMethod.HttpPost)]
    internal class ContentFeedbackRequest : AuthorizationRequestData
    {
        /// <summary>
        /// The property name matches its type name; callers assign it after construction, otherwise
        /// it stays null.
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        public ContentFeedbackEntity ContentFeedbackEntity { get; set; }
    }
}
