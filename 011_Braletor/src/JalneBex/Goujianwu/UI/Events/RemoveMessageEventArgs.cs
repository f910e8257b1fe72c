/*
 * Carries only the string Id of a message, fixed at construction.
 */
using System;

namespace Braletor.JalneBex.Goujianwu.UI.Events
{
    public class RemoveMessageEventArgs : EventArgs
    {
        public RemoveMessageEventArgs(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
