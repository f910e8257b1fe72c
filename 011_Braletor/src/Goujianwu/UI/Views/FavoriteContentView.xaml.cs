/*
 * A user control that refreshes its data context each time it becomes visible and forwards list
 * selection changes to its module view model.
 */
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels.Local;

namespace Braletor.Goujianwu.UI.Views
{
    public partial class FavoriteContentView : UserControl
    {
        static FavoriteContentView()
        {
            // The callback fires only when Visibility changes, and Visible is the default, so a
            // view shown from the start is not refreshed here; only a later switch back to Visible
            // calls Refresh, and only if the DataContext is IRefreshable.
            VisibilityProperty.OverrideMetadata(typeof(FavoriteContentView), new FrameworkPropertyMetadata(
                Visibility.Visible, (o, e) =>
                {
                    if (o is FavoriteContentView view &&
                        (Visibility) e.NewValue == Visibility.Visible)
                    {
                        if (view.DataContext is IRefreshable refreshable)
                        {
                            refreshable.Refresh();
                        }
                    }
                }));
        }

        public FavoriteContentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the list's selection to the module, whose selection picks the operations.
        /// </summary>
        private void FileSystemItems_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as LocalContentModuleViewModel)?.ChangeSelection(e.RemovedItems, e.AddedItems);
        }
    }
}
