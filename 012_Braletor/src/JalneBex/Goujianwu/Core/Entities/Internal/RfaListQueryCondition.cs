/*
 * Search input for a family list: keyword, page number, page count and a category.
 */
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Internal {
    public class RfaListQueryCondition {
        public string Keyword { get; set; }
        public int Page { get; set; }
        public int PageCount { get; set; }
        public CategoryEntity Category { get; set; }
    }
}
