/*
 * Error for code "rfa.already.exist", chosen by ExceptionFactory via the attribute, with Code set
 * to match.
 */
namespace Braletor.Goujianwu.Services.Exceptions
{
    [GoujianwuException("rfa.already.exist")]
    public  class RfaAlreadyExistsException : GoujianwuServiceException
    {
        public RfaAlreadyExistsException(string message) : base(message)
        {
            this.Code = "rfa.already.exist";
        }
    }
}
