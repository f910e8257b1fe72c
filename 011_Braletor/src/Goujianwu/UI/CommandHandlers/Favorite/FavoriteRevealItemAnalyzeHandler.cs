/*
 * Reports revealing a favorite item as RevealFavoriteItem feedback, with the item's path as its
 * only header.
 */
using System;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers.Favorite
{
    internal class FavoriteRevealItemAnalyzeHandler : FavoriteAnalyzeHandler
    {
        protected override FeedbackType GetFeedbackType()
        {
            return FeedbackType.RevealFavoriteItem;
        }

        protected override void SetHeaders(ExecutionData data, IFileSystemContext context, Action<string, string> setter)
        {
            // Any data other than FavoriteRevealExecutionData produces a record with no headers.
            if (data is FavoriteRevealExecutionData favoriteReveal) 
                setter?.Invoke("localPath", favoriteReveal.ItemPath);
        }
    }
}
