/*
 * Runs work on the Autodesk ribbon's dispatcher thread, directly when the caller already has
 * access and otherwise through a blocking Dispatcher.Invoke. Exceptions are logged through the
 * inherited Error method instead of being rethrown.
 */
using System;
using Autodesk.Windows;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.RalreNix.Services
{
    internal class DispatcherService : LogObject, IDispatcherService
    {
        public bool CheckAccess()
        {
            // A missing dispatcher yields false instead of an exception.
            return ComponentManager.Ribbon.Dispatcher?.CheckAccess() ?? false;
        }

        public void DispatcherInvoke(Action action)
        {
            try
            {
                // With no dispatcher, the action is skipped without logging.
                if (ComponentManager.Ribbon.Dispatcher != null)
                    if (CheckAccess())
                        action?.Invoke();
                    else
                        ComponentManager.Ribbon.Dispatcher.Invoke(action);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        public T DispatcherInvoke<T>(Func<T> func)
        {
            try
            {
                if (ComponentManager.Ribbon.Dispatcher != null)
                    return CheckAccess()
                        ? func == null ? default(T) : func()
                        : ComponentManager.Ribbon.Dispatcher.Invoke(func);
                // Callers get default here, such as 0 for int, the same as after a caught
                // exception.
                return default(T);
            }
            catch (Exception e)
            {
                Error(e);
                return default(T);
            }
        }
    }
}
