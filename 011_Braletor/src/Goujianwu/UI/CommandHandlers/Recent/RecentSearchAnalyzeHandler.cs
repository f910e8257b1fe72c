/*
 * Reports a search in the recently-used view as Search feedback, with the module name taken from
 * RecentContentAnalyzeHandler.
 */
using System;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers.Recent
{
    internal class RecentSearchAnalyzeHandler : RecentContentAnalyzeHandler
    {
        protected override FeedbackType GetFeedbackType()
        {
            return FeedbackType.Search;
        }

        protected override void SetHeaders(ExecutionData data, IFileSystemContext context, Action<string, string> setter)
        {
            // These are the same headers as the favorites and project searches: keyword, and
            // result count as the totalCount string.
            if (data is SearchExecutionData search) 
            {
                setter?.Invoke("keyword", search.Keyword);
                setter?.Invoke("totalCount", search.ResultCount.ToString());
            }
        }
    }
}
