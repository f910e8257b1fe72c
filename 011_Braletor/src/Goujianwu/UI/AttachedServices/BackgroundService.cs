/*
 * Declares three attached Brush properties so any element can carry separate background brushes
 * for normal, active and disabled states. Each Get/Set pair only reads or writes that value on the
 * given object. Nothing here applies the brushes; a style or template has to read them before they
 * have any visible effect.
 */
using System.Windows;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.AttachedServices
{
    class BackgroundService
    {
        /// <summary>
        /// No metadata is given, so an element that never set one of these brushes reads back null.
        /// </summary>
        public static readonly DependencyProperty BackgroundActiveProperty = DependencyProperty.RegisterAttached("BackgroundActive", typeof(Brush), typeof(BackgroundService));
        public static readonly DependencyProperty BackgroundDisabledProperty = DependencyProperty.RegisterAttached("BackgroundDisabled", typeof(Brush), typeof(BackgroundService));
        public static readonly DependencyProperty BackgroundNormalProperty = DependencyProperty.RegisterAttached("BackgroundNormal", typeof(Brush), typeof(BackgroundService));
    
        public static Brush GetBackgroundActive(DependencyObject obj)
        {
            return (Brush)obj.GetValue(BackgroundActiveProperty);
        }

        public static void SetBackgroundActive(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundActiveProperty, value);
        }

        public static Brush GetBackgroundDisabled(DependencyObject obj)
        {
            return (Brush)obj.GetValue(BackgroundDisabledProperty);
        }

        public static void SetBackgroundDisabled(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundDisabledProperty, value);
        }

        public static Brush GetBackgroundNormal(DependencyObject obj)
        {
            return (Brush)obj.GetValue(BackgroundNormalProperty);
        }

        public static void SetBackgroundNormal(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundNormalProperty, value);
        }
    }
}
