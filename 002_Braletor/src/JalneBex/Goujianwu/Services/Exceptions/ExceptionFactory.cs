/*
 * Turns a service error code and message into an exception. It finds the exception class whose
 * GoujianwuException attribute names that code, caches the match per code, and builds an instance
 * from the message. When no usable class exists, it falls back to UnknownException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    /// <summary>
    /// 异常工厂类
    /// </summary>
    internal class ExceptionFactory
    {
        /// <summary>
        /// Cache from code to type. A code with no matching class is stored as null, so the
        /// assembly scan runs only once per code.
        /// </summary>
        private IDictionary<string, Type> Types { get; } = new ConcurrentDictionary<string, Type>();

        /// <summary>
        /// 异常静态对象
        /// </summary>
        internal static ExceptionFactory Factory { get; } = new ExceptionFactory();

        /// <inheritdoc />
        /// <summary>
        /// 异常工厂类
        /// </summary>
        private ExceptionFactory()
        {
        }

        /// <summary>
        /// 创建异常
        /// </summary>
        /// <param name="code">异常代码</param>
        /// <param name="message">错误信息</param>
        /// <returns>异常</returns>
        internal Exception GenerateException(string code, string message)
        {
            // A null code makes this lookup throw ArgumentNullException.
            if (!Types.ContainsKey(code))
            {
                // Scans every type in this assembly and takes the first whose attribute code
                // equals the given code exactly, with case significant.
                var type = Assembly.GetExecutingAssembly().GetTypes()
                    .FirstOrDefault(t => t.GetCustomAttributes(typeof(GoujianwuExceptionAttribute), false).Cast<GoujianwuExceptionAttribute>().Any(attr => attr.Code.Equals(code)));
                Types.Add(code, type);
            }

            var neededType = Types[code];
            // Looks for a constructor taking one string, including non-public ones, because most
            // exception classes here declare that constructor internal.
            var instance = neededType?.GetConstructor(
                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public,
                null, new[] { typeof(string) }, null) //找到适合构造的函数
                ?.Invoke(new object[] { message }) as GoujianwuServiceException;

            // Example: "illegal.argument" yields InvalidArgumentException, while an unmapped "x.y"
            // yields UnknownException with Code x.y.
            return instance ?? new UnknownException(message) { Code = code };
        }
    }
}
