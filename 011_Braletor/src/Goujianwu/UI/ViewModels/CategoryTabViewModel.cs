/*
 * Lets a tab view select a category: SelectCommand takes the clicked CategoryFacade as its
 * parameter and marks it selected.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Models;
using Braletor.Goujianwu.UI.Views;

namespace Braletor.Goujianwu.UI.ViewModels
{
    [TargetView(typeof(CategoryTabView))]
    public class CategoryTabViewModel : BaseViewModel
    {
        public override string Name { get; } = "CategoryTab";

        public ICommand SelectCommand { get; private set; }

        public override void OnInitialized()
        {
            // SelectCommand stays null until OnInitialized runs.
            SelectCommand = new DelegateCommand(parameter =>
            {
                var category = (CategoryFacade) parameter;
                // A category that is already selected is left alone, so a repeated click changes
                // nothing; the parameter must be a CategoryFacade or the cast throws.
                if (!category.IsSelected)
                {
                    category.IsSelected = true;
                }
            });
        }
    }

}
