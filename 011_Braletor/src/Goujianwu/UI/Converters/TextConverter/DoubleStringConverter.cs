using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Braletor.Goujianwu.UI.Converters.TextConverter
{
    /// <summary>
    /// Shows a double as text and reads it back from the text; text that is no double leaves the bound value unchanged.
    /// </summary>
    public class DoubleStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double number ? number.ToString(culture) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return double.TryParse(value as string, NumberStyles.Float, culture, out var number) ? (object)number : DependencyProperty.UnsetValue;
        }
    }
}
