using System;
using System.Diagnostics;
using System.Text;

namespace Braletor.JalneBex.Upgrade.Logger
{
    /// <summary>
    /// There is one logger per type T. Its name and assembly fill the Type and Assembly parts.
    /// </summary>
    internal class Logger<T> : ILog where T : class
    {
        internal Logger(LogFormat format)
        {
            LogType = typeof (T);
            // A null format falls back to the shared default format.
            LogFormat = format ?? Logger.LogFormat.DefaultFormat;
        }

        /// <summary>
        /// Gets the type of the log.
        /// </summary>
        /// <value>
        /// The type of the log.
        /// </value>
        private Type LogType { get; }

        /// <summary>
        /// Gets the log format.
        /// </summary>
        /// <value>
        /// The log format.
        /// </value>
        private LogFormat LogFormat { get; }

        /// <summary>
        /// Gets the assembly string.
        /// </summary>
        /// <value>
        /// The assembly string.
        /// </value>
        protected string AssemblyString => LogType.Assembly.GetName().Name;

        /// <summary>
        /// Gets the time string.
        /// </summary>
        /// <value>
        /// The time string.
        /// </value>
        protected string TimeString => DateTime.Now.ToString(LogConfig.Config.TimeFormat);

        /// <summary>
        /// Gets the type string.
        /// </summary>
        /// <value>
        /// The type string.
        /// </value>
        protected string TypeString => LogType.ToString();
        
        /// <summary>
        /// 输出调试信息
        /// </summary>
        /// <param name="log">需要输出的信息.</param>
        public void Debug(string log)
        {
        }

        /// <summary>
        /// 输出调试信息
        /// </summary>
        public void DebugFormat(string format, params object[] objects)
        {
        }

        /// <summary>
        /// 输出错误信息
        /// </summary>
        public void Error(string log)
        {
            // Error and Info always write. Debug and DebugFormat write nothing in any build.
            InternalLogger.Logger.Log(CreateFormatted(log, "ERROR"));
        }

        /// <summary>
        /// Errors the format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="objects">The objects.</param>
        public void ErrorFormat(string format, params object[] objects)
        {
            // Braces in format must be escaped, or string.Format throws before anything is logged.
            Error(string.Format(format, objects));
        }

        /// <summary>
        /// 输出信息
        /// </summary>
        public void Info(string log)
        {
            InternalLogger.Logger.Log(CreateFormatted(log, "INFO"));
        }

        public string LogFile => LogConfig.Config.LogFile;

        /// <summary>
        /// Infoes the format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="objects">The objects.</param>
        public void InfoFormat(string format, params object[] objects)
        {
            Info(string.Format(format, objects));
        }

        /// <summary>
        /// Creates the formatted.
        /// </summary>
        /// <param name="logText">The log text.</param>
        /// <param name="kind">The kind.</param>
        /// <returns></returns>
        protected string CreateFormatted(string logText, string kind)
        {
            var builder = new StringBuilder();
            // Each part adds a bracketed field. For example, the default gives
            // "[ERROR][10:01:02:0003][Ns.Type]" followed by a newline and the text.
            foreach (var part in LogFormat.Parts)
            {
                switch (part)
                {
                    case LogPart.Time:
                        builder.Append("[" + TimeString + "]");
                        break;
                    case LogPart.Assembly:
                        builder.Append("[" + AssemblyString + "]");
                        break;
                    case LogPart.Kind:
                        builder.Append("[" + kind + "]");
                        break;
                    case LogPart.Type:
                        builder.Append("[" + TypeString + "]");
                        break;
                    case LogPart.Content:
                        // Content puts no brackets around the text, so multi-line text is written
                        // unchanged.
                        builder.Append(Environment.NewLine + logText);
                        break;
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// 输出调试信息
        /// </summary>
        /// <param name="log">需要输出的信息.</param>
        [Conditional("DEBUG")]
        protected void ProtectedDebug(string log)
        {
            // Because of the Conditional attribute, calls to this method are removed from builds
            // that do not define DEBUG.
            InternalLogger.Logger.Log(CreateFormatted(log, "DEBUG"));
        }
            /// <summary>
        /// 输出调试信息
        /// </summary>
        [Conditional("DEBUG")]
        protected void ProtectedDebugFormat(string format, params object[] objects)
        {
        }
    }
}
