/*
 * Runs work on the WPF application's UI thread. The work runs directly when the caller already has
 * access, and otherwise goes through Application.Current.Dispatcher. Each method catches any
 * exception, passes it to the Error extension, and returns false or default(T) instead of
 * throwing.
 */
using System;
using System.Windows;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;

namespace Braletor.Goujianwu.Upgrade.Services
{
    class DispatcherService : IDispatcherService
    {
        public bool CheckAccess()
        {
            try
            {
                // Outside a WPF application Application.Current is null. The resulting exception
                // is caught here, so the method returns false.
                return Application.Current.CheckAccess();
            }
            catch (Exception e)
            {
                this.Error(e);
                return false;
            }
        }

        public void DispatcherInvoke(Action action)
        {
            try
            {
                if (Application.Current.CheckAccess())
                    action?.Invoke();
                else
                    Application.Current.Dispatcher?.Invoke(action);
            }
            catch (Exception e)
            {
                this.Error(e);
            }
        }

        public T DispatcherInvoke<T>(Func<T> func)
        {
            try
            {
                if (Application.Current.CheckAccess())
                    return func != null ? func.Invoke() : default(T);
                var dispatcher = Application.Current.Dispatcher;
                return dispatcher != null ? dispatcher.Invoke(func) : default(T);
            }
            catch (Exception e)
            {
                this.Error(e);
                return default(T);
            }
        }
    }
}
