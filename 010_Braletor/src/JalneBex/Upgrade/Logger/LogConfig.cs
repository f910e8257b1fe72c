using System;
using System.Diagnostics;
using System.IO;

namespace Braletor.JalneBex.Upgrade.Logger
{
    /// <summary>
    /// This is a singleton. Setting LogFile creates its folder and redirects the shared writer at
    /// once.
    /// </summary>
    internal class LogConfig
    {
        private string _logFile;

        /// <summary>
        /// Gets or sets the log file.
        /// </summary>
        /// <value>
        /// The log file.
        /// </value>
        internal string LogFile
        {
            get { return _logFile; }
            set
            {
                _logFile = value;
                var directory = Path.GetDirectoryName(_logFile);
                // A root or null path leaves the writer where it was, although the stored path
                // still changes.
                if (directory == null) { return; }

                if (directory.Length > 0 && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                InternalLogger.Logger.SetFile(_logFile);
            }
        }

        internal static LogConfig Config { get; } = new LogConfig();

        /// <summary>
        /// Gets or sets the date format.
        /// </summary>
        /// <value>
        /// The date format.
        /// </value>
        internal string DateFormat { get; set; } = "yyyy-MM-dd";

        /// <summary>
        /// Gets or sets the time format.
        /// </summary>
        /// <value>
        /// The time format.
        /// </value>
        internal string TimeFormat { get; set; } = "HH:mm:ss:ffff";

        private LogConfig()
        {
        }

        public void CreateLogFile(string dir)
        {
            var date = DateTime.Now.ToString(DateFormat);
            var pid = Process.GetCurrentProcess().Id;
            // The date and process id keep concurrent runs from sharing a file. For example, pid
            // 4120 on 2020-03-05 gives "GoujianwuAddinLog-[2020-03-05]-[4120].log".
            LogFile = Path.Combine(dir, $"GoujianwuAddinLog-[{date}]-[{pid}].log");
        }
    }
}
