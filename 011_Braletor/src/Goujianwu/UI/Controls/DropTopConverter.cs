/*
 * Turns several bound numbers into a margin whose only non-zero side is the top, set to their
 * product; converting back returns null.
 */
namespace Braletor.Goujianwu.UI.Controls
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    public class DropTopConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
                              CultureInfo culture)
        {
            return new Thickness(
                0,
                values.Select<object, double>(System.Convert.ToDouble)
                    .Aggregate(1.0, (v, r) => v * r),
                0,
                0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
