namespace Braletor.Goujianwu.UI.Models
{
    /// <summary>
    /// The page shown and the number of pages; pages are numbered from 1.
    /// </summary>
    public class PagerModel
    {
        public int CurrentPage { get; set; } = 1;

        public int PageCount { get; set; } = 1;
    }
}
