/*
 * Carries no data; the event itself is the whole signal.
 */
using System;

namespace Braletor.Goujianwu.UI.Events {
    public class NewNotificationEventArgs : EventArgs { }
}
