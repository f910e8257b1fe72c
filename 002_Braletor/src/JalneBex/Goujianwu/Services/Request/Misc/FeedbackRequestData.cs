/*
 * Builds an uncached POST to feedback with the Feedback object as its body; the
 * AuthenticationRequestData base gives each instance a new nonce and an encrypted Authorization
 * header when it is built.
 */
using Braletor.JalneBex.Goujianwu.Services.Entities.Request;
using Braletor.JalneBex.Goujianwu.Services.Request.Authentication;
using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Misc
{
    /// <summary>
    ///     <para>
    ///         用户反馈请求数据。
    ///     </para>
    /// </summary>
    [RequestData("feedback", "POST", UsingCache = false)]
    internal sealed class FeedbackRequestData : AuthenticationRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        internal Feedback Feedback { get; set; }
    }
}
