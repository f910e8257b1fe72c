/*
 * Exception for the get.download.url.excption code, constructed by ExceptionFactory from a service
 * error.
 */
namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    /// <inheritdoc />
    /// <summary>
    /// 获取下载链接错务异常
    /// </summary>
    [GoujianwuException("get.download.url.excption")]
    public class GetDownloadUrlFailedException : GoujianwuServiceException
    {
        /// <inheritdoc />
        /// <summary>
        /// 获取下载链接错务异常
        /// </summary>
        /// <param name="message">错误信息</param>
        internal GetDownloadUrlFailedException(string message) : base(message)
        {
            // Must match the attribute text exactly, spelling included, because the factory
            // compares codes with Equals.
            Code = "get.download.url.excption";
        }
    }
}
