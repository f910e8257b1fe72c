/*
 * Error for code "md5.not.found"; the class is internal, but ExceptionFactory still builds it
 * through its string constructor.
 */
namespace Braletor.Goujianwu.Services.Exceptions
{
    [GoujianwuException("md5.not.found")]
    class Md5NotFoundException : GoujianwuServiceException
    {
        public Md5NotFoundException(string message)
            : base(message)
        {
            Code = "md5.not.found";
        }
    }
}
