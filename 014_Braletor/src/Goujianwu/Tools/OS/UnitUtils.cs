using System;

namespace Braletor.Goujianwu.Tools.OS
{
    public static class UnitUtils
    {
        /// <summary>
        /// Each unit step is a factor of 1024, so 1536 Bytes gives 1.5 Kilobytes.
        /// </summary>
        public static double Convert(long value, MemoryUnit from, MemoryUnit to) =>
            value * Math.Pow(1024, (int)from - (int)to);
    }
}
