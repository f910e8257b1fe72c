namespace Braletor.RalreNix.Commands.Extensions
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// Millimetres to Revit's internal length unit, the foot (304.8 mm).
        /// </summary>
        public static double MillimeterToInternal(this double millimeter)
        {
            return millimeter / 304.8;
        }
    }
}
