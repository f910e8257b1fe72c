/*
 * Caches one ILog per type T, so repeated requests for the same type return the same Logger<T>
 * instance.
 */
using System;
using System.Collections.Generic;

namespace Braletor.Goujianwu.Upgrade.Logger
{
    internal class LogManager
    {
        internal static readonly LogManager Manager = new LogManager();

        private Dictionary<Type, ILog> Loggers { get; }

        private LogManager()
        {
            Loggers = new Dictionary<Type, ILog>();
        }

        internal ILog GetLogger<T>(LogFormat format) where T : class
        {   
            var type = typeof(T);
            // The format only matters on the first request for T. Later calls return the cached
            // logger and ignore whatever format they pass.
            if (!Loggers.ContainsKey(type))
                Loggers.Add(type, new Logger<T>(format));
            return Loggers[type];
        }

        internal ILog GetLogger<T>() where T : class
        {
            var type = typeof(T);
            if (!Loggers.ContainsKey(type))
                Loggers.Add(type, new Logger<T>(null));
            return Loggers[type];
        }
    }
}
