/*
 * Exception categories, numbered from 0 in declaration order with no explicit values.
 */
namespace Braletor.Goujianwu.Services.Exceptions
{
    enum ExceptionType
    {
        AuthenticationFailed,
        GetDownloadUrlFailed,
        InvalidArgument,
        InvalidDesktopVersion,
        RfaVersionNotFound,
        SystemError,
    }
}
