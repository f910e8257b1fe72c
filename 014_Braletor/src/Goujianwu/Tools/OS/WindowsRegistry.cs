using System;
using Microsoft.Win32;

namespace Braletor.Goujianwu.Tools.OS
{
    public static class WindowsRegistry
    {
        /// <summary>
        /// The product name Windows keeps in the registry, for example "Windows 10 Pro". Where the
        /// registry has none (Mono), the runtime's description of the system is used.
        /// </summary>
        public static string OsVersion
        {
            get
            {
                var productName = RegistryHelper.GetRegistryData(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
                return string.IsNullOrWhiteSpace(productName) ? Environment.OSVersion.VersionString : productName;
            }
        }
    }
}
