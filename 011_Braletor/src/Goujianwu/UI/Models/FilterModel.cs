/*
 * Groups paging values, a search keyword, an optional category id and a Revit version number into
 * one internal settings object.
 */
namespace Braletor.Goujianwu.UI.Models
{
    public class FilterModel
    {
        internal int PageCapacity { get; set; }
        internal int PageNumber { get; set; }
        internal string Keyword { get; set; }
        internal int? CategoryId { get; set; }
        internal int RevitVersion { get; set; }
    }
}
