using System.Collections.Generic;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.UI.Facades;

namespace Braletor.Goujianwu.UI.Models
{
    /// <summary>
    /// The family list of one root category: the category picked below it, the page, the sort order and
    /// the families loaded.
    /// </summary>
    public class FamilyListModel
    {
        public FamilyListModel(CategoryFacade category)
        {
            RootCategory = category;
        }

        /// <summary>
        /// The sub categories of the root category.
        /// </summary>
        public List<CategoryFacade> CategoryTree => RootCategory.Children;

        public List<ContentEntityFacade> Families { get; set; }

        public int ItemsCount { get; set; }

        public bool ParametricOnly { get; set; }

        public PagerModel Page { get; set; } = new PagerModel();

        public CategoryFacade RootCategory { get; }

        public CategoryFacade SelectedCategory { get; set; }

        public SortType Sort { get; set; }
    }
}
