/*
 * Exposes the pager's current page, page size and item total as bindable properties and pushes
 * each change into the view model held in DataContext. The first two go to a PagerViewModel, and
 * the total goes to any IViewModel under the name ItemsCount. If DataContext is not of that type,
 * the change is dropped.
 */
using System.Windows;
using System.Windows.Markup;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.UI.ViewModels;
using IView = Braletor.JalneBex.Goujianwu.UI.Interfaces.IView;

namespace Braletor.JalneBex.Goujianwu.UI.Views
{
	/// <summary>
	/// PagerView.xaml 的交互逻辑
	/// </summary>
	public partial class PagerView : IView, IComponentConnector
	{
		/// <summary>
		/// Two-way by default, so a binding on CurrentPage also receives page changes made through
		/// this property. Like the other callbacks here, this one fires only when the value
		/// actually changes.
		/// </summary>
		public static readonly DependencyProperty CurrentPageProperty =
			DependencyProperty.Register("CurrentPage", typeof(int),
				typeof(PagerView), new FrameworkPropertyMetadata(0, (o, e) =>
				{
					var model = (o as PagerView)?.DataContext as PagerViewModel;
					if (model == null)
						return;
					model.CurrentPage = (int) e.NewValue;
				})
				{
					BindsTwoWayByDefault = true
				});

		/// <summary>
		/// Defaults to 30, and setting 30 raises no change, so the view model keeps its own page
		/// size until a different value arrives.
		/// </summary>
		public static readonly DependencyProperty PageCapacityProperty =
			DependencyProperty.Register("PageCapacity", typeof(int),
				typeof(PagerView), new PropertyMetadata(30, (o, e) =>
				{
					var model = (o as PagerView)?.DataContext as PagerViewModel;
					if (model == null)
						return;
					model.PageCapacity = (int) e.NewValue;
				}));

		public static readonly DependencyProperty TotalItemsProperty =
			DependencyProperty.Register("TotalItems", typeof(int),
				typeof(PagerView), new PropertyMetadata(0, (o, e) =>
				{
					var _ = o as PagerView;
					if (_ == null)
						return;
					var model = _.DataContext as IViewModel;
					if (model == null)
						return;
					model.SetProperty("ItemsCount", e.NewValue);
				}));

		public PagerView()
		{
			InitializeComponent();
		}

		public int CurrentPage
		{
			get { return (int) GetValue(CurrentPageProperty); }
			set { SetValue(CurrentPageProperty, value); }
		}

		public int PageCapacity
		{
			get { return (int) GetValue(PageCapacityProperty); }
			set { SetValue(PageCapacityProperty, value); }
		}

		public int TotalItems
		{
			get { return (int) GetValue(TotalItemsProperty); }
			set { SetValue(TotalItemsProperty, value); }
		}
	}
}
