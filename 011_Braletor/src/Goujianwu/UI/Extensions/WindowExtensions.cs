using System;
using System.Threading.Tasks;
using System.Windows;

namespace Braletor.Goujianwu.UI.Extensions
{
    public static class WindowExtensions
    {
        /// <summary>
        /// Shows the window, restored if it was minimized, in front.
        /// </summary>
        public static void Display(this Window window)
        {
            window.Show();
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            window.Activate();
        }

        /// <summary>
        /// Shows the window modally, owned by owner when that is shown, once the caller has returned to the
        /// dispatcher; completes with true when the window closes confirmed.
        /// </summary>
        public static Task<bool> ShowDialogAsync(this Window window, Window owner)
        {
            var completion = new TaskCompletionSource<bool>();
            window.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    if (owner != null && owner.IsVisible)
                    {
                        window.Owner = owner;
                    }

                    completion.TrySetResult(window.ShowDialog() == true);
                }
                catch (Exception e)
                {
                    completion.TrySetException(e);
                }
            }));
            return completion.Task;
        }
    }
}
