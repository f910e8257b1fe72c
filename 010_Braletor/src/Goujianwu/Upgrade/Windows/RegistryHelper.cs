/*
 * Static wrappers for reading, writing, checking and deleting registry keys. Every method catches
 * its own exceptions, writes them to the console, and falls back to nothing, an empty string or
 * false, so callers never see registry errors.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace Braletor.Goujianwu.Upgrade.Windows
{
    public static class RegistryHelper
    {
        public static void DeleteRegistry(RegistryKey root, string subkey, string name)
        {
            try
            {
                // The key is opened writable because deleting child keys needs write access.
                using (var key = root.OpenSubKey(subkey, true))
                {
                    if (key == null) return;

                    var aimKeys = key.GetSubKeyNames().Where(aimKey => aimKey == name).ToList();

                    // Subkey names are unique under one parent, so at most one tree, with
                    // everything beneath it, is deleted.
                    aimKeys.ForEach(key.DeleteSubKeyTree);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public static string GetRegistryData(RegistryKey root, string subkey, string name)
        {
            try
            {
                using (RegistryKey key = root.OpenSubKey(subkey, false))
                {
                    string value = string.Empty;
                    if (key != null)
                    {
                        // When the value is missing, GetValue returns null and ToString throws;
                        // the catch then returns an empty string, as it does for a missing key.
                        value = key.GetValue(name).ToString();
                    }
                    return value;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return string.Empty;
            }
        }

        public static bool HasRegistry(RegistryKey root, string subkey, string name)
        {
            try
            {
                using (var key = root.OpenSubKey(subkey, false))
                {
                    if (key == null)
                        return false;

                    // This checks for a child key named name, not a value with that name.
                    return key.GetSubKeyNames().Any(keyName => keyName == name);
                }
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }
        }

        public static void SetRegistryData(RegistryKey root, string subkey, string name, string value)
        {
            try
            {
                // CreateSubKey opens the key, or creates it, writable. The value is stored as a
                // string; a null value throws inside SetValue and is only logged.
                using (RegistryKey key = root.CreateSubKey(subkey))
                    if (key != null) key.SetValue(name, value);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
