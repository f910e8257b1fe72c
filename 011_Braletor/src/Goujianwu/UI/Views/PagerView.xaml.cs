/*
 * Hosts a pager whose dependency properties pass their values to the view model held in
 * DataContext. CurrentPage and PageCapacity go to a PagerViewModel's properties of the same name,
 * and TotalItems goes to any IViewModel under the name "ItemsCount". A callback runs only when the
 * effective value changes. A default that is never changed, such as capacity 30, is therefore
 * never pushed. A value changed while DataContext is unset or of another type is dropped.
 */
using Braletor.Goujianwu.UI.ViewModels;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Events;
using Braletor.Goujianwu.UI.Interfaces;
using System.Windows.Threading;
using Braletor.Goujianwu.UI.Controls.PagerControl;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    ///     PagerView.xaml 的交互逻辑
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public partial class PagerView : IView
    {
        /// <summary>
        /// This binds two ways by default, so a plain binding in markup also carries the page
        /// number back to its source.
        /// </summary>
        public static readonly DependencyProperty CurrentPageProperty =
            DependencyProperty.Register("CurrentPage", typeof (int), typeof (PagerView),
                new FrameworkPropertyMetadata(0,
                    (o, e) =>
                    {
                        var viewModel = (o as PagerView)?.DataContext as PagerViewModel;
                        if (viewModel == null) return;
                        viewModel.CurrentPage = (int) e.NewValue;
                    }) {BindsTwoWayByDefault = true});

        /// <summary>
        /// The default of 30 items per page is not pushed to the view model; only a later change
        /// reaches it.
        /// </summary>
        public static readonly DependencyProperty PageCapacityProperty =
            DependencyProperty.Register("PageCapacity", typeof(int), typeof(PagerView),
                new PropertyMetadata(30, (o, e) =>
                {
                    var viewModel = (o as PagerView)?.DataContext as PagerViewModel;
                    if (viewModel == null) return;
                    viewModel.PageCapacity = (int)e.NewValue;
                }));
        /// <summary>
        /// The value goes out by property name through SetProperty, not through a typed view model
        /// property.
        /// </summary>
        public static readonly DependencyProperty TotalItemsProperty =
            DependencyProperty.Register("TotalItems", typeof(int), typeof(PagerView),
                new PropertyMetadata(0, (o, e) =>
                {
                    var pagerView = o as PagerView;
                    if (pagerView == null) return;
                    var viewModel = pagerView.DataContext as IViewModel;
                    viewModel?.SetProperty("ItemsCount", e.NewValue);
                }));
        public PagerView()
        {
            InitializeComponent();
        }

        public int CurrentPage
        {
            get { return (int)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }
        public int PageCapacity
        {
            get { return (int)GetValue(PageCapacityProperty); }
            set { SetValue(PageCapacityProperty, value); }
        }

        public int TotalItems
        {
            get { return (int)GetValue(TotalItemsProperty); }
            set { SetValue(TotalItemsProperty, value); }
        }
    }
}
