using System;

namespace Braletor.Goujianwu.Tools.Message
{
    /// <summary>
    /// Receives the failures of <see cref="GCMClient"/>: a connection that cannot be made or is
    /// lost. What it does with them is left to the implementation.
    /// </summary>
    public interface IGCMClientExceptionHandler
    {
        /// <summary>
        /// Called with the caught exception.
        /// </summary>
        void HandleException(Exception e);
    }
}
