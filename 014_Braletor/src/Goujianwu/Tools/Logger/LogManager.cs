using System;
using System.Collections.Concurrent;
using Braletor.Goujianwu.Tools.Logger.Interfaces;

namespace Braletor.Goujianwu.Tools.Logger
{
    /// <summary>
    /// Manage the loggers, each class has one distinct logger
    /// </summary>
    public class LogManager
    {
        /// <summary>
        /// The singleton instance of current manager
        /// </summary>
        public static readonly LogManager Manager = new LogManager();

        /// <summary>
        /// Private constructor
        /// </summary>
        private LogManager()
        {
            Loggers = new ConcurrentDictionary<Type, ILog>();
        }

        /// <summary>
        /// A pool of <see cref="ILog"/>
        /// </summary>
        /// <remarks>
        /// Each annotated class <see cref="Type"/> indicates one <see cref="ILog"/>
        /// </remarks>
        private ConcurrentDictionary<Type, ILog> Loggers { get; }

        /// <summary>
        /// Get a <see cref="ILog"/> which logs the content of the specified annotated <see cref="Type"/>
        /// </summary>
        /// <param name="type">The annotated type</param>
        /// <param name="format"><see cref="LogFormat"/></param>
        /// <returns><see cref="ILog"/></returns>
        internal ILog GetLogger(Type type, LogFormat format)
        {
            // Only the first format asked for a type is kept; later calls with another format get
            // the cached logger.
            return Loggers.GetOrAdd(type, key => new Logger(key, format));
        }

        /// <summary>
        /// Get a <see cref="ILog"/> with default <see cref="LogFormat"/>
        /// </summary>
        public ILog GetLogger(Type type)
        {
            return GetLogger(type, null);
        }

        /// <summary>
        /// Get a <see cref="ILog"/> with default <see cref="LogFormat"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public ILog GetLogger<T>() where T : class
        {
            return GetLogger(typeof(T));
        }
    }
}
