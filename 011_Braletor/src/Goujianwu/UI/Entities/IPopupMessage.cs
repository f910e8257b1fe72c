/*
 * Kinds of message, info or error, and the outcomes of a download.
 */
using Braletor.Goujianwu.UI.Events;

namespace Braletor.Goujianwu.UI.Entities
{
    public enum MessageType
    {
        Info,
        Error
    }

    internal enum DownloadStatus
    {
        UserCanceled,
        Success,
        Fail
    }
}
