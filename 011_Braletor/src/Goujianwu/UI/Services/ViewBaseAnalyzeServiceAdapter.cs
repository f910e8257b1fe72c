/*
 * Forwards UI events to the container's analysis service, which is resolved on first use and
 * cached; each event's name and path are copied into a new UI event entity.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.Services
{
    internal class ViewBaseAnalyzeServiceAdapter : LogObject, IViewBaseAnalyzeService
    {
        private IAnalyzeService _analyzeService;

        private IAnalyzeService AnalyzeService { get { return _analyzeService ?? (_analyzeService = Container.GetService<IAnalyzeService>()); } }

        public void SendUIEvent(EventEntity @event)
        {
            AnalyzeService.SendUIEvent(new UIEventEntity()
            {
                Event = @event.Event,
                Path = @event.Path
            });
        }
    }
}
