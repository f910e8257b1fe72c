/*
 * Base class that gives subclasses a logger, plus helpers that log an object's ToString text.
 */
using Braletor.JalneBex.Goujianwu.Tools.Logger;

namespace Braletor.JalneBex.Goujianwu.UI.Entities
{
    public abstract class LogObject
    {
        ILog _logger;
        protected ILog Logger
        {
            // The logger is created on first use and cached; GetType() gives the runtime subclass,
            // so each derived type gets its own logger.
            get { return _logger ?? (_logger = LogManager.Manager.GetLogger(GetType())); }
        }

        protected void Error(object o)
        {
            // A null argument throws NullReferenceException here, and likewise in Info and Debug.
            Logger.Error(o.ToString());
        }

        protected void Info(object o)
        {
            Logger.Info(o.ToString());
        }

        protected void Debug(object o)
        {
            Logger.Debug(o.ToString());
        }
    }
}
