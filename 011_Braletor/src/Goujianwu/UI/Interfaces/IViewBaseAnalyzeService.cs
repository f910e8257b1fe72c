using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.Interfaces
{
    /// <summary>
    /// Receives the interface events of the view layer for analytics.
    /// </summary>
    internal interface IViewBaseAnalyzeService
    {
        void SendUIEvent(EventEntity @event);
    }
}
