using System;
using System.IO;

namespace Braletor.JalneBex.Goujianwu.Revit.Addin.Logger
{
    /// <summary>
    /// The internal logger to handle any operation related to logging as long as the log file exists
    /// </summary>
    /// <remarks>All operations will be both output to console and log file</remarks>
    internal class InternalLogger : IDisposable
    {
        internal static InternalLogger Logger { get; } = new InternalLogger();

        private StreamWriter _writer;

        /// <summary>
        /// Opened lazily from the configured path; throws if no log file was set before the first
        /// Log call.
        /// </summary>
        private StreamWriter Writer => _writer ?? (_writer = new StreamWriter(LogConfig.Config.LogFile));

        /// <summary>
        /// Private constructor
        /// </summary>
        private InternalLogger() { }

        /// <summary>
        /// The logger content will be output to console and log file
        /// </summary>
        /// <param name="text">The content to be logged</param>
        internal void Log(string text)
        {
            Console.WriteLine(text);
            Writer.WriteLine(text);
            // Flushed on every line so the file stays complete if the host process ends without
            // disposing.
            Writer.Flush();
        }

        /// <summary>
        /// Set the log file for writer
        /// </summary>
        /// <param name="fileName">File name</param>
        internal void SetFile(string fileName)
        {
            // The previous writer is replaced without being disposed, and the file is overwritten
            // rather than appended.
            _writer = new StreamWriter(fileName);
        }

        #region IDisposable Support

        private bool _disposed; // To detect redundant calls

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clean managed object
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                _writer?.Dispose();
            }

            _disposed = true;
        }
        #endregion
    }
}
