/*
 * Reports a search over project contents as Search feedback, set apart from the other searches
 * only by its base class's project module name.
 */
using System;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers.Project
{
    internal class ProjectContentSearchAnalyzeHandler : ProjectContentAnalyzeHandler
    {
        protected override FeedbackType GetFeedbackType()
        {
            return FeedbackType.Search;
        }

        protected override void SetHeaders(ExecutionData data, IFileSystemContext context, Action<string, string> setter)
        {
            // SearchExecutionData supplies the keyword and totalCount headers; other data sends
            // none.
            if (data is SearchExecutionData search)
            {
                setter?.Invoke("keyword", search.Keyword);
                setter?.Invoke("totalCount", search.ResultCount.ToString());
            }
        }
    }
}
