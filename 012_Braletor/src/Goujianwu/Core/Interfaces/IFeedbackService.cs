/*
 * Sends content feedback asynchronously and returns the outcome as a ResultWrapper of string.
 */
using Braletor.Goujianwu.Core.Entities.Feedback;
using Braletor.Goujianwu.Tools.Basic;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IFeedbackService
    {
        Task<Tools.Basic.ResultWrapper<string>> FeedbackContent(ContentFeedbackEntity contentFeedbackEntity);
    }
}
