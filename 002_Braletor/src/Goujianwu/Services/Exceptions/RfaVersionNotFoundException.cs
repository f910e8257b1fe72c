/*
 * Error for code "rfa.version.absent"; the attribute and the Code set in the constructor hold the
 * same string.
 */
namespace Braletor.Goujianwu.Services.Exceptions
{
    [GoujianwuException("rfa.version.absent")]
    public  class RfaVersionNotFoundException : GoujianwuServiceException
    {
        internal RfaVersionNotFoundException(string message) : base(message)
        {
            this.Code = "rfa.version.absent";
        }
    }
}
