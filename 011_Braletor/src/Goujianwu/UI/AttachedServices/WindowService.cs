/*
 * Provides an attached AllowMove flag that stops the user from moving a Window through the system
 * move command, plus a bubbling ContentRendered routed event with add and remove helpers. Setting
 * AllowMove to false subscribes to the window's SourceInitialized event. Once the native handle
 * exists, a message hook is added to its HwndSource. The hook then marks move requests as handled
 * so the default window procedure never acts on them.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace Braletor.Goujianwu.UI.AttachedServices
{
    public class WindowService
    {
        /// <summary>
        /// The default is true, so the hook is only wired when the flag is set to false on a
        /// Window; other targets are ignored.
        /// </summary>
        public static DependencyProperty AllowMoveProperty = DependencyProperty.RegisterAttached("AllowMove", typeof(bool), typeof(WindowService), new PropertyMetadata(true, (o, e) =>
        {
            if (!(o is Window window))
            {
                return;
            }

            if ((bool) e.NewValue == false)
            {
                window.SourceInitialized +=Window_SourceInitialized;
            }
        }));

        // 注册路由事件
        public static readonly RoutedEvent ContentRenderedEvent = EventManager.RegisterRoutedEvent("ContentRendered", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowService));

        private static void Window_SourceInitialized(object sender, EventArgs e)
        {
            if (!(sender is Window window))
            {
                return;
            }

            var wih = new WindowInteropHelper(window);
            // The handle only exists after SourceInitialized, which is why the hook is added here
            // and not when the property changes.
            HwndSource.FromHwnd(wih.Handle)?.AddHook(WndProc);
        }

        private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WmSyscommand)
            {
                // The low four bits of wParam are masked off so variants of the move command also
                // match, e.g. 0xF012 & 0xFFF0 gives 0xF010.
                if ((wParam.ToInt32() & 0xFFF0) == ScMove)
                {
                    handled = true;
                }
            }
            // Messages other than move leave handled false, so they continue to the normal window
            // procedure.
            return IntPtr.Zero;
        }

        public static bool GetAllowMove(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowMoveProperty);
        }

        public static void SetAllowMove(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowMoveProperty, value);
        }

        // 添加路由事件处理器
        public static void AddContentRenderedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            // Handlers are only attached when the target is a Window; any other object is silently
            // skipped.
            if (d is Window window)
            {
                window.AddHandler(ContentRenderedEvent, handler);
            }
        }

        // 移除路由事件处理器
        public static void RemoveContentRenderedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is Window window)
            {
                window.RemoveHandler(ContentRenderedEvent, handler);
            }
        }

        const int WmSyscommand = 0x0112;
        const int ScMove = 0xF010;
    }
}
