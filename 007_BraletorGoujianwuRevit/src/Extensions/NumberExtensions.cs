/*
 * Compares doubles within the shared tolerance instead of exactly.
 */
using System;
using Braletor.Goujianwu.Revit.Entities;

namespace Braletor.Goujianwu.Revit.Extensions
{
    public static class NumberExtensions
    {
        /// <summary>
        /// Equal within the shared tolerance.
        /// </summary>
        public static bool IsEqualTo(this double value, double another)
        {
            // Strict: a difference exactly equal to the tolerance is unequal.
            return Math.Abs(value - another) < Constants.Tolerance;
        }
    }
}
