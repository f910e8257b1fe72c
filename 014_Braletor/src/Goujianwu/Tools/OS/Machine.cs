using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Management;

namespace Braletor.Goujianwu.Tools.OS
{
    public static class Machine
    {
        /// <summary>
        /// The current resolution of each active display adapter. Empty where WMI is not
        /// available (Mono).
        /// </summary>
        public static Size[] ScreenResolutions()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT CurrentHorizontalResolution, CurrentVerticalResolution FROM Win32_VideoController"))
                {
                    return searcher.Get().Cast<ManagementBaseObject>()
                        .Where(controller => controller["CurrentHorizontalResolution"] != null && controller["CurrentVerticalResolution"] != null)
                        .Select(controller => new Size(Convert.ToInt32(controller["CurrentHorizontalResolution"]), Convert.ToInt32(controller["CurrentVerticalResolution"])))
                        .ToArray();
                }
            }
            catch (Exception)
            {
                return new Size[0];
            }
        }

        internal static IEnumerable<string> Query(string wmiClass, string property)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher($"SELECT {property} FROM {wmiClass}"))
                {
                    return searcher.Get().Cast<ManagementBaseObject>()
                        .Select(item => item[property]?.ToString()?.Trim())
                        .Where(value => !string.IsNullOrEmpty(value))
                        .ToArray();
                }
            }
            catch (Exception)
            {
                return new string[0];
            }
        }
    }
}
