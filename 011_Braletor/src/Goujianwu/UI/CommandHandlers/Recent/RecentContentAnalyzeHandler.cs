/*
 * Base for feedback handlers on the recently-used view; it fixes their module name, and subclasses
 * choose the type and headers.
 */
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers.Recent
{
    internal abstract class RecentContentAnalyzeHandler : AnalyzeHandler
    {
        protected override string GetModule()
        {
            return "本地构件_最近使用";
        }
    }
}
