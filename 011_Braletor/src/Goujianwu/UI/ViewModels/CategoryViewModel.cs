/*
 * Holds a current category and the facades for its children so views can bind to them, raising
 * change notifications through the base class. Assigning Category rebuilds Categories from a
 * PublicCategoryFacade wrapping the new category.
 */
using System.Collections.Generic;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.Core.Entities.Domain;

namespace Braletor.Goujianwu.UI.ViewModels
{
    class CategoryViewModel : BaseViewModel
    {
        private IEnumerable<CategoryFacade> _categories;
        private CategoryEntity _category;

        public IEnumerable<CategoryFacade> Categories
        {
            get
            {
                return _categories;
            }
            set
            {
                _categories = value;
                OnPropertyChanged("Categories");
            }
        }
        public CategoryEntity Category
        {
            get
            {
                return _category;
            }
            set
            {
                _category = value;
                // Going through the Categories setter rather than the field raises its
                // notification too, so bindings see the new children before Category itself is
                // reported as changed.
                Categories = new PublicCategoryFacade(_category).Children;
                OnPropertyChanged("Category");
            }
        }

        public IFileSystem FileSystem { get; set; }
        public override string Name
        {
            get;
        }
    }
}
