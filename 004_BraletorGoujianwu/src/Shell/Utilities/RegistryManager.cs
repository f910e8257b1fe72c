/*
 * Maps named values under one machine-wide registry key to string properties; every getter and
 * setter goes through GetData or SetData, with the value name as the key.
 */
using Braletor.Goujianwu.Tools.OS;
using Microsoft.Win32;

namespace Braletor.Goujianwu.Shell.Utilities {
    /// <summary>
    /// Single shared instance. Every value lives under HKLM Software\Braletor\GJW. Reads return
    /// whatever RegistryHelper gives for absent keys.
    /// </summary>
    public class RegistryManager {
        public static readonly RegistryManager Manager = new RegistryManager();

        private RegistryManager() { }

        public string CurrentVersion {
            get { return GetData("Version"); }
            set { SetData("Version", value); }
        }

        public string IgnoreVersion {
            get { return GetData("IgnoreVersion"); }
            set { SetData("IgnoreVersion", value); }
        }

        /// <summary>
        /// Read-only here, since nothing in this class writes the install location.
        /// </summary>
        public string InstallLocation {
            get { return GetData("InstallLocation"); }
        }

        public string MachineCode {
            get { return GetData("MachineCode"); }
            set { SetData("MachineCode", value); }
        }

        public string PublishTime {
            get { return GetData("PublishTime"); }
            set { SetData("PublishTime", value); }
        }

        public string SessionId {
            get { return GetData("SessionId"); }
            set { SetData("SessionId", value); }
        }

        /// <summary>
        /// Reads and writes use the same hive and subkey, so a value set through a property is read
        /// back by that same property.
        /// </summary>
        private static string GetData(string key) {
            return RegistryHelper.GetRegistryData(Registry.LocalMachine, @"Software\Braletor\GJW", key);
        }

        private static void SetData(string key, object data) {
            // A null value is passed on as null; anything else is handed to RegistryHelper as its
            // ToString text.
            RegistryHelper.SetRegistryData(Registry.LocalMachine, @"Software\Braletor\GJW", key, data == null ? null : data.ToString());
        }
    }
}
