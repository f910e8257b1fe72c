/*
 * Reports locating a favorite as LocateFavorite feedback, recording both the located item and its
 * target directory.
 */
using System;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers.Favorite
{
    internal class FavoriteLocateDirectoryAnalyzeHandler : FavoriteAnalyzeHandler
    {
        protected override FeedbackType GetFeedbackType()
        {
            return FeedbackType.LocateFavorite;
        }

        protected override void SetHeaders(ExecutionData data, IFileSystemContext context, Action<string, string> setter)
        {
            // Headers are written only for FavoriteLocateItemExecutionData. The item fills id and
            // name, and the target directory fills parentId and parentName.
            if (data is FavoriteLocateItemExecutionData favoriteLocate)
            {
                setter?.Invoke("id", favoriteLocate.Item.Id.ToString());
                setter?.Invoke("name", favoriteLocate.Item.Name);
                setter?.Invoke("parentId", favoriteLocate.TargetDirectory.Id.ToString());
                setter?.Invoke("parentName", favoriteLocate.TargetDirectory.Name);
            }
        }
    }
}
