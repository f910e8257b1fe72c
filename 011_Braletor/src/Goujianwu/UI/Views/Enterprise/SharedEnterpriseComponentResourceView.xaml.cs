/*
 * Refreshes the view's data context, when it implements IRefreshable, by two routes: the inherited
 * Visibility property changing to Visible, and the RefreshTrigger integer changing value. Both
 * static callbacks cast the dependency object back to this control, read DataContext at that
 * moment and call Refresh(true). Because DataContext is read at that moment, a data context
 * assigned later is used without any rewiring.
 */
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Views.Enterprise
{
    public partial class SharedEnterpriseComponentResourceView : UserControl, IView
    {
        /// <summary>
        /// WPF runs OnRefreshTriggerChanged only when the stored value really differs. Setting the
        /// same number twice refreshes once, while stepping it from 0 to 1 to 2 refreshes on each
        /// step.
        /// </summary>
        public static readonly DependencyProperty RefreshTriggerProperty = DependencyProperty.Register(
            "RefreshTrigger", typeof(int), typeof(SharedEnterpriseComponentResourceView), new PropertyMetadata(0, OnRefreshTriggerChanged));

        public int RefreshTrigger
        {
            get { return (int) GetValue(RefreshTriggerProperty); }
            set { SetValue(RefreshTriggerProperty, value); }
        }

        static SharedEnterpriseComponentResourceView()
        {
            VisibilityProperty.OverrideMetadata(typeof(SharedEnterpriseComponentResourceView), new FrameworkPropertyMetadata(Visibility.Visible, OnVisibilityChanged));
        }


        public SharedEnterpriseComponentResourceView()
        {
            InitializeComponent();
        }

        private static void OnRefreshTriggerChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var view = o as SharedEnterpriseComponentResourceView;
            if (view != null)
            {
                var refreshable = view.DataContext as IRefreshable;
                if (refreshable != null)
                {
                    refreshable.Refresh(true);
                }
            }
        }

        private static void OnVisibilityChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var view = o as SharedEnterpriseComponentResourceView;
            // Hidden and Collapsed fall through with no refresh.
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
