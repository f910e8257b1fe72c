/*
 * Contract for showing popup messages, with events for a new message and a removed one.
 */
using System;
using Braletor.Goujianwu.UI.Events;

namespace Braletor.Goujianwu.UI.Interfaces
{
    internal interface IPopupMessageService
    {
        event EventHandler<RemoveMessageEventArgs> MessageRemoved;
        event EventHandler<NewMessageEventArgs> NewMessage;

        void ShowMessage(IPopupMessage message);
    }
}
