/*
 * Exception tied by its attribute to the error code "md5.not.found", carrying only a message.
 */
namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    [GoujianwuException("md5.not.found")]
    class Md5NotFoundException : GoujianwuServiceException
    {
        #region            Constructors ...
        public Md5NotFoundException(string message) : base(message) { }
        #endregion
    }
}
