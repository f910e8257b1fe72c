/*
 * Popup facade that switches its model's displayed text among the loading, loaded and failed
 * messages stored on that same model. Each method only assigns Model.Message, so they can be
 * called in any order and any number of times.
 */
using Braletor.Goujianwu.UI.Events;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Models;

namespace Braletor.Goujianwu.UI.Facades
{
    internal class LoadingPopupMessageFacade : PopupMessageFacade, IPopupControl
    {
        public LoadingPopupMessageFacade(LoadingPopupMessageModel message) : base(message)
        {
            Model = message;
        }

        public LoadingPopupMessageModel Model { get; }

        public void Failed()
        {
            Model.Message = Model.FailedMessage;

        }

        public void Loaded()
        {
            Model.Message = Model.LoadedMessage;
        }

        public void Loading()
        {
            Model.Message = Model.LoadingMessage;

        }
    }
}
