/*
 * Each feature is an attached property whose change callback subscribes static handlers. The
 * handlers read their values back from the sender, so the only state is in the attached
 * properties. Right and Bottom turn screen-edge offsets into Left and Top when they change, and
 * again once on Loaded if they were set earlier. HideOnClosing cancels Closing and hides the
 * window instead. IsMonitoring on a PasswordBox refreshes IsCapsLocked from the Win32 keyboard
 * state after each Caps Lock key-up.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;

namespace Braletor.Goujianwu.UI.DependencyProperties
{
    /// <summary>
    /// Attached properties for placing a window by its distance from the primary screen's right and
    /// bottom edges, for hiding a window instead of closing it, and for reporting caps lock on a
    /// PasswordBox.
    /// </summary>
    class WindowProperty
    {
        /// <summary>
        /// Win32 call that fills a 256-byte array with the state of every virtual key.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetKeyboardState")]
        public static extern int GetKeyboardState(byte[] pbKeyState);
        /// <summary>
        /// No default is given, so it reads false until the first Caps Lock key-up in a monitored
        /// PasswordBox; it is not read when monitoring starts.
        /// </summary>
        public static DependencyProperty IsCapsLockedProperty =
            DependencyProperty.RegisterAttached("IsCapsLocked",
                typeof(bool),
                typeof(WindowProperty), new UIPropertyMetadata());
        public static readonly DependencyProperty IsMonitoringProperty =
           DependencyProperty.RegisterAttached("IsMonitoring",
               typeof(bool),
               typeof(WindowProperty),
               new UIPropertyMetadata(false, OnIsMonitoringChanged));
        public static DependencyProperty RightProperty =
            DependencyProperty.RegisterAttached("Right",
              typeof(double),
              typeof(WindowProperty),
              new UIPropertyMetadata((o, e) =>
              {
                  var window = o as Window;
                  if (window != null)
                  {
                      // Example: a 1920-wide screen, Right 20 and a 300-wide window give Left
                      // 1600. ActualWidth is 0 before layout, so a value set earlier is applied
                      // again once the window has loaded; the position is not recomputed
                      // when the size changes.
                      window.Left = SystemParameters.PrimaryScreenWidth - (double)e.NewValue - window.ActualWidth;
                      if (!window.IsLoaded)
                      {
                          // Removing the handler before adding it keeps a single pending handler
                          // when Right changes several times before load.
                          window.Loaded -= Window_LoadedRight;
                          window.Loaded += Window_LoadedRight;
                      }
                  }

              }));

        public static DependencyProperty BottomProperty =
            DependencyProperty.RegisterAttached("Bottom",
              typeof(double),
              typeof(WindowProperty),
              new UIPropertyMetadata((o, e) =>
              {
                  var window = o as Window;
                  if (window != null)
                  {
                      // Same calculation vertically; for example, a 1080-high screen, Bottom 40
                      // and a 200-high window give Top 840.
                      window.Top = SystemParameters.PrimaryScreenHeight - (double)e.NewValue - window.ActualHeight;
                      if (!window.IsLoaded)
                      {
                          window.Loaded -= Window_LoadedBottom;
                          window.Loaded += Window_LoadedBottom;
                      }
                  }
              }));
        /// <summary>
        /// Runs once: it unsubscribes itself, then applies the current Right value again now that
        /// ActualWidth is known.
        /// </summary>
        private static void Window_LoadedRight(object sender, RoutedEventArgs e)
        {
            var window = (Window)sender;
            window.Loaded -= Window_LoadedRight;
            window.Left = SystemParameters.PrimaryScreenWidth - GetRight(window) - window.ActualWidth;
        }

        private static void Window_LoadedBottom(object sender, RoutedEventArgs e)
        {
            var window = (Window)sender;
            window.Loaded -= Window_LoadedBottom;
            window.Top = SystemParameters.PrimaryScreenHeight - GetBottom(window) - window.ActualHeight;
        }

        public static double GetBottom(DependencyObject obj)
        {
            return (double)obj.GetValue(BottomProperty);
        }

        public static void SetBottom(DependencyObject obj, double bottom)
        {
            obj.SetValue(BottomProperty, bottom);
        }

        public static bool GetIsCapsLocked(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsCapsLockedProperty);
        }

        public static void SetIsCapsLocked(DependencyObject obj, bool value)
        {
            obj.SetValue(IsCapsLockedProperty, value);
        }

        /// <summary>
        /// Only a PasswordBox is handled; on any other element the value is stored but does
        /// nothing.
        /// </summary>
        private static void OnIsMonitoringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pb = d as PasswordBox;
            if (pb == null)
                return;

            if ((bool)e.NewValue)
            {
                pb.KeyUp += Pb_KeyUp;
            }
            else
            {
                pb.KeyUp -= Pb_KeyUp;
            }
        }

        public static bool GetIsMonitoring(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMonitoringProperty);
        }

        public static void SetIsMonitoring(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMonitoringProperty, value);
        }
        /// <summary>
        /// Reads the whole keyboard state on each call. Index 20 is the Caps Lock virtual key,
        /// whose low bit is the toggle and high bit is the pressed state, so the test is true when
        /// Caps Lock is on and the key is not held down.
        /// </summary>
        public static bool CapsLockStatus
        {
            get
            {
                byte[] keys = new byte[256];
                GetKeyboardState(keys);
                return (keys[20] == 1);
            }

        }

        private static void Pb_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }

            switch (e.Key)
            {
                case System.Windows.Input.Key.CapsLock:
                    // Read on key-up, after the press has changed the toggle; Caps Lock switched
                    // while the box has no focus is not seen until the next Caps Lock key-up in
                    // it.
                    SetIsCapsLocked(passwordBox,CapsLockStatus);
                    break;

                default:
                    e.Handled = false;
                    break;
            }
        }

        /// <summary>
        /// True makes closing the window hide it instead, so the same window can be shown again.
        /// </summary>
        public static readonly DependencyProperty HideOnClosingProperty =
            DependencyProperty.RegisterAttached("HideOnClosing",
                typeof(bool),
                typeof(WindowProperty),
                new UIPropertyMetadata(false, (o, e) =>
                {
                    var window = o as Window;
                    if (window == null)
                    {
                        return;
                    }

                    // Unsubscribing first means true never adds the handler twice, and false
                    // leaves no handler.
                    window.Closing -= HideOnClosing_Closing;
                    if ((bool)e.NewValue)
                    {
                        window.Closing += HideOnClosing_Closing;
                    }
                }));

        public static bool GetHideOnClosing(DependencyObject obj)
        {
            return (bool)obj.GetValue(HideOnClosingProperty);
        }

        public static void SetHideOnClosing(DependencyObject obj, bool value)
        {
            obj.SetValue(HideOnClosingProperty, value);
        }

        /// <summary>
        /// While the property is true, Close never ends the window: the close is cancelled and the
        /// window is only hidden, so the same instance can be shown again.
        /// </summary>
        private static void HideOnClosing_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            ((Window)sender).Hide();
        }

        public static double GetRight(DependencyObject obj)
        {
            return (double)obj.GetValue(RightProperty);
        }

        public static void SetRight(DependencyObject obj, double right)
        {
            obj.SetValue(RightProperty, right);
        }
    }
}
