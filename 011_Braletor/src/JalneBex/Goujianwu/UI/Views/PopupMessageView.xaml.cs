/*
 * Hosts a bindable collection of popup messages for the markup to display.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;
using Braletor.JalneBex.Goujianwu.UI.Facades;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using IView = Braletor.JalneBex.Goujianwu.UI.Interfaces.IView;

namespace Braletor.JalneBex.Goujianwu.UI.Views
{
	/// <summary>
	/// PopupMessageView.xaml 的交互逻辑
	/// </summary>
	public partial class PopupMessageView : IView, IComponentConnector
	{
		/// <summary>
		/// With no change callback and no default value, Messages stays null until it is set, and
		/// replacing the collection only updates bound targets.
		/// </summary>
		public static readonly DependencyProperty MessagesProperty =
			DependencyProperty.Register("Messages",
				typeof(ObservableCollection<PopupMessageFacade>), typeof(PopupMessageView),
				new FrameworkPropertyMetadata((PropertyChangedCallback) null));

		public PopupMessageView()
		{
			InitializeComponent();
		}

		public ObservableCollection<PopupMessageFacade> Messages
		{
			get { return (ObservableCollection<PopupMessageFacade>) GetValue(MessagesProperty); }
			set { SetValue(MessagesProperty, value); }
		}
	}
}
