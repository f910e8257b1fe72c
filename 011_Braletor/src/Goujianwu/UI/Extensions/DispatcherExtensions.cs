using System;
using System.Windows.Threading;

namespace Braletor.Goujianwu.UI.Extensions
{
    public static class DispatcherExtensions
    {
        /// <summary>
        /// Runs the action on the dispatcher's thread at the given priority (at once when already on it);
        /// does nothing once the dispatcher is shutting down.
        /// </summary>
        public static void TryInvoke(this Dispatcher dispatcher, DispatcherPriority priority, Action action)
        {
            if (dispatcher == null || dispatcher.HasShutdownStarted)
            {
                return;
            }

            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action, priority);
            }
        }
    }
}
