/*
 * Error for code "authentication.failed"; the attribute lets ExceptionFactory pick this class, and
 * the constructor sets the same Code.
 */
namespace Braletor.Goujianwu.Services.Exceptions
{
	/// <summary>
	/// 登陆验证失败异常
	/// </summary>
    [GoujianwuException("authentication.failed")]
	public class AuthenticationFailedException : GoujianwuServiceException
	{
		internal AuthenticationFailedException(string message)
            : base(message)
		{
            Code = "authentication.failed";
		}
	}
}
