/*
 * Criteria for listing favorites: keyword, offset, a count of 30 by default, directories included
 * by default, and a parent.
 */
#region using

using Braletor.Goujianwu.Tools.Basic;

#endregion

namespace Braletor.Goujianwu.Core.Entities.Favorite
{
    public class ListFavoriteContentCriteriaEntity
    {
        #region Field

        private string _keyword = string.Empty;

        #endregion

        #region Property

        public string Keyword
        {
            get => _keyword;
            // Null becomes empty, so Keyword is never null.
            set => _keyword = value ?? string.Empty;
        }

        public int Offset { get; set; }

        public int Count { get; set; } = 30;

        public bool DirectoryIncluded { get; set; } = true;

        public EntityId Parent { get; set; }

        #endregion
    }
}
