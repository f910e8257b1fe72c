/*
 * Error for code "system.error", built by ExceptionFactory from the server message through the
 * internal constructor.
 */
namespace Braletor.Goujianwu.Services.Exceptions
{
    [GoujianwuException("system.error")]
    public  class SystemErrorException : GoujianwuServiceException
    {
        internal SystemErrorException(string message) : base(message)
        {
            this.Code = "system.error";
        }
    }
}
