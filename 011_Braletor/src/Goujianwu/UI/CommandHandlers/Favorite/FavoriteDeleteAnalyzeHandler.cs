/*
 * Reports a favorites deletion as DeleteFavoriteContent feedback, identifying the deleted item by
 * id and name.
 */
using System;
using System.Linq;
using Braletor.Goujianwu.Core.Config;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers.Favorite
{
    internal class FavoriteDeleteAnalyzeHandler : FavoriteAnalyzeHandler
    {
        protected override FeedbackType GetFeedbackType()
        {
            return FeedbackType.DeleteFavoriteContent;
        }

        protected override void SetHeaders(ExecutionData data, IFileSystemContext context, Action<string, string> setter)
        {
            // Any other execution data type adds no headers, so the record goes out with module
            // and type only.
            if (data is FavoriteDeleteDirectoryExecutionData favoriteDelete)
            {
                // Only the first deleted item is reported, so three deleted items give one id and
                // name. An empty list leaves the headers unset.
                var item = favoriteDelete.DeletedItems.FirstOrDefault();

                if (null == item)
                    return;

                setter?.Invoke("id", item.Id.ToString());
                setter?.Invoke("name", item.Name);
            }
        }
    }
}
