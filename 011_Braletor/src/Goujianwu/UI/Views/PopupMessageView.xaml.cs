/*
 * Keeps an observable list of popup message facades in step with the popup message service, which
 * is resolved from the container. Subscription to the service lasts only while the view is loaded.
 * Each change to the list is queued on the view's dispatcher.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.UI.Events;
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
        /// No default is set in the metadata, and each instance makes its own collection in the
        /// constructor, so one list is not shared by all views.
        /// </summary>
        public static readonly DependencyProperty MessagesProperty =
            DependencyProperty.Register("Messages", typeof (ObservableCollection<PopupMessageFacade>),
                typeof (PopupMessageView), new FrameworkPropertyMetadata((PropertyChangedCallback) null));

        /// <summary>
        /// Shows the popup message service's messages while loaded: each new one is added as a facade (which hides
        /// it after its timeout), a removed one is dropped, both on the view's own thread.
        /// </summary>
        public PopupMessageView()
        {
            InitializeComponent();
            Messages = new ObservableCollection<PopupMessageFacade>();
            Loaded += (sender, e) => { Service.NewMessage += Service_NewMessage; Service.MessageRemoved += Service_MessageRemoved; };
            Unloaded += (sender, e) => { Service.NewMessage -= Service_NewMessage; Service.MessageRemoved -= Service_MessageRemoved; };
        }

        /// <summary>
        /// The service is fetched from the container on each access, including when each handler is
        /// added and when it is removed.
        /// </summary>
        private IPopupMessageService Service => SimpleContainer.Container.GetService<IPopupMessageService>();

        public ObservableCollection<PopupMessageFacade> Messages
        {
            get { return (ObservableCollection<PopupMessageFacade>) GetValue(MessagesProperty); }
            set { SetValue(MessagesProperty, value); }
        }

        private void Service_NewMessage(object sender, NewMessageEventArgs e)
        {
            // InvokeAsync queues the add on the view's thread, so the list bound to the UI is
            // changed only there.
            Dispatcher.InvokeAsync(() => Messages.Add(new PopupMessageFacade(e.Message)));
        }

        private void Service_MessageRemoved(object sender, RemoveMessageEventArgs e)
        {
            // If no message has the given id, FirstOrDefault yields null and Remove changes
            // nothing.
            Dispatcher.InvokeAsync(() => Messages.Remove(Messages.FirstOrDefault(message => message.Model.Id == e.Id)));
        }
    }
}
