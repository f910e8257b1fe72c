/*
 * Singleton that reads and writes the upgrade settings stored as registry values under one key, by
 * default HKEY_LOCAL_MACHINE\Software\Braletor\GJW. Initialize can point it at another root and
 * key path, and every later property access uses that location. Reads yield an empty string when a
 * value is missing or cannot be read.
 */
using System;
using Microsoft.Win32;

namespace Braletor.JalneBex.Upgrade.Windows
{
    internal class RegistryManager
    {
        internal static readonly RegistryManager Manager = new RegistryManager();

        private RegistryKey Root { get; set; } = Registry.LocalMachine;
        private string Key { get; set; } = "Software\\Braletor\\GJW";

        private RegistryManager()
        {
        }

        public string CurrentVersion
        {
            get { return GetData("Version"); }
            set { SetData("Version", value); }
        }

        public string IgnoreVersion
        {
            get { return GetData("IgnoreVersion"); }
            set { SetData("IgnoreVersion", value); }
        }

        /// <summary>
        /// Read-only here; this class never writes InstallLocation.
        /// </summary>
        public string InstallLocation => GetData("InstallLocation");

        internal void Initialize(RegistryKey root, string key)
        {
            Root = root;
            Key = key;
        }

        private string GetData(string name)
        {
            return RegistryHelper.GetRegistryData(Root, Key, name);
        }

        private void SetData(string name, object data)
        {
            // Any data is stored as its string form.
            RegistryHelper.SetRegistryData(Root, Key, name, data?.ToString());
        }
    }
}
