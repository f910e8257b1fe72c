/*
 * Helpers that read, write, test and delete registry entries beneath a root key. Each one catches
 * any exception, prints it to the console and returns a neutral result, so callers only see
 * failure as an empty string, false, or nothing done. Get and Set work on named values, while Has
 * and Delete look at subkey names.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace Braletor.Goujianwu.Revit.Addin.Extensions
{
    public static class RegistryKeyExtensions
    {
        public static void DeleteRegistry(this RegistryKey root, string subKey, string name)
        {
            try
            {
                // The key is opened writable because DeleteSubKeyTree needs that; a missing subKey
                // means there is nothing to delete.
                using (var sec = root.OpenSubKey(subKey, true))
                {
                    if (sec == null)
                        return;
                    sec.GetSubKeyNames()
                        .Where(aimKey => aimKey == name)
                        .ToList()
                        .ForEach(sec.DeleteSubKeyTree);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public static string GetRegistryData(this RegistryKey root, string subKey, string name)
        {
            try
            {
                // A missing subKey gives an empty string. A missing value name makes ToString
                // throw, and the catch also turns that into an empty string.
                using (var openSubKey = root.OpenSubKey(subKey, false))
                {
                    var value = string.Empty;
                    if (openSubKey != null)
                    {
                        value = openSubKey.GetValue(name).ToString();
                    }
                    return value;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return string.Empty;
            }
        }

        public static bool HasRegistry(this RegistryKey root, string subKey, string name)
        {
            try
            {
                using (var key = root.OpenSubKey(subKey, false))
                {
                    if (key == null)
                        return false;
                    return key.GetSubKeyNames().Any(keyName => keyName == name);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        public static void SetRegistryData(this RegistryKey root, string subKey, string name, string value)
        {
            try
            {
                // CreateSubKey opens the key if it already exists, so repeated calls overwrite the
                // value.
                using (var sec = root.CreateSubKey(subKey))
                {
                    sec?.SetValue(name, value);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
