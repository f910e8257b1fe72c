using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.Extensions
{
    public static class CategoryExtensions
    {
        /// <summary>
        /// The topmost parent of the category; a category without parent is its own root.
        /// </summary>
        public static Category GetRootCategory(this Category category)
        {
            while (category.Parent != null)
            {
                category = category.Parent;
            }
            return category;
        }

        public static bool IsAnnotation(this Category category)
        {
            return category.CategoryType == CategoryType.Annotation;
        }

        /// <summary>
        /// True when a parent of the category, at any depth, has that id; a category is no
        /// subcategory of itself.
        /// </summary>
        public static bool IsSubCategoryOf(this Category category, int parentCategoryId)
        {
            for (var parent = category.Parent; parent != null; parent = parent.Parent)
            {
                if (parent.Id.IntegerValue == parentCategoryId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
