/*
 * A favorite file with a version number.
 */
namespace Braletor.Goujianwu.Core.Entities.Favorite
{
    public class FavoriteFileEntity : FavoriteContentEntity
    {
        #region Constructor

        public FavoriteFileEntity(string path, int version, bool isReadonly = false) : base(path, isReadonly)
        {
            Version = version;
        }

        public FavoriteFileEntity(FavoriteFileEntity file) : base(file)
        {
            Version = file.Version;
        }

        /// <summary>
        /// A call with only a file resolves to the one-argument constructor and keeps its read-only
        /// flag; passing false explicitly clears it.
        /// </summary>
        public FavoriteFileEntity(FavoriteFileEntity file, bool isReadonly = false) : base(file)
        {
            Version = file.Version;
            IsReadonly = isReadonly;
        }

        #endregion

        #region Properties

        public int Version { get; }

        #endregion
    }
}
