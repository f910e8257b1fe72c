/*
 * Stores a Window on any DependencyObject as the attached HostingWindow property, which has no
 * change callback, so GetHostingWindow returns null until it is set.
 */
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.DependencyProperties
{
    public class UserControlProperty
    {
        public static Window GetHostingWindow(DependencyObject obj)
        {
            return obj.GetValue(HostingWindowProperty) as Window;
        }

        public static void SetHostingWindow(DependencyObject obj, Window window)
        {
            obj.SetValue(HostingWindowProperty, window);
        }

        public static DependencyProperty HostingWindowProperty = DependencyProperty.RegisterAttached("HostingWindow", typeof(Window), typeof(UserControlProperty));
    }
}
