/*
 * A favorite directory whose path passes through EnsureDirectorySeparator before it becomes the id
 * and PhysicalPath.
 */
#region using

using Braletor.Goujianwu.Tools.Extensions;

#endregion

namespace Braletor.Goujianwu.Core.Entities.Favorite
{
    public class FavoriteDirectoryEntity : FavoriteContentEntity
    {
        #region Constructor

        public FavoriteDirectoryEntity(string path, bool isReadonly = false) : base(path.EnsureDirectorySeparator(), isReadonly)
        {
        }

        public FavoriteDirectoryEntity(FavoriteDirectoryEntity directory) : base(directory)
        {
        }

        public FavoriteDirectoryEntity(FavoriteDirectoryEntity directory, bool isReadonly): base(directory)
        {
            // Runs after the base copy, replacing the copied read-only flag with the given one.
            IsReadonly = isReadonly;
        }

        #endregion
    }
}
