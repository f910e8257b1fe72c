using System;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.Logger.Interfaces;

namespace Braletor.Goujianwu.Tools.Logger
{
    /// <summary>
    /// Base class that fetches a logger for the type given by GetLogType on first use.
    /// </summary>
    public abstract class LogObject : ContainerObject
    {
        private ILog _logger;

        protected ILog Logger => _logger ?? (_logger = LogManager.Manager.GetLogger(GetLogType()));

        /// <summary>
        /// The type entries are written under; the concrete runtime type unless overridden.
        /// </summary>
        protected virtual Type GetLogType()
        {
            return GetType();
        }

        protected void Debug(object o)
        {
            Logger.Debug(o);
        }

        protected void Error(object o)
        {
            Logger.Error(o);
        }

        protected void Info(object o)
        {
            Logger.Info(o);
        }
    }
}
