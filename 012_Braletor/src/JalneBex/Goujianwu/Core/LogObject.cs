using Braletor.JalneBex.Goujianwu.Tools.Logger;

namespace Braletor.JalneBex.Goujianwu.Core
{
    /// <summary>
    /// Base class that fetches a logger for the concrete runtime type on first use.
    /// </summary>
    public abstract class LogObject
    {
        private ILog _logger;

        protected ILog Logger => _logger ?? (_logger = LogManager.Manager.GetLogger(GetType()));


        protected void Debug(object o)
        {
            // A null argument throws NullReferenceException here. The same applies to Error and
            // Info.
            Logger.Debug(o.ToString());
        }

        protected void Error(object o)
        {
            Logger.Error(o.ToString());
        }

        protected void Info(object o)
        {
            Logger.Info(o.ToString());
        }
    }
}
