/*
 * Service contract that returns the category list and the item count for one category.
 */
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category;
using System.Collections.Generic;

namespace Braletor.JalneBex.Goujianwu.Core.Interfaces
{
    public interface ICategoryService : IService
    {
        List<CategoryEntity> QueryCategories();

        CategoryCountEntity QueryCategoryCount(CategoryEntity category);
    }
}
