using System;

// ReSharper disable UnassignedGetOnlyAutoProperty

namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    /// <inheritdoc />
    /// <summary>
    /// 勾检务异常特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal class GoujianwuExceptionAttribute : Attribute
    {
        /// <inheritdoc />
        /// <summary>
        /// 勾检务异常特性
        /// </summary>
        /// <param name="code">异常代码</param>
        internal GoujianwuExceptionAttribute(string code)
        {
            // ExceptionFactory compares this with string.Equals, so it is exact and
            // case-sensitive.
            Code = code;
        }

        /// <summary>
        /// 异常代码
        /// </summary>
        internal string Code { get; }
    }
}
