/*
 * Code-behind for a user control that refreshes its data context when it becomes visible.
 */
using Braletor.Goujianwu.UI.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views.Brand
{
    /// <summary>
    /// 品牌服务中心
    /// </summary>
    public partial class BrandsView : UserControl, IView
    {
        static BrandsView()
        {
            VisibilityProperty.OverrideMetadata(typeof(BrandsView), new FrameworkPropertyMetadata(Visibility.Visible, (o, e) =>
            {
                // The DataContext is read when the change happens, so a view model set while the
                // control is hidden is still refreshed once the control is shown.
                if (o is IView view && (Visibility)e.NewValue == Visibility.Visible && view.DataContext is IRefreshable model)
                    model.Refresh(true);
            }));
        }

        /// <summary>
        /// 品牌服务中心
        /// </summary>
        public BrandsView()
        {
            InitializeComponent();
        }
    }
}
