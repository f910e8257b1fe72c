/*
 * Carries only the string id of the message to remove.
 */
using System;

namespace Braletor.Goujianwu.UI.Events {
    public class RemoveMessageEventArgs : EventArgs {
        public RemoveMessageEventArgs (string id) {
            Id = id;
        }
        public string Id { get; }
    }
}
