/*
 * Runs work on the WPF application's UI thread and reports whether the caller is already on it. It
 * uses the current Application, or a new one when none exists. When the dispatcher grants access,
 * each call runs its delegate directly; otherwise it marshals the delegate with a synchronous
 * Dispatcher.Invoke. Exceptions are logged and swallowed, so callers get false or default(T)
 * instead of an error.
 */
namespace Braletor.Goujianwu.UI.Services
{
    using Braletor.Goujianwu.Tools.Interfaces;
    using Braletor.Goujianwu.Tools.Logger;
    using System;
    using System.Windows;

    class DispatcherService : LogObject, IDispatcherService
    {
        internal DispatcherService()
        {
            // A new Application is created only when Application.Current is null, which gives this
            // service a dispatcher to marshal onto.
            App = System.Windows.Application.Current ?? new System.Windows.Application();
            AttachedServices.ViewModelLocator.Register();
        }

        private System.Windows.Application App { get; }
        public bool CheckAccess()
        {
            try
            {
                return ReferenceEquals(App.Dispatcher, null) ? false : App.Dispatcher.CheckAccess();
            } catch (Exception ex)
            {
                Error(ex);
                return false;
            }
        }

        public void DispatcherInvoke(Action action)
        {
            try
            {
                if (!ReferenceEquals(App.Dispatcher, null) && App.Dispatcher.CheckAccess())
                {
                    // Running inline on the UI thread avoids a nested Invoke, and a null action
                    // does nothing.
                    action?.Invoke();
                    return;
                }
                (App.Dispatcher)?.Invoke(action);
            } catch (Exception ex)
            {
                Error(ex);
            }
        }

        public T DispatcherInvoke<T>(Func<T> func)
        {
            try
            {
                if (!ReferenceEquals(App.Dispatcher, null) && App.Dispatcher.CheckAccess())
                {
                    return func == null ? default(T) : func.Invoke();
                }
                // Dispatcher.Invoke blocks the calling thread until func has returned on the UI
                // thread.
                return ReferenceEquals(App.Dispatcher, null) ? default(T) : App.Dispatcher.Invoke(func);
            } catch (Exception ex)
            {
                Error(ex);
                return default(T);
            }
        }
    }
}
