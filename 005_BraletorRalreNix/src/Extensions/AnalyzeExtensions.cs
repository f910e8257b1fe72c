/*
 * Forwards an analyze source's UI event name to the analyze service, using the given path or, when
 * none is passed, the source's own path.
 */
using System;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.RalreNix.Extensions
{
    internal static class AnalyzeExtensions
    {
        internal static void SendUIEvent(this IAnalyzeSource analyzeSource, IAnalyzeService service, string path = null)
        {
            try
            {
                // An explicit path wins even when the source has its own.
                var targetPath = path ?? analyzeSource.Path;
                // Nothing is sent if the event name or path is blank or there is no service.
                if (!string.IsNullOrWhiteSpace(analyzeSource.UIEvent)
                    && !string.IsNullOrWhiteSpace(targetPath)
                    && service != null)
                {
                    service.SendUIEvent(new UIEventEntity { Event = analyzeSource.UIEvent, Path = targetPath });
                }
            }
            catch (Exception ex)
            {
                // A null source fails on its Path read and ends up here; that failure is swallowed
                // without a report.
                if (analyzeSource != null) { analyzeSource.Error(ex); }
            }
        }
    }
}
