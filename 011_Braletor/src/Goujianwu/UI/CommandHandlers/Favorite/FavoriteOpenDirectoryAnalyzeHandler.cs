/*
 * Reports opening a favorites directory as OpenFavoriteDirectory feedback, including how many
 * results the opened directory returned.
 */
using System;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers.Favorite
{
    internal class FavoriteOpenDirectoryAnalyzeHandler : FavoriteAnalyzeHandler
    {
        protected override FeedbackType GetFeedbackType()
        {
            return FeedbackType.OpenFavoriteDirectory;
        }

        protected override void SetHeaders(ExecutionData data, IFileSystemContext context, Action<string, string> setter)
        {
            // Matches the shared OpenDirectoryExecutionData from the file-system commands.
            // totalCount is ResultCount as text, so 12 becomes "12".
            if (data is OpenDirectoryExecutionData openDirectory)
            {
                setter?.Invoke("id", openDirectory.TargetDirectory.Id.ToString());
                setter?.Invoke("name", openDirectory.TargetDirectory.Name);
                setter?.Invoke("totalCount", openDirectory.ResultCount.ToString());
            }
        }
    }
}
