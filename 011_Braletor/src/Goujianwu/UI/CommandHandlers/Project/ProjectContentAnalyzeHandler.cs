using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers.Project
{
    internal abstract class ProjectContentAnalyzeHandler : AnalyzeHandler
    {
        /// <summary>
        /// Same module string as the favourite handlers, so only the feedback type separates them.
        /// </summary>
        protected override string GetModule()
        {
            return "私有构件_本地构件";
        }
    }
}
