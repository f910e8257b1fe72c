/*
 * A single process-wide sink that prints each finished line to the console and also writes it to a
 * file. The file writer is opened lazily from LogConfig.Config.LogFile on first use. When
 * LogConfig gets a new path, it calls SetFile to replace the writer.
 */
using System;
using System.IO;

namespace Braletor.Goujianwu.Upgrade.Logger
{
    class InternalLogger : IDisposable
    {
        internal static InternalLogger Logger { get; } = new InternalLogger();

        /// <summary>
        /// If no path has been set before the first Log call, LogConfig.Config.LogFile is null and
        /// the StreamWriter constructor throws.
        /// </summary>
        private StreamWriter Writer => _writer ?? (_writer = new StreamWriter(LogConfig.Config.LogFile));

        private StreamWriter _writer;

        private bool _disposed;

        private InternalLogger()
        {
        }

        internal void Log(string text)
        {
            Console.WriteLine(text);

            Writer.WriteLine(text);
            // Flushing after every line keeps the file current even if the process ends without
            // Dispose.
            Writer.Flush();
        }

        /// <summary>
        /// 设置文件
        /// </summary>
        internal void SetFile(string fileName)
        {
            _writer = new StreamWriter(fileName);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
                _writer?.Dispose();
            _disposed = true;
        }
    }
}
