using System;
using Microsoft.Win32;

namespace Braletor.Goujianwu.Tools.OS
{
    public static class RegistryHelper
    {
        /// <summary>
        /// An absent key or value, or a failed read, gives an empty string.
        /// </summary>
        public static string GetRegistryData(RegistryKey root, string subKey, string name)
        {
            try
            {
                using (var key = root.OpenSubKey(subKey, false))
                {
                    return key?.GetValue(name)?.ToString() ?? string.Empty;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The key is created when absent. A failed write, for example a null value, is ignored.
        /// </summary>
        public static void SetRegistryData(RegistryKey root, string subKey, string name, string value)
        {
            try
            {
                using (var key = root.CreateSubKey(subKey))
                {
                    key?.SetValue(name, value);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
