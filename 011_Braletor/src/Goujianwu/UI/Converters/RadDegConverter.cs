/*
 * Converts angles for bindings: Convert turns radians into degrees and ConvertBack turns degrees
 * into radians, and a parameter of "true" swaps both directions. For example, Math.PI becomes 180.
 */
#region

using System;
using System.Globalization;
using System.Windows.Data;

#endregion

namespace Braletor.Goujianwu.UI.Converters
{
    internal class RadDegConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var param = parameter == null ? false : bool.Parse(parameter.ToString());
            // This unboxes, so a boxed int or a null value throws instead of converting.
            var v = (double) value;
            return param ? this.DegToRad(v) : this.RadToDeg(v);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var param = parameter == null ? false : bool.Parse(parameter.ToString());
            var v = (double) value;
            return param ? this.RadToDeg(v) : this.DegToRad(v);
        }

        private double DegToRad(double deg)
        {
            return deg / 180 * Math.PI;
        }

        private double RadToDeg(double rad)
        {
            return rad / Math.PI * 180;
        }
    }
}
