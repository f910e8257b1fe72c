/*
 * Analytics handler for project content renames. It supplies the feedback type and the fixed
 * module label that the AnalyzeHandler base uses, and adds no headers.
 */
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using System;

namespace Braletor.Goujianwu.UI.CommandHandlers.Project
{
    internal class ProjectContentRenameAnalyzeHandler : AnalyzeHandler
    {
        protected override Core.Entities.Misc.FeedbackType GetFeedbackType()
        {
            return Core.Entities.Misc.FeedbackType.AnalyzeProject;
        }

        protected override string GetModule()
        {
            return "项目空间_项目构件";
        }

        protected override void SetHeaders(ExecutionData data, IFileSystemContext context, Action<string, string> setter)
        {
        }
    }
}
