/*
 * Sends analytics events to the "business" service without making callers wait: each public method
 * logs its input, posts a request through ThrowAsync and catches every exception into the log.
 * Track also asks a user service, resolved from the container on first use and then cached, for
 * the current user so the request can carry that user's id.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Services.Requests.Analyse;
using Braletor.Goujianwu.Services.Requests.Analyze;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Services
{
    internal class AnalyzeService : HttpService, IAnalyzeService
    {
        internal AnalyzeService()
            : base("business")
        {
        }

        private IUserService _userService;
        private IUserService UserService => _userService ?? (_userService = Container.GetService<IUserService>());

        /// <summary>
        /// Being async void, callers cannot await this or see a failure, so the catch below is the
        /// only error handling.
        /// </summary>
        public async void SendUIEvent(UIEventEntity uiEvent)
        {
            try
            {
                Debug(uiEvent?.Event + ":" + uiEvent?.Path);
                await ThrowAsync(new UIEventRequestData(uiEvent)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        /// <summary>
        /// Fire-and-forget like SendUIEvent. The current user's id goes in the Local-uid header
        /// when a user is known.
        /// </summary>
        public async void Track(string eventName, object eventParam)
        {
            try
            {
                Debug(eventName);
                var user = await UserService.GetUser().ConfigureAwait(false);
                var request = new TrackRequestData(new RequestTrackEntity
                {
                    EventName = eventName,
                    EventParam = eventParam
                })
                {
                    // A failed user lookup, or a user without an id, leaves UserId null and the
                    // event is still sent.
                    UserId = user.Result == Result.Success ? user.Data?.Id?.ToString() : null
                };
                await ThrowAsync(request).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }
}
