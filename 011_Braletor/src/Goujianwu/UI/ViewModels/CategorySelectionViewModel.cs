/*
 * View model tied by its TargetView attribute to CategorySelectionDialog, carrying only a popup
 * message service fetched lazily from the container.
 */
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Views;
using System.Windows;

namespace Braletor.Goujianwu.UI.ViewModels
{
    [TargetView(typeof(CategorySelectionDialog))]
    internal class CategorySelectionViewModel : BaseViewModel
    {
        private IPopupMessageService _popupMessageService;

        public IPopupMessageService PopupMessageService
        {
            get
            {
                // Resolved on first read and then cached; a null result is not cached, so the
                // lookup repeats on the next read.
                return _popupMessageService ?? (_popupMessageService = Container.GetService<IPopupMessageService>());
            }
        }

        public override string Name { get; } = "CategorySelectionViewModel";

        public CategorySelectionViewModel()
        {
        }
    }
}
