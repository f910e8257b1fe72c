/*
 * Singleton cache that hands out one ILog per requested type, creating a Logger<T> on the first
 * request and returning that same instance afterwards.
 */
using System;
using System.Collections.Generic;

namespace Braletor.JalneBex.Upgrade.Logger
{
    internal class LogManager
    {
        internal static readonly LogManager Manager = new LogManager ();

        private LogManager()
        {
            Loggers = new Dictionary<Type, ILog>();
        }
        
        private Dictionary<Type, ILog> Loggers { get; }

        internal ILog GetLogger<T>(LogFormat format) where T : class
        {
            var type = typeof (T);
            // The format only takes effect when the type is first seen; a later call with a
            // different format returns the existing logger unchanged.
            if (!Loggers.ContainsKey(type))
            {
                Loggers.Add(type, new Logger<T>(format));
            }
            return Loggers[type];
        }

        internal ILog GetLogger<T>() where T : class
        {
            var type = typeof (T);
            if (!Loggers.ContainsKey(type))
            {
                // A null format makes the logger fall back to LogFormat.DefaultFormat.
                Loggers.Add(type, new Logger<T>(null));
            }
            return Loggers[type];
        }
    }
}
