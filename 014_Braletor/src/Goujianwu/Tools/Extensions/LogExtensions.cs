using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Tools.Extensions
{
    public static class LogExtensions
    {
        /// <summary>
        /// Logs an error under the logger of the object's own type, for classes that are no LogObject.
        /// </summary>
        public static void Error(this object source, object message)
        {
            LogManager.Manager.GetLogger(source.GetType()).Error(message);
        }
    }
}
