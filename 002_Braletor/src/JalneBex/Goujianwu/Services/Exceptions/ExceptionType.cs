/*
 * Internal error kinds, valued 0 for AuthenticationFailed through 5 for SystemError.
 */
namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    internal enum ExceptionType
    {
        AuthenticationFailed,

        GetDownloadUrlFailed,

        InvalidArgument,

        InvalidDesktopVersion,

        RfaVersionNotFound,

        SystemError
    }
}
