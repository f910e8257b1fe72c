/*
 * Error for code "illegal.argument", found by ExceptionFactory through the attribute; the
 * constructor sets the same Code.
 */
namespace Braletor.Goujianwu.Services.Exceptions
{
    [GoujianwuException("illegal.argument")]
    public  class InvalidArgumentException : GoujianwuServiceException
    {
        internal InvalidArgumentException(string message) : base(message)
        {
            this.Code = "illegal.argument";
        }
    }
}
