/*
 * Maps bools to Visibility for single and multi-value bindings, and an optional "True"/"False"
 * parameter swaps the outcome. False maps to Collapsed, so the element gives up its layout space,
 * and any exception also yields Collapsed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Braletor.JalneBex.Goujianwu.UI.Converters
{
    internal class BooleanVisibilityConverter2 : IValueConverter, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Without a parameter this parses "False"; a parameter that bool.Parse rejects
                // throws, and the catch returns Collapsed.
                var invert = bool.Parse((parameter != null ? parameter.ToString() : (string) null) ?? "False");
                // Non-bool entries are filtered out before All; with none left, All returns true,
                // so the element shows as Visible unless inverted.
                return values.OfType<bool>().ToList().All(b => b)
                    ? invert ? Visibility.Collapsed : Visibility.Visible
                    : invert ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception)
            {
                return Visibility.Collapsed;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var invert = bool.Parse((parameter != null ? parameter.ToString() : (string) null) ?? "False");
                // Unboxing a null or non-bool value throws and ends as Collapsed.
                return (bool) value ? invert ? Visibility.Collapsed : Visibility.Visible :
                                  invert ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception)
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return (Visibility) value == Visibility.Visible;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
