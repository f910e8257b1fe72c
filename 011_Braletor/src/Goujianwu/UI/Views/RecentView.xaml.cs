/*
 * Refreshes a refreshable DataContext each time the view is loaded, not when its visibility
 * changes.
 */
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels;

using System.Windows;
using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views
{
    public partial class RecentView : UserControl
    {
        public RecentView()
        {
            // Loaded can fire again when the view re-enters the visual tree, repeating the
            // refresh.
            this.Loaded += RecentView_Loaded;
            InitializeComponent();
        }

        private void RecentView_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is IRefreshable refreshable)
            {
                refreshable.Refresh();
            }
        }
    }
}
