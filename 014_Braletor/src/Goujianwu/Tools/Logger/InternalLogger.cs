using System;
using System.IO;

namespace Braletor.Goujianwu.Tools.Logger
{
    /// <summary>
    /// The internal logger to handle any operation related to logging
    /// </summary>
    /// <remarks>All operations are output to console, and to the log file once one is set</remarks>
    internal class InternalLogger : IDisposable
    {
        internal static InternalLogger Logger { get; } = new InternalLogger();

        private readonly object _lock = new object();

        private StreamWriter _writer;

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
            lock (_lock)
            {
                if (_writer == null) return;
                _writer.WriteLine(text);
                // Flushed on every line so the file stays complete if the host process ends without
                // disposing.
                _writer.Flush();
            }
        }

        /// <summary>
        /// Set the log file for writer
        /// </summary>
        /// <param name="fileName">File name</param>
        internal void SetFile(string fileName)
        {
            lock (_lock)
            {
                // The file is overwritten rather than appended, and stays readable while written.
                _writer?.Dispose();
                _writer = new StreamWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite));
            }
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
                lock (_lock)
                {
                    _writer?.Dispose();
                    _writer = null;
                }
            }

            _disposed = true;
        }
        #endregion
    }
}
