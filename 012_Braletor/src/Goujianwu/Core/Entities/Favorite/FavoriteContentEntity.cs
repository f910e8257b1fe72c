/*
 * Abstract base for a favorite file or directory identified by its physical path, searchable and
 * tagged with the source "favorite".
 */
#region using

using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;

#endregion

namespace Braletor.Goujianwu.Core.Entities.Favorite
{
    public abstract class FavoriteContentEntity : BaseEntity, ISearchableContent
    {
        #region Constructor

        /// <summary>
        /// The path itself becomes the entity id, so two favorites with the same path get ids built
        /// from the same string.
        /// </summary>
        protected FavoriteContentEntity(string path, bool isReadonly = false) : base(new EntityId(path))
        {
            PhysicalPath = path;
            IsReadonly = isReadonly;
        }

        /// <summary>
        /// Rebuilds from path and read-only flag only; Source and Sort return to their defaults.
        /// </summary>
        protected FavoriteContentEntity(FavoriteContentEntity content) : this(content.PhysicalPath, content.IsReadonly)
        {
            
        }

        #endregion

        #region Properties

        public bool IsReadonly { get; protected set; }

        public string PhysicalPath { get; }

        public string Source { get; set; } = "favorite";

        public double? Sort { get; set; }

        #endregion
    }
}
