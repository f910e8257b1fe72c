/*
 * Keeps the popup messages currently shown, keyed by message Id, and tells subscribers through
 * events when one is added or removed. ShowMessage raises NewMessage before storing the message,
 * and a message whose Id is already present replaces the stored one. Failures are logged rather
 * than thrown.
 */
namespace Braletor.Goujianwu.UI.Services
{
    using Braletor.Goujianwu.Tools.Logger;
    using Braletor.Goujianwu.UI.Events;
    using Braletor.Goujianwu.UI.Interfaces;
    using System;
    using System.Collections.Concurrent;

    class PopupMessageService : LogObject, IPopupMessageService
    {
        public event EventHandler<RemoveMessageEventArgs> MessageRemoved;
        public event EventHandler<NewMessageEventArgs> NewMessage;
        private ConcurrentDictionary<string, IPopupMessage> Messages { get; } = new ConcurrentDictionary<string, IPopupMessage>();
        public void ShowMessage(IPopupMessage message)
        {
            AddMessage(message);
        }

        internal void RemoveMessage(string id)
        {
            try
            {
                IPopupMessage message;
                Messages.TryRemove(id, out message);
                // TryRemove's result is ignored, so MessageRemoved is raised even for an id that
                // was never stored.
                MessageRemoved?.Invoke(this, new RemoveMessageEventArgs(id));
            } catch (System.Exception ex)
            {
                Error(ex);
            }
        }

        private void AddMessage(IPopupMessage message)
        {
            try
            {
                // Subscribers run before the message is stored, so during a NewMessage handler the
                // dictionary does not yet hold it.
                NewMessage?.Invoke(this, new NewMessageEventArgs(message));
                Messages.AddOrUpdate(message.Id, message, (id, old) => message);
            } catch (System.Exception ex)
            {
                Error(ex);
            }
        }
    }
}
