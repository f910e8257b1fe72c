// Setup: stand-in for the installer's part (not the project's code). The installer writes the install values the
// programs read under HKLM\Software\Braletor\GJW: Version (RegistryManager.CurrentVersion of parts 004, 012, 008,
// 010) and InstallLocation (the install folder, no trailing separator: the programs append "\file" to it).
// Under Mono, HKLM is Mono's file registry: the folder named by MONO_REGISTRY_PATH, else /etc/mono/registry.
//   mono stubs/Setup/bin/Debug/net48/Setup.exe <install folder> [version]      (version defaults to 2.0.0)
using System;
using System.IO;
using Microsoft.Win32;

namespace Setup
{
    internal static class Program
    {
        private const string Key = @"Software\Braletor\GJW";

        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: Setup.exe <install folder> [version]");
                return 1;
            }

            var location = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var version = args.Length > 1 ? args[1] : "2.0.0";
            using (var key = Registry.LocalMachine.CreateSubKey(Key))
            {
                key.SetValue("Version", version);
                key.SetValue("InstallLocation", location);
            }

            Console.WriteLine(@"HKLM\{0}: Version={1}, InstallLocation={2}", Key, version, location);
            return 0;
        }
    }
}
