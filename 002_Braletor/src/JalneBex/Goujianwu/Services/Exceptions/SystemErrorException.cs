namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    /// <inheritdoc />
    /// <summary>
    /// 服务端异常
    /// </summary>
    [GoujianwuException("system.error")]
    public class SystemErrorException : GoujianwuServiceException
    {
        /// <inheritdoc />
        /// <summary>
        /// 服务端异常
        /// </summary>
        /// <param name="message">错误信息</param>
        internal SystemErrorException(string message) : base(message)
        {
            // Must equal the attribute code; the factory matches the attribute, not this property.
            Code = "system.error";
        }
    }
}
