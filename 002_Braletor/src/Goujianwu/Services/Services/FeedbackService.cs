/*
 * Sends a content feedback entity to the "business" backend and returns the server's string reply
 * wrapped in a result.
 */
namespace Braletor.Goujianwu.Services.Services {
    using System;
    using System.Threading.Tasks;

    using Braletor.Goujianwu.Core.Entities.Feedback;
    using Braletor.Goujianwu.Core.Interfaces;
    using Braletor.Goujianwu.Core.Interfaces.Model;

    using Braletor.Goujianwu.Tools.Basic;
    using Braletor.Goujianwu.Services.Requests.Feedback;

    class FeedbackService : HttpService, IFeedbackService {
        public FeedbackService(): base("business") {}

        public async Task<ResultWrapper<string>> FeedbackContent(ContentFeedbackEntity contentFeedbackEntity) {
            return await this.SpecifyTime(async () => {
                try {
                    var requestData = new  ContentFeedbackRequest() {
                        ContentFeedbackEntity = contentFeedbackEntity
                    };

                    var result = await this.FetchAsync<string>(requestData).ConfigureAwait(false);

                    // Success is reported whenever the fetch does not throw, even if the reply is
                    // null. A thrown error instead gives failure with an empty string and the
                    // exception message.
                    return ResultWrapper<string>.CreateByBoolean(true, result);
                } catch (Exception ex) {
                    Error(ex);
                    return ResultWrapper.CreateByBoolean(false, string.Empty, ex.Message);
                }
            });
        }
    }
}
