/***********************************************************************
 * 文件名称: RegistryManager.cs
 * 模块描述: “构件物”相关注册表读写。
***********************************************************************/
using System;

namespace Braletor.JalneBex.Goujianwu.Report
{
    using Microsoft.Win32;
    using Braletor.JalneBex.Goujianwu.Tools.Windows;

    /// <summary>
    /// Typed accessors over registry values, each read or written through RegistryHelper on every
    /// access; the instance caches nothing.
    /// </summary>
    public class RegistryManager
    {
        /// <summary>
        /// The constructor is private, so this shared instance is the only way in.
        /// </summary>
        public static readonly RegistryManager Manager = new RegistryManager();

        private RegistryManager()
        { 
        }

        /// <summary>
        /// Stored under the value name "Version"; the reporter sends it with each feedback call.
        /// </summary>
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
        /// Read-only here: no setter writes InstallLocation.
        /// </summary>
        public string InstallLocation
        {
            get { return GetData("InstallLocation"); }
        }

        public string MachineCode
        {
            get { return GetData("MachineCode"); }
            set { SetData("MachineCode", value); }
        }

        public string OsVersion
        {
            // Unlike the other properties, this reads the Windows product name from the system
            // key, not the product key.
            get { return RegistryHelper.GetRegistryData(Registry.LocalMachine, @"Software\Microsoft\Windows NT\CurrentVersion", "ProductName"); }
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
            // Every product value lives under LocalMachine\Software\Braletor\GJW; the key argument
            // picks the value name.
            return RegistryHelper.GetRegistryData(Registry.LocalMachine, @"Software\Braletor\GJW", key);
        }

        private static void SetData(string key, object data)
        {
            // Non-null data is stored as its ToString() text, so a number 5 becomes "5"; null is
            // passed on as null.
            RegistryHelper.SetRegistryData(Registry.LocalMachine, @"Software\Braletor\GJW", key, data != null ? data.ToString() : null);
        }
    }
}
