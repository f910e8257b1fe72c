/*
 * Reports a project-content save-as as ContentSaveAs feedback. The content body records the source
 * and destination plus the app name and version, and one header lists the saved contents' names.
 */
using System;
using System.Linq;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Tools.Serialization;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers.Project
{
    internal class ProjectContentSaveAsAnalyzeHandler : ProjectContentAnalyzeHandler
    {
        protected override object GetContent(ExecutionData data, IFileSystemContext context)
        {
            if (data is ProjectContentSaveAsExecutionData executed)
            {
                var pathName = "";

                // Prefers the project's PathName and falls back to its Name. With no project both
                // are null, so the path reads " -> " followed by the save path.
                if (!string.IsNullOrWhiteSpace(executed.Project?.PathName))
                    pathName = executed.Project?.PathName;
                else
                    pathName = executed.Project?.Name;

                var savePath = executed.SavePath;

                // Version joins the app name and version with an underscore; a null Runtime leaves
                // just "_".
                return new { Path = pathName + " -> " + savePath, Version =  Runtime?.GetAppName() + "_" + Runtime?.GetAppVersion() };
            }

            return null;
        }

        protected override FeedbackType GetFeedbackType()
        {
            return FeedbackType.ContentSaveAs;
        }

        protected override void SetHeaders(ExecutionData data, IFileSystemContext context, Action<string, string> setter)
        {
            if (data is ProjectContentSaveAsExecutionData executed)
            {
                var serializer = JsonSerializer.GetSerializer();
                // All content names are serialized by the project's JsonSerializer into a single
                // header value.
                var names = executed.Contents.Select(c => c.Name).ToArray();
                setter?.Invoke("name", serializer.Serialize(names));
            }
        }
    }
}
