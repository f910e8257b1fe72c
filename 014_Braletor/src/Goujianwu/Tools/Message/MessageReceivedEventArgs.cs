using System;

namespace Braletor.Goujianwu.Tools.Message
{
    public class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(string message)
        {
            Message = message;
        }

        /// <summary>
        /// The message text as the server sent it, usually JSON.
        /// </summary>
        public string Message { get; }
    }
}
