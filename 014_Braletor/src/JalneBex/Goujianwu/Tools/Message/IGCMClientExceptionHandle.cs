using System;

namespace Braletor.JalneBex.Goujianwu.Tools.Message
{
    /// <summary>
    /// Receives exceptions for a caller to handle; what it does with them is left to the
    /// implementation.
    /// </summary>
    public interface IGCMClientExceptionHandle
    {
        /// <summary>
        /// Called with the caught exception.
        /// </summary>
        void HandleException(Exception e);
    }
}
