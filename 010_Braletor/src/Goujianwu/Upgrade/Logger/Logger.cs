/*
 * A per-type logger that builds each line from its LogFormat and passes it to the shared
 * InternalLogger for console and file output. Error and Info tag the line with ERROR or INFO, and
 * their Format variants call string.Format first. ProtectedDebug writes a DEBUG line. Because of
 * its Conditional attribute, calls to it are removed when DEBUG is not defined.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Braletor.Goujianwu.Upgrade.Logger
{
    /// <summary>
    /// 日志
    /// </summary>
    internal class Logger<T> : ILog where T : class
    {
        private LogFormat LogFormat { get; }

        private Type LogType { get; }

        internal Logger(LogFormat format)
        {
            LogType = typeof(T);
            // A null format falls back to the shared default layout.
            LogFormat = format ?? LogFormat.DefaultFormat;
        }

        protected string AssemblyString => LogType.Assembly.GetName().Name;

        protected string TimeString => DateTime.Now.ToString(LogConfig.Config.TimeFormat);

        protected string TypeString => LogType.ToString();

        public void Debug(string log)
        {
            
        }

        public void DebugFormat(string format, params object[] objects)
        {
            
        }

        public void Error(string log)
        {
            InternalLogger.Logger.Log(CreateFormatted(log, "ERROR"));
        }

        public void ErrorFormat(string format, params object[] objects)
        {
            // string.Format throws on a null format or on a placeholder index beyond the supplied
            // arguments.
            Error(string.Format(format, objects));
        }

        public void Info(string log)
        {
            InternalLogger.Logger.Log(CreateFormatted(log, "INFO"));
        }

        public void InfoFormat(string format, params object[] objects)
        {
            Info(string.Format(format, objects));
        }

        public string LogFile => LogConfig.Config.LogFile;

        protected string CreateFormatted(string logText, string kind)
        {
            var sb = new StringBuilder();
            // Parts are written in list order, and a part listed twice is written twice. With the
            // default format an Info call gives [INFO][<time>][<type name>], then a new line and
            // the text.
            foreach (var part in LogFormat.Parts)
            {
                switch (part)
                {
                    case LogPart.Time:
                        sb.Append("[" + TimeString + "]");
                        break;
                    case LogPart.Assembly:
                        sb.Append("[" + AssemblyString + "]");
                        break;
                    case LogPart.Kind:
                        sb.Append("[" + kind + "]");
                        break;
                    case LogPart.Type:
                        sb.Append("[" + TypeString + "]");
                        break;
                    case LogPart.Content:
                        // Content starts on a new line, so any header parts stay together on the
                        // line above it.
                        sb.Append(Environment.NewLine + logText);
                        break;
                }
            }
            return sb.ToString();
        }

        [Conditional("DEBUG")]
        protected void ProtectedDebug(string log)
        {
            InternalLogger.Logger.Log(CreateFormatted(log, "DEBUG"));
        }

        [Conditional("DEBUG")]
        protected void ProtectedDebugFormat(string format, params object[] objects)
        {

        }
    }
}
