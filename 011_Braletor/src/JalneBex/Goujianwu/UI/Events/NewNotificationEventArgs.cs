/*
 * Event arguments with no data; handlers learn only that the event fired.
 */
using System;

namespace Braletor.JalneBex.Goujianwu.UI.Events
{
    public class NewNotificationEventArgs : EventArgs
    {
        public NewNotificationEventArgs()
        {
        }
    }
}
