using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers.Project
{
    internal abstract class ProjectContentAnalyzeHandler : AnalyzeHandler
    {
        /// <summary>
        /// The project-space module, as in the rename handler.
        /// </summary>
        protected override string GetModule()
        {
            return "项目空间_项目构件";
        }
    }
}
