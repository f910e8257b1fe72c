/*
 * Describes the request that sends one UI event by POST to /analyzer/ui/event.
 */
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Analyse
{
    [RequestData("/analyzer/ui/event", "POST")]
    internal class UIEventRequestData : AuthorizationRequestData
    {
        /// <summary>
        /// The event is put in the request body under the name event rather than the property name.
        /// </summary>
        [RequestDataProperty(Alias = "event", RequestDataType = RequestDataType.Body)]
        public UIEventEntity UIEvent { get; }

        internal UIEventRequestData(UIEventEntity uiEvent)
        {
            UIEvent = uiEvent;
        }
    }
}
