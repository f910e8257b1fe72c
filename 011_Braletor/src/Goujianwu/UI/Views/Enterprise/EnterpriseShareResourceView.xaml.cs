/*
 * Asks the view's data context to refresh itself whenever this user control becomes visible, by
 * attaching a callback to the inherited Visibility dependency property. A data context that does
 * not implement IRefreshable, or is null, is skipped.
 */
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Views.Enterprise
{
    public partial class EnterpriseShareResourceView : UserControl, IView
    {
        static EnterpriseShareResourceView()
        {
            // Visible stays the default here, so the initial value fires no callback. Only a later
            // change, such as Collapsed back to Visible, runs OnVisibilityChanged.
            VisibilityProperty.OverrideMetadata(typeof(EnterpriseShareResourceView), new FrameworkPropertyMetadata(Visibility.Visible, OnVisibilityChanged));
        }


        public EnterpriseShareResourceView()
        {
            InitializeComponent();
        }

        private static void OnVisibilityChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var view = o as EnterpriseShareResourceView;
            if (view != null && (Visibility) e.NewValue == Visibility.Visible)
            {
                var refreshable = view.DataContext as IRefreshable;
                if (refreshable != null)
                {
                    refreshable.Refresh(true);
                }
            }
        }
    }
}
