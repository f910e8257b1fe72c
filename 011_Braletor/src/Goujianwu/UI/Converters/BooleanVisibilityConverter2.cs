/*
 * Maps booleans to WPF Visibility for both single and multi bindings, with a converter parameter
 * of "true" inverting the mapping. Any exception during conversion yields Collapsed rather than
 * propagating to the binding.
 */
#region

using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

#endregion

namespace Braletor.Goujianwu.UI.Converters
{
    internal class BooleanVisibilityConverter2 : IValueConverter, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The parameter is parsed from its string form, so "True" or "false" work, but any
                // other text makes bool.Parse throw and the catch returns Collapsed.
                var param = parameter == null ? false : bool.Parse(parameter.ToString());
                // OfType drops values that are not booleans, and All is true on an empty sequence,
                // so a multi-binding with no boolean inputs counts as all true. For example,
                // {true, false} with no parameter gives Collapsed.
                return values.OfType<bool>().ToList().All(b => true == b) ?
                       param ? Visibility.Collapsed : Visibility.Visible :
                       param ? Visibility.Visible : Visibility.Collapsed;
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
                var param = parameter == null ? false : bool.Parse(parameter.ToString());
                // A null or non-boolean value makes the cast throw, which ends in Collapsed.
                return (bool) value ?
                       param ? Visibility.Collapsed : Visibility.Visible :
                       param ? Visibility.Visible : Visibility.Collapsed;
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
                // The parameter is ignored here, so an inverted binding does not round-trip; only
                // Visible maps back to true.
                return (Visibility) value == Visibility.Visible;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
