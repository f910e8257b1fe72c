/*
 * Refreshes a refreshable DataContext whenever the view changes back to Visible. Other data
 * contexts are ignored. Unlike its sibling views, it has no keyword property.
 */
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Interfaces;

using System.Windows;
using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// RecentContentView.xaml 的交互逻辑
    /// </summary>
    public partial class RecentContentView : UserControl
    {

        public RecentContentView()
        {
            this.InitializeComponent();
        }

        static RecentContentView()
        {
            VisibilityProperty.OverrideMetadata(typeof(RecentContentView), new System.Windows.FrameworkPropertyMetadata(System.Windows.Visibility.Visible, (o, e) =>
            {
                // Visible is already the default, so the first display triggers no change and no
                // refresh.
                if (o is RecentContentView x && (Visibility)e.NewValue == Visibility.Visible)
                {
                    if (x.DataContext is IRefreshable refreshable)
                    {
                        refreshable.Refresh();
                    }
                }
            }));
        }
    }
}
