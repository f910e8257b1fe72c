using System;

namespace Braletor.Goujianwu.Tools.Exceptions
{
    public interface IExceptionHandler
    {
        /// <summary>
        /// Returns true when the exception was dealt with.
        /// </summary>
        bool Handle(Exception exception);

        bool ShouldRestart(Exception exception);
    }
}
