namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    /// <inheritdoc />
    /// <summary>
    /// 验证失败异常
    /// </summary>
    [GoujianwuException("authentication.failed")]
    public class AuthenticationFailedException : GoujianwuServiceException
    {
        /// <inheritdoc />
        /// <summary>
        /// 验证失败异常
        /// </summary>
        /// <param name="message">错误信息</param>
        internal AuthenticationFailedException(string message) : base(message)
        {
            // Must equal the attribute code, which the factory matches; Code is set separately.
            Code = "authentication.failed";
        }
    }
}
