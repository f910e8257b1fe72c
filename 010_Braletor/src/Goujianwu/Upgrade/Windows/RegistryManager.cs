/*
 * A single shared instance that reads and writes named string values under one registry key, by
 * default HKLM\Software\Braletor\GJW, through RegistryHelper. Missing values come back as empty
 * strings. Initialize can point it at another root and key; UpgradeRuntime caches what it reads,
 * so redirecting must happen before the first read.
 */
using Microsoft.Win32;

namespace Braletor.Goujianwu.Upgrade.Windows
{
    internal class RegistryManager
    {
        internal static readonly RegistryManager Manager = new RegistryManager();

        private RegistryManager()
        {
        }

        private string Key { get; set; } = @"Software\Braletor\GJW";

        private RegistryKey Root { get; set; } = Registry.LocalMachine;

        public string CurrentVersion
        {
            get => GetData("Version");
            set => SetData("Version", value);
        }

        public string IgnoreVersion
        {
            get => GetData("IgnoreVersion");
            set => SetData("IgnoreVersion", value);
        }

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

        /// <summary>
        /// A null value becomes a null string, which RegistryHelper's catch absorbs without writing
        /// anything.
        /// </summary>
        private void SetData(string name, object data)
        {
            RegistryHelper.SetRegistryData(Root, Key, name, data?.ToString());
        }
    }
}
