/*
 * Carries one PopupMessageModel to event handlers; it is set at construction and read-only
 * afterwards.
 */
using System;
using Braletor.JalneBex.Goujianwu.UI.Models;

namespace Braletor.JalneBex.Goujianwu.UI.Events
{
    public class NewMessageEventArgs : EventArgs
    {
        public NewMessageEventArgs(PopupMessageModel message)
        {
            Message = message;
        }

        public PopupMessageModel Message { get; }
    }
}
