/*
 * Wraps one popup message so an event handler can read it from Message.
 */
using Braletor.Goujianwu.UI.Interfaces;

using System;

namespace Braletor.Goujianwu.UI.Events {
    internal class NewMessageEventArgs : EventArgs {
        public NewMessageEventArgs(IPopupMessage message) {
            Message = message;
        }
        public IPopupMessage Message { get; }
    }
}
