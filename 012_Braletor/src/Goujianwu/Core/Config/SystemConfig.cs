/*
 * Machine and runtime details, stored at the users folder's system config path. A new instance
 * fills them in Initialize: the machine identification, the OS version string, RegistryManager's
 * current version, and the CLR version.
 */
using System;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Core.Utilities;
using Braletor.Goujianwu.Tools.OS;

namespace Braletor.Goujianwu.Core.Config
{
	public class SystemConfig : ConfigBase
	{
		public SystemConfig(string configFilePath) : base(configFilePath) { }

		public string AppVersion { get; internal set; }

		public string FrameworkVersion { get; internal set; }

		public string HardwareInfo { get; internal set; }

		public string MachineCode { get; internal set; }

		public string OperatingSystem { get; internal set; }

		public static SystemConfig CreateOrRead(bool ignoreExistingFile = false) =>
			CreateOrRead<SystemConfig>(UsersFolder.Default.SystemConfigFilePath, ignoreExistingFile);

		protected override void Initialize()
		{
			MachineCode = MachineIdentification.CalculateMachineIdentification();
			OperatingSystem = Environment.OSVersion.VersionString;
			AppVersion = RegistryManager.Manager.CurrentVersion;
			// ToString(4) keeps all four parts, major.minor.build.revision, for example
			// 4.0.30319.42000.
			FrameworkVersion = Environment.Version.ToString(4);
		}
	}
}
