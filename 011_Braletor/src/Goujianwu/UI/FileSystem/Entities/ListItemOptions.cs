using System;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.FileSystem.Entities
{
    /// <summary>
    /// What a listing asks for: a keyword, a file type, a category, a date range and a page. The
    /// defaults ask for everything, first page.
    /// </summary>
    public class ListItemOptions
    {
        public EntityId CategoryId { get; set; }

        public DateTime EndTime { get; set; } = DateTime.MaxValue;

        /// <summary>
        /// A FileType code; null and 0 (FileType.All) mean no file-type filter.
        /// </summary>
        public int? FileType { get; set; }

        public PageItem Page { get; set; } = new PageItem();

        /// <summary>
        /// The search keyword; null or blank means no search.
        /// </summary>
        public string Pattern { get; set; }

        public DateTime StartTime { get; set; } = DateTime.MinValue;
    }
}
