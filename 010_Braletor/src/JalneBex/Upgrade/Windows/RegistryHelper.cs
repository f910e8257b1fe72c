/*
 * Thin wrappers over registry access below a root key and a subkey path. Each method catches every
 * exception, writes it to the console and falls back to a neutral result: nothing done, an empty
 * string, or false. Callers therefore cannot tell a failure from an absent entry. DeleteRegistry
 * and HasRegistry treat name as a child key, while GetRegistryData and SetRegistryData treat it as
 * a value name.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace Braletor.JalneBex.Upgrade.Windows
{
    public static class RegistryHelper
    {
        public static void DeleteRegistry(RegistryKey root, string subkey, string name)
        {
            try
            {
                using (var key = root.OpenSubKey(subkey, true))
                {
                    if (key == null) { return; }
                    // Removes only the child whose name matches exactly, case included, together
                    // with all of its descendants; when nothing matches, nothing happens.
                    key.GetSubKeyNames()
                        .Where(aimKey => aimKey == name)
                        .ToList()
                        .ForEach(key.DeleteSubKeyTree);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public static string GetRegistryData(RegistryKey root, string subkey, string name)
        {
            try
            {
                using (var key = root.OpenSubKey(subkey, false))
                {
                    var result = string.Empty;
                    if (key != null)
                    {
                        // When the value is missing, GetValue returns null, so ToString throws and
                        // the catch returns the empty string.
                        result = key.GetValue(name).ToString();
                    }
                    return result;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return string.Empty;
            }
        }

        public static bool HasRegistry(RegistryKey root, string subkey, string name)
        {
            try
            {
                using (var key = root.OpenSubKey(subkey, false))
                {
                    // A missing parent key returns false here, as an exception does.
                    if (key == null) { return false; }
                    // The match is ordinal and case-sensitive, so a key that differs only in
                    // letter case counts as absent.
                    return key.GetSubKeyNames().Any(keyName => keyName == name);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        public static void SetRegistryData(RegistryKey root, string subkey, string name, string value)
        {
            try
            {
                // CreateSubKey opens the key for writing, creating the whole path first if it does
                // not exist.
                using (var key = root.CreateSubKey(subkey))
                {
                    key?.SetValue(name, value);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
