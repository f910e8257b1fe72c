namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    /// <inheritdoc />
    /// <summary>
    /// 族文件版本不存在异常
    /// </summary>
    [GoujianwuException("rfa.version.absent")]
    public class RfaVersionNotFoundException : GoujianwuServiceException
    {
        /// <inheritdoc />
        /// <summary>
        /// 族文件版本不存在异常
        /// </summary>
        /// <param name="message">错误信息</param>
        internal RfaVersionNotFoundException(string message) : base(message)
        {
            // Must equal the attribute code, which the factory matches; Code is set separately.
            Code = "rfa.version.absent";
        }
    }
}
