/*
 * Popup facade for a loading operation. Its Message switches between the model's loading, loaded
 * and failed texts as the caller reports progress, and raises a property change so bound views
 * refresh.
 */
using Braletor.JalneBex.Goujianwu.UI.Models;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.UI;
using System.Windows.Media;
using Braletor.JalneBex.Goujianwu.UI.Tools;


namespace Braletor.JalneBex.Goujianwu.UI.Facades
{
    public class LoadingPopupMessageFacade : PopupMessageFacade, IPopupControl
    {
        /// <summary>
        /// Stays null until Loading, Loaded or Failed is first called, so Message is null before
        /// then.
        /// </summary>
        private string _message;

        public LoadingPopupMessageFacade(LoadingPopupMessageModel model)
            : base(model)
        {
            Model = model;
        }

        /// <summary>
        /// Getter-only auto-property that is never assigned here, so it returns null.
        /// </summary>
        public override System.Windows.Media.ImageSource Icon { get; }

        public override string Message
        {
            get { return _message; }
        }

        public LoadingPopupMessageModel Model { get; private set; }

        /// <summary>
        /// 注意在加载时必须使用的一个函数，在这个函数中进行widget消息的更新
        /// </summary>
        public void Loading()
        {
            _message = Model.LoadingMessage;
            OnPropertyChanged("Message");
        }

        public void Loaded()
        {
            _message = Model.LoadedMessage;
            OnPropertyChanged("Message");
        }
        public void Failed()
        {
            _message = Model.FailedMessage;
            OnPropertyChanged("Message");
        }
    }
}
