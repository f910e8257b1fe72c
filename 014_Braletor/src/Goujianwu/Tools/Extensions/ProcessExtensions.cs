using System;
using System.Diagnostics;

namespace Braletor.Goujianwu.Tools.Extensions
{
    public static class ProcessExtensions
    {
        /// <summary>
        /// False for null, a process never started, or one that has exited.
        /// </summary>
        public static bool IsAlive(this Process process)
        {
            try
            {
                return process != null && !process.HasExited;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
