using System.IO;
using Microsoft.Win32;

namespace Braletor.JalneBex.Goujianwu.Revit.Addin.Windows
{
    /// <summary>
    /// Address the registry information about Goujianwu
    /// </summary>
    public class RegistryManager
    {
        /// <summary>
        /// The singleton instance of <see cref="RegistryManager"/>
        /// </summary>
        public static readonly RegistryManager Manager = new RegistryManager();

        /// <summary>
        /// Private constructor
        /// </summary>
        private RegistryManager() { }

        #region Private member

        private string Location { get; set; }

        private string Version { get; set; }

        private string ReleaseTime { get; set; }

        #endregion

        #region Public member

        /// <summary>
        /// Current version of Goujianwu
        /// </summary>
        public string CurrentVersion
        {
            get
            {
                // Empty registry reads are not cached, so each access retries until a value
                // appears.
                if (string.IsNullOrWhiteSpace(Version))
                    Version = RegistryHelper.GetRegistryData(Registry.LocalMachine, @"Software\Braletor\GJW", @"Version");

                return Version;
            }
            // The setter writes to the registry but leaves the cached value as it was, so the
            // getter keeps returning the earlier value.
            set => RegistryHelper.SetRegistryData(Registry.LocalMachine, @"Software\Braletor\GJW", @"Version", value);
        }

        /// <summary>
        /// Installed location of Goujianwu
        /// </summary>
        public string InstallLocation
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Location))
                    Location = RegistryHelper.GetRegistryData(Registry.LocalMachine, @"Software\Braletor\GJW", @"InstallLocation");

                return Location;
            }
        }

        /// <summary>
        /// The published time of Goujianwu current version
        /// </summary>
        public string PublishTime
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ReleaseTime))
                    ReleaseTime = RegistryHelper.GetRegistryData(Registry.LocalMachine, @"Software\Braletor\GJW", @"PublishTime");

                return ReleaseTime;
            }
            set => RegistryHelper.SetRegistryData(Registry.LocalMachine, @"Software\Braletor\GJW", @"PublishTime", value);
        }

        /// <summary>
        /// Whether to start Goujianwu with windows
        /// </summary>
        public bool StartWithSystem
        {
            // This looks for the value that the setter writes.
            get
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                    return key?.GetValue(@"Goujianwu") != null;
            }
            set
            {
                if (value)
                    RegistryHelper.SetRegistryData(Registry.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\Run", @"Goujianwu", Path.Combine(InstallLocation, "GJWClient.exe"));
                else
                    using (var key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true))
                        key?.DeleteValue(@"Goujianwu", false);
            }
        }

        #endregion
    }
}
