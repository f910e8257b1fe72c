/*
 * Shows a category view whose view model is refreshed each time the view changes to Visible, and
 * which can be told the selected root category.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using IView = Braletor.JalneBex.Goujianwu.UI.Interfaces.IView;

namespace Braletor.JalneBex.Goujianwu.UI.Views
{
	/// <summary>
	/// PrivateView.xaml 的交互逻辑
	/// </summary>
	public partial class PrivateView : IView, IComponentConnector
	{
		static PrivateView()
		{
			// Refresh is resolved at runtime through dynamic, so DataContext must offer a
			// parameterless Refresh when the view turns visible.
			VisibilityProperty.OverrideMetadata(typeof(PrivateView),
				new FrameworkPropertyMetadata(Visibility.Visible, (o, e) =>
				{
					// Fetch again when switching tab
					if ((Visibility) e.NewValue == Visibility.Visible)
						((dynamic) o).DataContext.Refresh();
				}));
		}

		public PrivateView()
		{
			InitializeComponent();
		}

		/// <summary>
		///   Set selected category id
		/// </summary>
		/// <param name="categoryId">category Id</param>
		public void SetSelectedRootCategoryId(int? categoryId)
		{
			// If DataContext is not an IViewModel, nothing happens; a null id is passed on as is.
			var vm = DataContext as IViewModel;
			vm?.SetProperty("SelectedRootCategoryId", categoryId);
		}
	}
}
