/*
 * Tags an exception class with the server error code that ExceptionFactory compares,
 * case-sensitively, against incoming codes.
 */
using System;

namespace Braletor.Goujianwu.Services.Exceptions
{
	/// <summary>
	/// 标记服务异常代码的特性
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	class GoujianwuExceptionAttribute : Attribute
	{
		internal GoujianwuExceptionAttribute(string code)
		{
			Code = code;
		}

		internal string Code { get; }
	}
}
