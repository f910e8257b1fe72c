/*
 * Base for server error exceptions, each carrying the server's code in Code beside the message;
 * UnknownException covers codes with no tagged class.
 */
using System;

namespace Braletor.Goujianwu.Services.Exceptions
{
	/// <summary>
	/// 服务异常
	/// </summary>
	public abstract class GoujianwuServiceException : Exception
	{
		protected GoujianwuServiceException(string message)
			: base(message)
		{ }

        /// <summary>
        /// 异常代码
        /// </summary>
        public string Code { get; internal set; }


        /// <summary>
        /// 输出对象的属性
        /// </summary>
        /// <returns>对象的属性字符串</returns>
        public override string ToString()
        {
            // A null Code concatenates as empty, so the text then starts with a bare newline.
            return Code + "\n" + base.ToString();
        }
    }

    /// <summary>
    /// 未知异常，表示该异常尚未添加到ExceptionFactory的管理范畴内
    /// </summary>
    public class UnknownException : GoujianwuServiceException
    {
        public UnknownException(string code, string message)
            : base(message)
        {
            Code = code;
        }
    }
}
