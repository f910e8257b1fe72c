/*
 * Holds machine and environment configuration, stored at the users folder's system config path and
 * obtained through ConfigBase's per-path cache.
 */
using Braletor.JalneBex.Goujianwu.Core.Folders;
using Braletor.JalneBex.Goujianwu.Core.Utilities;
using Braletor.JalneBex.Goujianwu.Tools.OS;
using System;
using Braletor.JalneBex.Goujianwu.Tools.Text;

namespace Braletor.JalneBex.Goujianwu.Core.Config
{
    public class SystemConfig : ConfigBase
    {
        public SystemConfig(string configFilePath) : base(configFilePath)
        {
        }

        /// <summary>
        /// Passing true forces fresh values from Initialize, unless this path is already cached in
        /// the process.
        /// </summary>
        public static SystemConfig CreateOrRead(bool ignoreExistingFile = false)
        {
            SystemConfig config = ConfigBase.CreateOrRead<SystemConfig>(UsersFolder.Default.SystemConfigFilePath, ignoreExistingFile);
            return config;
        }

        /// <summary>
        /// Runs only for a fresh instance. It fills in the machine code, the OS version string, the
        /// application version and a four-part framework version such as 4.0.30319.42000;
        /// HardwareInfo is left null.
        /// </summary>
        protected override void Initialize()
        {
            this.MachineCode = MachineIdentification.CalculateMachineIdentification();
            this.OperatingSystem = Environment.OSVersion.VersionString;
            this.AppVersion = RegistryManager.Manager.CurrentVersion;
            this.FrameworkVersion = Environment.Version.ToString(4);
        }

        public string AppVersion { get; internal set; }

        public string FrameworkVersion { get; internal set; }

        public string HardwareInfo { get; internal set; }

        public string MachineCode { get; internal set; }

        public string OperatingSystem { get; internal set; }
    }
}
