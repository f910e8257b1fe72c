/*
 * Paging request state that defaults to the first page with 60 items per page.
 */
namespace Braletor.Goujianwu.UI.Entities
{
    public class PageItem
    {
        public PageItem()
        {
            this.Page = 1;
            this.PageCapacity = 60;
        }

        public int Page { get; set; }

        public int PageCapacity { get; set; }
    }
}
