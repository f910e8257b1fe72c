namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    /// <inheritdoc />
    /// <summary>
    /// 未知异常
    /// </summary>
    public class UnknownException : GoujianwuServiceException
    {
        /// <inheritdoc />
        /// <summary>
        /// 未知异常
        /// </summary>
        /// <param name="message">错误信息</param>
        public UnknownException(string message) : base(message)
        {
        }
    }
}
