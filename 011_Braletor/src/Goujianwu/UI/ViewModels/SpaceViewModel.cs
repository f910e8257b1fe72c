/*
 * Holds a space entity given at construction together with a replaceable category tree root.
 * Assigning a new root raises a property change notice so bound views can update.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Properties;

namespace Braletor.Goujianwu.UI.ViewModels
{
    internal class SpaceViewModel : BaseViewModel
    {
        private CategoryFacade _categoryTree;

        internal SpaceViewModel(SpaceEntity space)
        {
            Space = space;
        }

        public CategoryFacade CategoryTree
        {
            get { return _categoryTree; }
            set
            {
                _categoryTree = value;
                OnPropertyChanged();
            }
        }

        public override string Name { get; }

        public SpaceEntity Space { get; }
    }
}
