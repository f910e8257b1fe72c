using System;

namespace Braletor.Goujianwu.Tools.Events
{
    public class GeneralEventArgs<T> : EventArgs
    {
        public GeneralEventArgs(T argument)
        {
            Argument = argument;
        }

        public T Argument { get; }
    }
}
