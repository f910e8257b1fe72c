/*
 * Attached properties that let XAML drive and observe mouse state on any FrameworkElement.
 * Enabling MonitorMouse hooks mouse-down, mouse-move and focus events whose handlers write the
 * pressed button, click count, position and a capture flag into MouseButton, MouseClicks,
 * MousePosition and IsMouseCaptured, all two-way by default so bound sources receive them.
 * IsMouseCaptured's own callback then captures or releases the mouse, so focus drives capture.
 * PreventBubble hooks mouse-down handlers that mark events handled while its value is true.
 */
using System.Windows;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.Services
{
    public class MouseService
    {
        #region Fields

        /// <summary>
        /// Setting this to true captures the mouse on the element. Setting it to false releases
        /// the capture.
        /// </summary>
        public static readonly DependencyProperty IsMouseCapturedProperty = DependencyProperty.RegisterAttached(
            "IsMouseCaptured",
            typeof(bool),
            typeof(MouseService),
            new FrameworkPropertyMetadata(
                false,
                (o, e) =>
                {
                    // The callback fires only when the value actually changes, so setting true
                    // twice captures once; true captures, and any other value on a
                    // FrameworkElement releases.
                    if (o is FrameworkElement fe && (bool)e.NewValue)
                    {
                        fe.CaptureMouse();
                    }
                    else if (o is FrameworkElement fe2)
                    {
                        fe2.ReleaseMouseCapture();
                    }
                })
            {
                // With a two-way binding, SetValue calls from the focus handlers flow back to the
                // bound source instead of replacing the binding.
                BindsTwoWayByDefault = true
            });

        /// <summary>
        /// Registered without metadata, so it has no change callback and an unset element reads as
        /// false.
        /// </summary>
        public static readonly DependencyProperty IgnoreMouseClickWhenModalWindowPopupProperty = DependencyProperty.RegisterAttached(
            "IgnoreMouseClickWhenModalWindowPopup",
            typeof(bool),
            typeof(MouseService));

        /// <summary>
        /// Nullable with a null default so that any explicit value, including false, counts as a
        /// change and runs the hook-up callback.
        /// </summary>
        public static readonly DependencyProperty PreventBubbleProperty = DependencyProperty.RegisterAttached(
            "PreventBubble",
            typeof(bool?),
            typeof(MouseService),
            new PropertyMetadata(
                null,
                (o, e) =>
                {
                    // Removing each handler before adding it keeps one subscription per event
                    // however often the value changes, e.g. true, then false, then true still
                    // leaves one each; the handlers read the flag at event time, so later values
                    // take effect without re-hooking.
                    if (o is FrameworkElement fe && e.NewValue != null)
                    {
                        fe.MouseLeftButtonDown -= Element_MouseLeftButtonDown;
                        fe.MouseLeftButtonDown += Element_MouseLeftButtonDown;
                        fe.MouseDown -= Element_MouseDown;
                        fe.MouseDown += Element_MouseDown;
                    }
                }));

        public static readonly DependencyProperty MonitorMouseProperty = DependencyProperty.RegisterAttached(
            "MonitorMouse",
            typeof(bool),
            typeof(MouseService),
            new PropertyMetadata(
                false,
                (o, e) =>
                {
                    if (o is FrameworkElement fe && (bool)e.NewValue)
                    {
                        // Presses record button and click count, moves record position, and focus
                        // changes toggle IsMouseCaptured, whose callback captures or releases the
                        // mouse.
                        fe.MouseDown += MonitorMouseDown;
                        fe.MouseMove += MonitorMouseMove;
                        fe.LostFocus += MonitorMouseLostFocus;
                        fe.GotFocus += MonitorMouseGotFocus;
                    }
                    else if (o is FrameworkElement fe2)
                    {
                        fe2.MouseDown -= MonitorMouseDown;
                        fe2.MouseMove -= MonitorMouseMove;
                    }
                }));

        /// <summary>
        /// No default is given, so it reads as Point (0,0) until the first monitored move.
        /// </summary>
        public static readonly DependencyProperty MousePositionProperty = DependencyProperty.RegisterAttached(
            "MousePosition",
            typeof(Point),
            typeof(MouseService),
            new FrameworkPropertyMetadata
            {
                BindsTwoWayByDefault = true
            });

        /// <summary>
        /// Unset, it reads as the enum's zero value, Left, until a monitored press.
        /// </summary>
        public static readonly DependencyProperty MouseButtonProperty = DependencyProperty.RegisterAttached(
            "MouseButton",
            typeof(MouseButton),
            typeof(MouseService),
            new FrameworkPropertyMetadata
            {
                BindsTwoWayByDefault = true
            });

        /// <summary>
        /// Holds ClickCount of the latest press, e.g. 2 on the second press of a double click, and
        /// 0 before any press.
        /// </summary>
        public static readonly DependencyProperty MouseClicksProperty = DependencyProperty.RegisterAttached(
            "MouseClicks",
            typeof(int),
            typeof(MouseService),
            new FrameworkPropertyMetadata
            {
                BindsTwoWayByDefault = true
            });
        #endregion Fields

        #region Methods

        public static bool GetIgnoreMouseClickWhenModalWindowPopup(DependencyObject obj)
        {
            return (bool)obj.GetValue(IgnoreMouseClickWhenModalWindowPopupProperty);
        }

        public static void SetIgnoreMouseClickWhenModalWindowPopup(DependencyObject obj, bool value)
        {
            obj.SetValue(IgnoreMouseClickWhenModalWindowPopupProperty, value);
        }

        public static bool GetIsMouseCaptured(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseCapturedProperty);
        }

        public static void SetIsMouseCaptured(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseCapturedProperty, value);
        }

        public static bool GetMonitorMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(MonitorMouseProperty);
        }

        public static void SetMonitorMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(MonitorMouseProperty, value);
        }

        public static MouseButton GetMouseButton(DependencyObject obj)
        {
            return (MouseButton)obj.GetValue(MouseButtonProperty);
        }

        public static void SetMouseButton(DependencyObject obj, MouseButton value)
        {
            obj.SetValue(MouseButtonProperty, value);
        }

        public static int GetMouseClicks(DependencyObject obj)
        {
            return (int)obj.GetValue(MouseClicksProperty);
        }

        public static void SetMouseClicks(DependencyObject obj, int value)
        {
            obj.SetValue(MouseClicksProperty, value);
        }

        public static Point GetMousePosition(DependencyObject obj)
        {
            return (Point)obj.GetValue(MousePositionProperty);
        }

        public static void SetMousePosition(DependencyObject obj, Point value)
        {
            obj.SetValue(MousePositionProperty, value);
        }

        public static bool GetPreventBubble(DependencyObject obj)
        {
            // Maps the null default to false, so an element never given a value reads as not
            // preventing bubbling.
            return (bool?)obj.GetValue(PreventBubbleProperty) ?? false;
        }

        public static void SetPreventBubble(DependencyObject obj, bool value)
        {
            // Storing even false replaces null, which runs the PreventBubble callback and hooks
            // the handlers.
            obj.SetValue(PreventBubbleProperty, value);
        }

        private static void Element_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                // Handled true stops the routed event from reaching ancestor handlers that are not
                // registered to see handled events.
                e.Handled = GetPreventBubble(element);
            }
        }

        private static void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                // Same rule for the left-button event, which has its own subscription.
                e.Handled = GetPreventBubble(element);
            }
        }

        private static void MonitorMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                // ChangedButton is the button whose press raised the event.
                SetMouseButton(fe, e.ChangedButton);
                SetMouseClicks(fe, e.ClickCount);
            }
        }

        private static void MonitorMouseGotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                // Writing true runs the IsMouseCaptured callback, which calls CaptureMouse on this
                // element.
                SetIsMouseCaptured(fe, true);
            }
        }

        private static void MonitorMouseLostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                // Writing false runs the same callback, which releases the capture.
                SetIsMouseCaptured(fe, false);
            }
        }

        private static void MonitorMouseMove(object sender, MouseEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                // Position is relative to the element, so (0,0) is its top-left corner.
                SetMousePosition(fe, e.GetPosition(fe));
            }
        }
        #endregion Methods
    }
}
