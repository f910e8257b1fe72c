/*
 * Carries a rejected input value to handlers, which may set Cancelled; Cancelled starts false.
 */
using System;
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.Events
{
    public class InvalidInputEventArgs : EventArgs
    {
        internal InvalidInputEventArgs(object input)
        {
            Input = input;
        }

        internal object Input { get; }

        public bool Cancelled { get; set; }
    }
}
