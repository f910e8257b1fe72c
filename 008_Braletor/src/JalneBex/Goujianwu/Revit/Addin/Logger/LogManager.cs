using System;
using System.Collections.Generic;

namespace Braletor.JalneBex.Goujianwu.Revit.Addin.Logger
{
    /// <summary>
    /// Manage the loggers, each class has one distinct logger
    /// </summary>
    internal class LogManager
    {
        /// <summary>
        /// The singleton instance of current manager
        /// </summary>
        internal static readonly LogManager Manager = new LogManager();

        /// <summary>
        /// Private constructor
        /// </summary>
        private LogManager()
        {
            Loggers = new Dictionary<Type, ILog>();
        }

        /// <summary>
        /// A pool of <see cref="ILog"/>
        /// </summary>
        /// <remarks>
        /// Each generic annotated class <see cref="Type"/> indicates one <see cref="ILog"/>
        /// </remarks>
        private Dictionary<Type, ILog> Loggers { get; }

        /// <summary>
        /// Get a <see cref="ILog"/> which logs the content of the specified annotated <see cref="Type"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="format"><see cref="LogFormat"/></param>
        /// <returns><see cref="ILog"/></returns>
        internal ILog GetLogger<T>(LogFormat format) where T : class
        {
            // Only the first format asked for a type is kept; later calls with another format get
            // the cached logger.
            var type = typeof(T);

            // The dictionary has no lock, so concurrent first calls for one type can collide;
            // AssemblyLoader calls this under its own lock.
            if (!Loggers.ContainsKey(type))
                Loggers.Add(type, new Logger<T>(format));

            return Loggers[type];
        }

        /// <summary>
        /// Get a <see cref="ILog"/> with default <see cref="LogFormat"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        internal ILog GetLogger<T>() where T : class
        {
            var type = typeof(T);

            if (!Loggers.ContainsKey(type))
                Loggers.Add(type, new Logger<T>(null));

            return Loggers[type];
        }
    }
}
