/*
 * A singleton that holds the date and time format strings and the log file path. Setting LogFile
 * creates any missing directory and then points InternalLogger at the new file. CreateLogFile
 * builds the file name from the day and the process, places it in the given directory, and assigns
 * it through that setter.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Braletor.Goujianwu.Upgrade.Logger
{
    class LogConfig
    {
        internal static LogConfig Config { get; } = new LogConfig();

        /// <summary>
        /// 日期格式
        /// </summary>
        internal string DateFormat { get; set; } = "yyyy-MM-dd";

        /// <summary>
        /// 时间格式
        /// </summary>
        internal string TimeFormat { get; set; } = "HH:mm:ss:ffff";

        private string _logFile;

        private LogConfig()
        {
        }

        /// <summary>
        /// 日志文件
        /// </summary>
        internal string LogFile
        {
            get { return _logFile; }
            set
            {
                _logFile = value;
                var dir = Path.GetDirectoryName(_logFile);
                // GetDirectoryName returns null for a null or root path; in that case the path is
                // stored, but the writer is not switched.
                if (dir == null)
                    return;

                if (dir.Length > 0 && !Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                InternalLogger.Logger.SetFile(_logFile);
            }
        }

        public void CreateLogFile(string dir)
        {
            var dateString = DateTime.Now.ToString(DateFormat);
            var pid = Process.GetCurrentProcess().Id;
            // For example, for process id 1234 and the default DateFormat, the name is
            // GoujianwuAddinLog-[<date>]-[1234].log, so each process writes its own daily file.
            LogFile = Path.Combine(dir, $"GoujianwuAddinLog-[{dateString}]-[{pid}].log");
        }
    }
}
