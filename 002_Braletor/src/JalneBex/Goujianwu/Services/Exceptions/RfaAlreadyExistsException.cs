/*
 * Exception mapped to rfa.already.exist. Unlike its siblings, its string constructor is public.
 */
namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    [GoujianwuException("rfa.already.exist")]
    public class RfaAlreadyExistsException : GoujianwuServiceException
    {
        public RfaAlreadyExistsException(string message) : base(message)
        {
            Code = "rfa.already.exist";
        }
    }
}
