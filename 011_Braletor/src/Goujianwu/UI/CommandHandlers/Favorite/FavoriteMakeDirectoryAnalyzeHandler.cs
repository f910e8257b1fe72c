/*
 * Reports creating a favorites directory as MakeFavoriteDirectory feedback, with the new
 * directory's path and alias as headers.
 */
using System;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers.Favorite
{
    internal class FavoriteMakeDirectoryAnalyzeHandler : FavoriteAnalyzeHandler
    {
        protected override FeedbackType GetFeedbackType()
        {
            return FeedbackType.MakeFavoriteDirectory;
        }

        protected override void SetHeaders(ExecutionData data, IFileSystemContext context, Action<string, string> setter)
        {
            if (data is FavoriteMakeDirectoryExecutionData favoriteMakeDirectory)
            {
                // Here the id header carries the DirectoryPath string instead of an entity Id, and
                // name carries the alias.
                setter?.Invoke("id", favoriteMakeDirectory.DirectoryPath);
                setter?.Invoke("name", favoriteMakeDirectory.Alias);
            }
        }
    }
}
