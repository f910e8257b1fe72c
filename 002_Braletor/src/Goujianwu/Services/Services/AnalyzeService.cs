using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Requests.Analyse;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Services
{
    internal class AnalyzeService : HttpService, IAnalyzeService
    {
        internal AnalyzeService()
            : base("business")
        {
        }

        /// <summary>
        /// Fire-and-forget: every exception is caught and logged here, because nothing can observe
        /// a failure from async void.
        /// </summary>
        public async void SendUIEvent(UIEventEntity uiEvent)
        {
            try
            {
                // Null-conditional access lets a null event still be logged.
                Debug(uiEvent?.Event + ":" + uiEvent?.Path);
                await ThrowAsync(new UIEventRequestData(uiEvent)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }
}
