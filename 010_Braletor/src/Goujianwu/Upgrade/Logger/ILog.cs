/*
 * Defines the logging contract: plain and format-string variants for debug, error and info
 * messages, plus the current log file path.
 */
namespace Braletor.Goujianwu.Upgrade.Logger
{
    internal interface ILog
    {
        void Debug(string log);

        void DebugFormat(string format, params object[] objects);

        void Error(string log);

        void ErrorFormat(string format, params object[] objects);

        void Info(string log);

        void InfoFormat(string format, params object[] objects);

        string LogFile { get; }
    }
}
