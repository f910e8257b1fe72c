/*
 * Holds the shared logging settings: the time and date formats and the current log file path.
 * Setting a log file creates its folder and switches the internal writer to it.
 */
using System;
using System.IO;

namespace Braletor.Goujianwu.Tools.Logger
{
    /// <summary>
    /// The configuration of logger
    /// </summary>
    public class LogConfig
    {
        public static LogConfig Config { get; } = new LogConfig();

        public string TimeFormat { get; set; } = @"HH:mm:ss:ffff";

        public string DateFormat { get; set; } = @"yyyy-MM-dd";

        /// <summary>
        /// Private constructor
        /// </summary>
        private LogConfig() { }

        private string _logFile;

        public string LogFile
        {
            get => _logFile;
            set
            {
                _logFile = value;
                var folder = Path.GetDirectoryName(_logFile);

                // GetDirectoryName returns null for a root path, so the writer keeps its previous
                // file.
                if (folder == null) return;

                // An empty folder means a bare file name relative to the working directory, which
                // needs no folder to be created.
                if (folder.Length > 0 && !Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                // The logger switches to the new file straight away; later lines go there.
                InternalLogger.Logger.SetFile(_logFile);
            }
        }

        public void CreateLogFile(string dir)
        {
            var date = DateTime.Now.ToString(DateFormat);
            int pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            // With process id 4120, the name becomes GoujianwuAddinLog-[date]-[4120].log, so
            // concurrent processes write to separate files.
            LogFile = Path.Combine(dir, $"GoujianwuAddinLog-[{date}]-[{pid}].log");
        }
    }
}
