namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    /// <inheritdoc />
    /// <summary>
    /// 无效的桌面版本异常
    /// </summary>
    [GoujianwuException("desktop.exception")]
    public class InvalidDesktopVersionException : GoujianwuServiceException
    {
        /// <inheritdoc />
        /// <summary>
        /// 无效的桌面版本异常
        /// </summary>
        /// <param name="message">错误信息</param>
        internal InvalidDesktopVersionException(string message) : base(message)
        {
            // Must equal the attribute code, which the factory matches; Code is set separately.
            Code = "desktop.exception";
        }
    }
}
