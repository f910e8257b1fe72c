/*
 * Keeps a template resource list current by calling Refresh(true) on an IRefreshable data context
 * in two cases: when the control turns Visible, and when RefreshTrigger takes a new value. Each
 * callback looks up DataContext afresh, so swapping the data context needs no re-registration. A
 * non-refreshable or null data context makes either callback a no-op.
 */
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Views.Enterprise
{
    public partial class SharedEnterpriseTempletResourceView : UserControl, IView
    {
        /// <summary>
        /// The default is 0. Any different integer fires the callback, but assigning the current
        /// value again does not, so callers must change the number to force a refresh.
        /// </summary>
        public static readonly DependencyProperty RefreshTriggerProperty = DependencyProperty.Register(
            "RefreshTrigger", typeof(int), typeof(SharedEnterpriseTempletResourceView), new PropertyMetadata(0, OnRefreshTriggerChanged));

        public int RefreshTrigger
        {
            get { return (int) GetValue(RefreshTriggerProperty); }
            set { SetValue(RefreshTriggerProperty, value); }
        }

        static SharedEnterpriseTempletResourceView()
        {
            // With Visible as the metadata default, construction alone never triggers a refresh.
            VisibilityProperty.OverrideMetadata(typeof(SharedEnterpriseTempletResourceView), new FrameworkPropertyMetadata(Visibility.Visible, OnVisibilityChanged));
        }


        public SharedEnterpriseTempletResourceView()
        {
            InitializeComponent();
        }

        private static void OnRefreshTriggerChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var view = o as SharedEnterpriseTempletResourceView;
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
            var view = o as SharedEnterpriseTempletResourceView;
            // Only a transition to Visible counts. Hiding or collapsing the view does nothing.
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
