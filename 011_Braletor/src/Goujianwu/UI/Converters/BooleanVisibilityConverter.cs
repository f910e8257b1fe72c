/*
 * Maps bools to Visibility for single and multi-value bindings, and an optional "True"/"False"
 * parameter swaps the outcome. False maps to Hidden, so the element keeps its layout space, and
 * any exception during conversion yields Collapsed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Braletor.Goujianwu.UI.Converters
{
    internal class BooleanVisibilityConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A missing parameter counts as "False"; text that bool.Parse rejects throws and
                // lands in the catch, giving Collapsed.
                var invert = bool.Parse((parameter != null ? parameter.ToString() : (string) null) ?? "False");
                // Non-bool entries are dropped before All, and an empty remainder counts as true,
                // which gives Visible when not inverted.
                return values.OfType<bool>().ToList().All(b => b)
                    ? invert ? Visibility.Hidden : Visibility.Visible
                    : invert ? Visibility.Visible : Visibility.Hidden;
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
                // A null or non-bool value fails the unbox and falls through to Collapsed.
                return (bool) value ? invert ? Visibility.Hidden : Visibility.Visible :
                                  invert ? Visibility.Visible : Visibility.Hidden;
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
                // Only Visible reads back as true; a null or non-Visibility value throws and
                // returns false.
                return (Visibility) value == Visibility.Visible;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
