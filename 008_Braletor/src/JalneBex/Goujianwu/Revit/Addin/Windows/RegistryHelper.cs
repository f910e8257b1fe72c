/*
 * Wraps Microsoft.Win32 registry reads, writes, subkey deletion and subkey lookup in static
 * helpers. Each helper catches every exception, prints it to the console and falls back to a
 * neutral result: an empty string, false, or no change. Callers therefore cannot tell a failure
 * from an absent key.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace Braletor.JalneBex.Goujianwu.Revit.Addin.Windows
{
    /// <summary>
    /// Address some operations for registry operations
    /// </summary>
    public static class RegistryHelper
    {
        /// <summary>
        /// 获取注册表数据
        /// </summary>
        /// <param name="root">根目录</param>
        /// <param name="subkey">子目录（不存在返回string.Empty，不会新建key）</param>
        /// <param name="name">子目录名（不存在返回string.Empty）</param>
        /// <returns></returns>
        /// <remarks>没有创建的目录，会返回Empty</remarks>
        public static string GetRegistryData(RegistryKey root, string subkey, string name)
        {
            try
            {
                // Opens read-only; OpenSubKey returns null when the subkey is absent.
                using (RegistryKey keyResult = root.OpenSubKey(subkey))
                {
                    string ret = string.Empty;

                    // A missing value makes GetValue return null, so ToString throws and the catch
                    // returns an empty string.
                    if (keyResult != null)
                        ret = keyResult.GetValue(name).ToString();

                    return ret;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 设置注册表的某个数据
        /// </summary>
        /// <param name="root">根目录</param>
        /// <param name="subkey">子目录，如果不存在，自动创建</param>
        /// <param name="name">存储的name</param>
        /// <param name="value">存储的值</param>
        public static void SetRegistryData(RegistryKey root, string subkey, string name, string value)
        {
            try
            {
                // Opens the subkey for writing, creating it and any missing parent keys first.
                using (RegistryKey key = root.CreateSubKey(subkey))
                {
                    // The value is written as a string.
                    key?.SetValue(name, value);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// 删除某一个子键
        /// </summary>
        /// <param name="root">根目录</param>
        /// <param name="subkey">子目录，如果不存在，不做任何操作</param>
        /// <param name="name">要删除的子键名，若存在同名子键，则删除该子键及其所有内容</param>
        public static void DeleteRegistry(RegistryKey root, string subkey, string name)
        {
            try
            {
                // Write access is needed for DeleteSubKeyTree below.
                using (RegistryKey key = root.OpenSubKey(subkey, true))
                {
                    if (key == null) return;

                    // The match is ordinal and case-sensitive, so "Foo" does not select "foo".
                    // Matches are collected into a list so that ForEach can delete each tree.
                    var keysToDelete = key.GetSubKeyNames().Where(aimKey => aimKey == name).ToList();
                    keysToDelete.ForEach(key.DeleteSubKeyTree);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Whether the specified key exists in the registry
        /// </summary>
        /// <param name="root"><see cref="RegistryKey"/></param>
        /// <param name="subkey">Sub key</param>
        /// <param name="name">Key name</param>
        /// <returns></returns>
        public static bool HasRegistry(RegistryKey root, string subkey, string name)
        {
            try
            {
                using (RegistryKey keyResult = root.OpenSubKey(subkey))
                {
                    if (keyResult == null) return false;

                    // Checks child subkey names, not value names under the key.
                    return keyResult.GetSubKeyNames().Any(keyName => keyName == name);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }
        }
    }
}
