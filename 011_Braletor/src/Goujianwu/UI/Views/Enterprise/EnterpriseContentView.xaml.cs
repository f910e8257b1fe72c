/*
 * Asks the control's data context to refresh each time the control turns Visible, through a
 * Visibility metadata override registered once for this type in the static constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views.Enterprise
{
	/// <summary>
	/// EnterpriseContentView.xaml 的交互逻辑
	/// </summary>
	public partial class EnterpriseContentView : UserControl,
		IView
	{
		static EnterpriseContentView()
		{
			Control.VisibilityProperty.OverrideMetadata(typeof(EnterpriseContentView),
				new FrameworkPropertyMetadata(Visibility.Visible, (o, e) =>
				{
					EnterpriseContentView self;
					if ((self = o as EnterpriseContentView) != null)
					{
						// Only a change to Visible triggers a refresh; changing to Hidden or
						// Collapsed does nothing.
						if ((Visibility)e.NewValue == Visibility.Visible)
						{
							UI.Interfaces.IRefreshable dataContext;
							// A data context that is not IRefreshable is skipped.
							if ((dataContext = self.DataContext as UI.Interfaces.IRefreshable) != null)
							{
								//持续设置该值到true，以确保切换页面后，回到本页仍可刷新
								dataContext.Refresh(true);
							}
						}
					}
				})
			);
		}

		public EnterpriseContentView()
		{
			InitializeComponent();
		}
	}
}
