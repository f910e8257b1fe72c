/*
 * A user control for enterprise templates that asks its data context to refresh each time the
 * control changes to visible.
 */
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Views.Enterprise
{
    /// <summary>
    /// EnterpriseTempletView.xaml 的交互逻辑
    /// </summary>
    public partial class EnterpriseTempletView : UserControl, IView
    {
        static EnterpriseTempletView()
        {
            // Whenever Visibility changes to Visible, Refresh(true) is called on a DataContext
            // that implements IRefreshable; the callback only runs on a change, so a view that
            // starts out visible is not refreshed by it.
            VisibilityProperty.OverrideMetadata(typeof(EnterpriseTempletView), new FrameworkPropertyMetadata(Visibility.Visible, (o, e) =>
            {
                if (o is EnterpriseTempletView enterpriseTempletView && Equals(Visibility.Visible, e.NewValue))
                {
                    var isRefreshable = enterpriseTempletView.DataContext as IRefreshable;
                    isRefreshable?.Refresh(true);
                }
            }));
        }

        public EnterpriseTempletView()
        {
            InitializeComponent();
        }
    }
}
