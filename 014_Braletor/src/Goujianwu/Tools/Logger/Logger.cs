/*
 * Builds each log line for one owning type from the parts of its LogFormat and passes the text to
 * the shared InternalLogger, which prints it to the console and to the current log file. Time,
 * type and assembly text are computed fresh for every entry. The Format variants run string.Format
 * first and then take the plain path. Debug entries go through methods that the DEBUG condition
 * can remove.
 */
using System;
using System.Diagnostics;
using System.Text;
using Braletor.Goujianwu.Tools.Logger.Interfaces;

namespace Braletor.Goujianwu.Tools.Logger
{
    /// <summary>
    /// Implementation of the logging interface for one annotated type
    /// </summary>
    internal class Logger : ILog
    {

        /// <summary>
        /// Constructor with the annotated type and the specified log format
        /// </summary>
        /// <param name="type">The type whose entries this logger writes</param>
        /// <param name="format"><see cref="LogFormat"/></param>
        internal Logger(Type type, LogFormat format)
        {
            OwnerType = type;
            // A null format means the shared DefaultFormat, which has the parts Kind, Time, Type
            // and Content.
            LogFormat = format ?? LogFormat.DefaultFormat;
        }

        private Type OwnerType { get; }

        private LogFormat LogFormat { get; }

        /// <summary>
        /// Read at each call, so a changed TimeFormat applies to the next entry.
        /// </summary>
        protected string TimeString => DateTime.Now.ToString(LogConfig.Config.TimeFormat);

        /// <summary>
        /// Full name including the namespace.
        /// </summary>
        protected string TypeString => OwnerType.ToString();

        protected string AssemblyString => OwnerType.Assembly.GetName().Name;

        /// <summary>
        /// Not cached, so it reflects later changes to the configured file.
        /// </summary>
        public string LogFile => LogConfig.Config.LogFile;

        /// <inheritdoc />
        public void Info(object log)
        {
            InternalLogger.Logger.Log(CreateFormatted(log, LogType.Info));
        }

        /// <inheritdoc />
        public void InfoFormat(string format, params object[] objects)
        {
            // string.Format throws FormatException when a placeholder index has no matching
            // argument.
            Info(string.Format(format, objects));
        }

        /// <inheritdoc />
        public void Error(object log)
        {
            InternalLogger.Logger.Log(CreateFormatted(log, LogType.Error));
        }

        /// <inheritdoc />
        public void ErrorFormat(string format, params object[] objects)
        {
            Error(string.Format(format, objects));
        }

        /// <summary>
        /// Written only when the framework is built with DEBUG defined.
        /// </summary>
        public void Debug(object log)
        {
            ProtectedDebug(log);
        }

        /// <inheritdoc />
        public void DebugFormat(string format, params object[] objects)
        {
            ProtectedDebugFormat(format, objects);
        }

        /// <summary>
        /// When this assembly is compiled without DEBUG, calls to this method are removed, so Debug
        /// does nothing.
        /// </summary>
        [Conditional("DEBUG")]
        protected void ProtectedDebug(object log)
        {
            InternalLogger.Logger.Log(CreateFormatted(log, LogType.Debug));
        }

        [Conditional("DEBUG")]
        protected void ProtectedDebugFormat(string format, params object[] objects)
        {
            ProtectedDebug(string.Format(format, objects));
        }

        protected string CreateFormatted(object log, LogType kind)
        {
            var sb = new StringBuilder();

            // Parts are emitted in list order; a repeated part appears twice, and an empty list
            // yields an empty string.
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
                        // With the default format, an Info entry from a type A.B gives
                        // "[INFO][12:03:05:1234][A.B]" followed by the content on the next line.
                        sb.Append($"[{kind.ToString().ToUpperInvariant()}]");
                        break;
                    case LogPart.Type:
                        sb.Append($"[{TypeString}]");
                        break;
                    case LogPart.Content:
                        // The content is placed on its own line, after the bracketed header.
                        sb.Append($"{Environment.NewLine}{log}");
                        break;
                }
            }

            return sb.ToString();
        }
    }
}
