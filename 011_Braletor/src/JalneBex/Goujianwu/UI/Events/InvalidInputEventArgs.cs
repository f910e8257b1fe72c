using System;
using Braletor.JalneBex.Goujianwu.UI.Entities;

namespace Braletor.JalneBex.Goujianwu.UI.Events
{
    /// <summary>
    /// Carries the rejected input. A handler sets Cancelled to report back to whoever raised the
    /// event.
    /// </summary>
    public class InvalidInputEventArgs : EventArgs
    {
        internal InvalidInputEventArgs(GoujianwuInput input)
        {
            Input = input;
        }

        internal GoujianwuInput Input { get; }

        public bool Cancelled { get; set; }
    }
}
