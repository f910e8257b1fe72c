/*
 * Code-behind for a detail view that reloads its view model whenever it becomes visible again.
 */
using Braletor.Goujianwu.UI.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views.Brand
{
    /// <summary>
    /// 品牌服务中心-详情视图
    /// </summary>
    public partial class BrandContentView : UserControl, IView
    {
        static BrandContentView()
        {
            // This override is set once, in the static constructor, so every instance gets the
            // callback; it refreshes an IRefreshable DataContext on a change to Visible.
            VisibilityProperty.OverrideMetadata(typeof(BrandContentView), new FrameworkPropertyMetadata(Visibility.Visible, (o, e) =>
            {
                if (o is IView view && (Visibility)e.NewValue == Visibility.Visible && view.DataContext is IRefreshable model)
                    model.Refresh(true);
            }));
        }

        /// <summary>
        /// 品牌服务中心-详情视图
        /// </summary>
        public BrandContentView()
        {
            InitializeComponent();
        }
    }
}
