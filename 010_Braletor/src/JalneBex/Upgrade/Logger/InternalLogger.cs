/*
 * Process-wide singleton that prints each log line to the console and appends it to a file. The
 * file writer is opened lazily from LogConfig.Config.LogFile on the first Log call, unless SetFile
 * has already set one. Dispose closes whichever writer is current at that moment.
 */
using System;
using System.IO;

namespace Braletor.JalneBex.Upgrade.Logger
{
    internal class InternalLogger : IDisposable
    {
        internal static InternalLogger Logger { get; } = new InternalLogger();

        private StreamWriter _writer;
        private bool _disposed;

        private InternalLogger()
        {
        }

        /// <summary>
        /// The path must be set before the first Log call, or the StreamWriter constructor receives
        /// null and throws.
        /// </summary>
        private StreamWriter Writer => _writer ?? (_writer = new StreamWriter(LogConfig.Config.LogFile));

        internal void Log(string text)
        {
            Console.WriteLine(text);
            Writer.WriteLine(text);
            // Flushing after every line keeps the file current even if the process ends without
            // Dispose.
            Writer.Flush();
        }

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
            {
                return;
            }

            if (disposing)
            {
                _writer?.Dispose();
            }

            _disposed = true;
        }
    }
}
