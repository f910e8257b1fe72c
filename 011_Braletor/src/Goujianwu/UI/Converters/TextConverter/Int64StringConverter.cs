using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Braletor.Goujianwu.UI.Converters.TextConverter
{
    /// <summary>
    /// Shows a long as text and reads it back from the text; text that is no long leaves the bound value unchanged.
    /// </summary>
    public class Int64StringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is long number ? number.ToString(culture) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return long.TryParse(value as string, NumberStyles.Integer, culture, out var number) ? (object)number : DependencyProperty.UnsetValue;
        }
    }
}
