/*
 * Converts between radians and degrees in both binding directions; a "True" parameter swaps which
 * way each direction converts.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Braletor.JalneBex.Goujianwu.UI.Converters
{
    internal class RadDegConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var invert = bool.Parse((parameter != null ? parameter.ToString() : null) ?? "False");
            var rad = (double) value;
            // By default π becomes 180; with invert, 180 becomes π. A non-double value fails the
            // unbox.
            return invert ? DegToRad(rad) : RadToDeg(rad);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var invert = bool.Parse((parameter != null ? parameter.ToString() : null) ?? "False");
            var rad = (double)value;
            // ConvertBack undoes Convert under the same parameter, so 180 returns to π by default.
            return invert ? RadToDeg(rad) : DegToRad(rad);
        }

        private double RadToDeg(double rad)
        {
            return rad / Math.PI * 180;
        }

        private double DegToRad(double deg)
        {
            return deg / 180 * Math.PI;
        }
    }
}
