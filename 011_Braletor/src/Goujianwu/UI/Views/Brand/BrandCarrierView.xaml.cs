/*
 * Code-behind for a user control that asks its view model to refresh each time the control becomes
 * visible.
 */
using Braletor.Goujianwu.UI.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views.Brand
{
    /// <summary>
    /// 品牌金刚区
    /// </summary>
    public partial class BrandCarrierView : UserControl, IView
    {
        static BrandCarrierView()
        {
            VisibilityProperty.OverrideMetadata(typeof(BrandCarrierView), new FrameworkPropertyMetadata(Visibility.Visible, (o, e) =>
            {
                // Fires only on a change to Visible, and only when the DataContext implements
                // IRefreshable; changing to Hidden or Collapsed does nothing.
                if (o is IView view && (Visibility)e.NewValue == Visibility.Visible && view.DataContext is IRefreshable model)
                    model.Refresh(true);
            }));
        }

        /// <summary>
        /// 品牌服务中心扩展坞
        /// </summary>
        public BrandCarrierView()
        {
            InitializeComponent();
        }
    }
}
