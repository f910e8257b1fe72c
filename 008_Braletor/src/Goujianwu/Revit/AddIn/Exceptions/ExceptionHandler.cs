/*
 * Maps an exception to an ExceptionHandlerAttribute placed on a method in its stack trace, so that
 * a method can declare how a specific failure is handled and whether a restart is wanted. Creating
 * the handler subscribes to the AppDomain's unhandled exception event, which runs the same lookup.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Braletor.Goujianwu.Tools.Exceptions;

namespace Braletor.Goujianwu.Revit.Addin.Exceptions
{
    internal class ExceptionHandler : IExceptionHandler
    {
        public ExceptionHandler()
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        public bool Handle(Exception exception)
        {
            // With no matching attribute, the exception counts as not handled and no restart is
            // asked for.
            return GetAttribute(exception)?.Handle(exception) ?? false;
        }

        public bool ShouldRestart(Exception exception)
        {
            return GetAttribute(exception)?.Restart ?? false;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = e.ExceptionObject as Exception;
            if (exception != null)
            {
                Handle(exception);
            }
        }

        private ExceptionHandlerAttribute GetAttribute(Exception exception)
        {
            if (exception == null)
            {
                return null;
            }
            // Frames are walked from the throwing method outward, so the innermost matching
            // attribute wins. A match needs the exact runtime type, not a base type, and the same
            // message after trimming, compared without regard to case.
            var stackTrace = new StackTrace(exception);
            for (var i = 0; i < stackTrace.FrameCount; i++)
            {
                ExceptionHandlerAttribute handlerAttribute;
                if (
                    (handlerAttribute =
                        stackTrace.GetFrame(i)
                            .GetMethod()
                            .GetCustomAttributes<ExceptionHandlerAttribute>()
                            .ToList()
                            .FirstOrDefault(
                                attr =>
                                    attr.ExceptionType == exception.GetType() &&
                                    string.Equals(attr.Message.Trim(), exception.Message.Trim(),
                                        StringComparison.InvariantCultureIgnoreCase))) != null)
                {
                    return handlerAttribute;
                }
            }
            return null;
        }
    }
}
