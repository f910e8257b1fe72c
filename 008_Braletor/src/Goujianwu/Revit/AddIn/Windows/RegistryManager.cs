/*
 * Reads and writes the product's install details under a fixed HKLM key, and toggles a Run entry
 * under the Windows startup key. One shared instance caches the version, install location and
 * publish time after the first non-blank read. Setters write the registry but leave the cache
 * alone, so a later get can still return the old value. Enabling startup points the Run entry at
 * GJWClient.exe inside the install location.
 */
using System;
using System.IO;
using Braletor.Goujianwu.Revit.Addin.Extensions;
using Microsoft.Win32;

namespace Braletor.Goujianwu.Revit.AddIn.Windows
{
    public class RegistryManager
    {
        private const string Tag = "Software\\Braletor\\GJW";

        private const string StartupTag = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";

        /// <summary>
        /// This is the only instance, since the constructor is private.
        /// </summary>
        public static readonly RegistryManager Manager = new RegistryManager();

        private RegistryManager()
        {
        }

        public string CurrentVersion
        {
            get
            {
                try
                {
                    // A blank cache is read again on each get, so a missing value costs a registry
                    // read every time.
                    if (string.IsNullOrWhiteSpace(Version))
                        Version = Registry.LocalMachine.GetRegistryData(Tag, "Version");

                    return Version;
                }
                catch (Exception)
                {
                    // Only this getter turns registry errors into null; the other getters let them
                    // propagate.
                    return null;
                }
            }
            set => Registry.LocalMachine.SetRegistryData(Tag, "Version", value);
        }

        public string InstallLocation
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Location))
                    Location = Registry.LocalMachine.GetRegistryData(Tag, "InstallLocation");

                return Location;
            }
        }

        public string PublishTime
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ReleaseTime))
                    ReleaseTime = Registry.LocalMachine.GetRegistryData(Tag, "PublishTime");

                return ReleaseTime;
            }
            set => Registry.LocalMachine.SetRegistryData(Tag, "PublishTime", value);
        }

        public bool StartWithSystem
        {
            get
            {
                // True only when the Run key exists and holds a Goujianwu value; a missing key
                // counts as false.
                using (var key = Registry.LocalMachine.OpenSubKey(StartupTag))
                    return key?.GetValue("Goujianwu") != null;
            }
            set
            {
                if (value)
                {
                    // InstallLocation must be set, because Path.Combine throws on a null path.
                    Registry.LocalMachine.SetRegistryData(StartupTag, "Goujianwu",
                        Path.Combine(InstallLocation, "GJWClient.exe"));
                }
                else
                {
                    // The key is opened writable, and the false flag means deleting an absent
                    // value raises no error.
                    using (var key = Registry.LocalMachine.OpenSubKey(StartupTag, true))
                        key?.DeleteValue("Goujianwu", false);
                }
            }
        }

        /// <summary>
        /// These back the three cached read properties; a blank value means the registry has not
        /// yet been read.
        /// </summary>
        private string Location { get; set; }

        private string ReleaseTime { get; set; }

        private string Version { get; set; }
    }
}
