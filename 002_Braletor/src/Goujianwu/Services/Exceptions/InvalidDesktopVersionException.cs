/*
 * Error for code "desktop.exception"; ExceptionFactory selects it by the attribute, and the
 * constructor stores that same Code.
 */
namespace Braletor.Goujianwu.Services.Exceptions
{
    [GoujianwuException("desktop.exception")]
    public  class InvalidDesktopVersionException : GoujianwuServiceException
    {
        internal InvalidDesktopVersionException(string message) : base(message)
        {
            this.Code = "desktop.exception";
        }
    }
}
