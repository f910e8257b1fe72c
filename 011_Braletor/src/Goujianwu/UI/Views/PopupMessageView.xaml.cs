using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    ///     PopupMessageView.xaml 的交互逻辑
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public partial class PopupMessageView : IView
    {
        /// <summary>
        /// No change callback; the collection is consumed purely through bindings in the view.
        /// </summary>
        public static readonly DependencyProperty MessagesProperty =
            DependencyProperty.Register("Messages", typeof (ObservableCollection<PopupMessageFacade>),
                typeof (PopupMessageView), new FrameworkPropertyMetadata((PropertyChangedCallback) null));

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
