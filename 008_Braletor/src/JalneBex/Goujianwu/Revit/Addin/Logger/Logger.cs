using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Diagnostics;

namespace Braletor.JalneBex.Goujianwu.Revit.Addin.Logger
{
    /// <summary>
    /// Generic implementation of the logging interface
    /// </summary>
    /// <typeparam name="T">The Type of the annotated class</typeparam>
    internal class Logger<T> : ILog where T : class
    {

        /// <summary>
        /// Constructor with the specified log format
        /// </summary>
        /// <param name="format"><see cref="LogFormat"/></param>
        internal Logger(LogFormat format)
        {
            LogType = typeof(T);
            // A null format falls back to the shared default.
            LogFormat = format ?? Logger.LogFormat.DefaultFormat;
        }

        private Type LogType { get; }

        private LogFormat LogFormat { get; }

        protected string TimeString => DateTime.Now.ToString(LogConfig.Config.TimeFormat);

        protected string TypeString => LogType.ToString();

        protected string AssemblyString => LogType.Assembly.GetName().Name;

        public string LogFile => LogConfig.Config.LogFile;

        /// <inheritdoc />
        public void Info(string log)
        {
            InternalLogger.Logger.Log(CreateFormatted(log, "INFO"));
        }

        /// <inheritdoc />
        public void InfoFormat(string format, params object[] objects)
        {
            Info(string.Format(format, objects));
        }

        /// <inheritdoc />
        public void Error(string log)
        {
            InternalLogger.Logger.Log(CreateFormatted(log, "ERROR"));
        }

        /// <inheritdoc />
        public void ErrorFormat(string format, params object[] objects)
        {
            Error(string.Format(format, objects));
        }

        /// <inheritdoc />
        public void Debug(string log)
        {
        }

        /// <inheritdoc />
        public void DebugFormat(string format, params object[] objects)
        {
        }

        /// <summary>
        /// Calls to this method are removed unless DEBUG is defined at the call site.
        /// </summary>
        [Conditional("DEBUG")]
        protected void ProtectedDebug(string log)
        {
            InternalLogger.Logger.Log(CreateFormatted(log, "DEBUG"));
        }

        [Conditional("DEBUG")]
        protected void ProtectedDebugFormat(string format, params object[] objects)
        {
            
        }

        /// <summary>
        /// Parts are written in list order; Content starts on its own line, so the header parts
        /// share the first line.
        /// </summary>
        protected string CreateFormatted(string logText, string kind)
        {
            var sb = new StringBuilder();

            foreach (LogPart part in LogFormat.Parts)
            {
                switch (part)
                {
                    case LogPart.Time:
                        sb.Append($"[{TimeString}]");
                        break;
                    case LogPart.Assembly:
                        sb.Append($"[{AssemblyString}]");
                        break;
                    case LogPart.Kind:
                        sb.Append($"[{kind}]");
                        break;
                    case LogPart.Type:
                        sb.Append($"[{TypeString}]");
                        break;
                    case LogPart.Content:
                        // For Info "ok" under the default format this gives
                        // "[INFO][10:15:02:1234][Type]" then "ok" on the next line.
                        sb.Append($"{Environment.NewLine}{logText}");
                        break;
                }
            }

            return sb.ToString();
        }
    }
}
