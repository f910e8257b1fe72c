/*
 * Turns a server error code and message into an exception: the code picks the class whose
 * GoujianwuException attribute matches it, that class is built through its single-string
 * constructor, and anything unmatched becomes an UnknownException. Lookups are cached per code in
 * a shared singleton.
 */
using Braletor.Goujianwu.Tools.Logger;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Braletor.Goujianwu.Services.Exceptions
{
	class ExceptionFactory : LogObject
	{
		private ConcurrentDictionary<string, Type> Types { get; } = new ConcurrentDictionary<string, Type>();

		internal static ExceptionFactory Factory { get; } = new ExceptionFactory();
        
		private ExceptionFactory()
		{ }

		internal Exception GenerateException(string code, string message)
		{
			var type = GetExceptionType(code);

			Exception exception = null;
			if (null != type)
			{
				var logObjectConstructor = type.GetConstructor(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
				exception = logObjectConstructor?.Invoke(new object[] { message }) as GoujianwuServiceException;
			}
			return exception ?? new UnknownException(code, message);
		}

		private Type GetExceptionType(string code)
		{
			try
			{
				// The assembly scan runs once per code; a code with no matching class caches null,
				// so later calls skip the scan too.
				return Types.GetOrAdd(code, key => Assembly.GetExecutingAssembly().GetTypes().FirstOrDefault(t => t.GetCustomAttributes(typeof(GoujianwuExceptionAttribute), false).Cast<GoujianwuExceptionAttribute>().Any(attr => attr.Code.Equals(key))));
			}
			catch (Exception ex)
			{
				Error(ex);
				return null;
			}
		}
	}
}
