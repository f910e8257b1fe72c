using System;

namespace Braletor.Goujianwu.Tools.Events
{
    /// <summary>
    /// The new value comes first in the constructor, then the one it replaced.
    /// </summary>
    public class GeneralChangedEventArgs<T> : EventArgs
    {
        public GeneralChangedEventArgs(T newValue, T oldValue)
        {
            NewValue = newValue;
            OldValue = oldValue;
        }

        public T NewValue { get; }

        public T OldValue { get; }
    }
}
