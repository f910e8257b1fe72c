/*
 * Sends log calls to a logger chosen by the caller's type, which is found from the call stack, and
 * sets up the log file in the runtime folder.
 */
using System;
using System.Diagnostics;
using Braletor.Goujianwu.Revit.AddIn;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Revit.Addin.Logger
{
    internal class LogAdapter : ILogger
    {
        public void Debug(object o)
        {
            var type = GetLogType();
            LogManager.Manager.GetLogger(type).Debug(o);
        }

        public void Error(object o)
        {
            var type = GetLogType();
            LogManager.Manager.GetLogger(type).Error(o);
        }

        public void Info(object o)
        {
            var type = GetLogType();
            LogManager.Manager.GetLogger(type).Info(o);
        }

        public void Init()
        {
            LogConfig.Config.CreateLogFile(GoujianwuAddInRuntime.CurrentRuntime.RuntimeFolder);
        }

        private static Type GetLogType()
        {
            // Frame 0 is this method and frame 1 is the Debug, Error or Info that called it, so
            // frame 2 is their caller. This only holds while those three methods call it directly.
            var stackTrace = new StackTrace();
            var methodBase = stackTrace.GetFrame(2).GetMethod();
            return methodBase.ReflectedType;
        }
    }
}
