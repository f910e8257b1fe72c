/*
 * Exposes named string values of the product's registry key as properties. Each access reads or
 * writes the registry through RegistryHelper, with nothing cached, so a value written elsewhere is
 * seen on the next read. The single instance is reached through Manager, and InstallLocation has
 * no setter here.
 */
using Braletor.Goujianwu.Tools.OS;
using Microsoft.Win32;

namespace Braletor.Goujianwu.Core.Utilities
{
    /// <summary>
    /// Reads and writes values under HKLM\Software\Braletor\GJW. Whether a write succeeds depends
    /// on the process's rights to HKLM.
    /// </summary>
    public class RegistryManager
    {
        public static readonly RegistryManager Manager = new RegistryManager();

        private RegistryManager()
        {
        }

        private const string RegistrySoftWarePath = @"Software\Braletor\GJW";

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

        public string  InstallLocation => GetData("InstallLocation");

        public string MachineCode
        {
            get { return GetData("MachineCode"); }
            set { SetData("MachineCode", value); }
        }

        public string PublishTime
        {
            get { return GetData("PublishTime"); }
            set { SetData("PublishTime", value); }
        }

        public string SessionId
        {
            get { return GetData("SessionId"); }
            set { SetData("SessionId", value); }
        }

        private static string GetData(string key)
        {
            return RegistryHelper.GetRegistryData(Registry.LocalMachine, RegistrySoftWarePath, key);
        }

        private static void SetData(string key, object data)
        {
            // Any value is stored as its ToString text, and a null value is passed on as null.
            RegistryHelper.SetRegistryData(Registry.LocalMachine,RegistrySoftWarePath,key, data?.ToString());
        }
    }
}
