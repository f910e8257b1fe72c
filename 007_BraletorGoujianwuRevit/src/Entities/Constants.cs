/*
 * Shared numeric thresholds: a small tolerance for geometric comparisons, a minimum point
 * separation, and the largest allowed slope.
 */
namespace Braletor.Goujianwu.Revit.Entities
{
    public class Constants
    {
        public const double Tolerance = 0.000001;

        public const double DistinctDistance = 0.01;

        public const double MaxSlope = 1;
    }
}
