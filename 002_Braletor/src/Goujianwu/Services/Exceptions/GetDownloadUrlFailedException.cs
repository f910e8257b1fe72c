/*
 * Error for code "get.download.url.excption"; ExceptionFactory matches the attribute string
 * exactly, and the constructor sets the same Code.
 */
namespace Braletor.Goujianwu.Services.Exceptions
{
    /// <summary>
    /// 获取下载地址失败异常
    /// </summary>
    [GoujianwuException("get.download.url.excption")]
    public class GetDownloadUrlFailedException : GoujianwuServiceException
    {
        internal GetDownloadUrlFailedException(string message)
            : base(message)
        {
            Code = "get.download.url.excption";
        }
    }
}
