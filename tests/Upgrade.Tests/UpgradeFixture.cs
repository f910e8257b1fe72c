using System;
using System.IO;
using Braletor.Goujianwu.Shell;
using Braletor.Goujianwu.Tools.IoC;
using Microsoft.Win32;
using Tests.Shared;
using Xunit;

namespace Upgrade.Tests
{
    /// <summary>
    /// What the installer, the machine and Program.Main give UpgradeManager: the install values in a registry of
    /// the tests' own (Mono's MONO_REGISTRY_PATH, a temp folder) for a temp install folder, the content-server
    /// stand-in (stubs/GoujianwuServer, copied beside the tests) on a 127.0.0.1 port that GOUJIANWU_SERVER points
    /// the Services at, and the container set up by GoujianwuApp as Main does. The server is started again on the
    /// same port with the upgrade each test offers (its Data/ copied, upgrade/upgrade.json written).
    /// </summary>
    public sealed class UpgradeFixture : IDisposable
    {
        public const string InstalledVersion = "2.0.0";
        public const string CloudVersion = "2.1.0";
        private readonly string _work = Path.Combine(Path.GetTempPath(), "upgrade-tests-" + Guid.NewGuid().ToString("N"));
        private readonly ContentServer _server = new ContentServer();

        public UpgradeFixture()
        {
            // Both are read once, on the first registry access and the first service constant: set before either.
            InstallValues.UseRegistry(Path.Combine(_work, "registry"));
            InstallFolder = Path.Combine(_work, "install");
            InstallValues.Write(InstalledVersion, InstallFolder);

            Serve(CloudVersion, 1);
            new GoujianwuApp("Revit", "2020").Initialize(SimpleContainer.Container);
        }

        public string InstallFolder { get; }

        /// <summary>The server's own files of the offered version (Data/upgrade/2.1.0).</summary>
        public string CloudFolder => Path.Combine(_work, "data", "upgrade", CloudVersion);

        public string ReadRegistry(string name)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(InstallValues.Key))
            {
                return key?.GetValue(name) as string;
            }
        }

        public void WriteRegistry(string name, string value)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(InstallValues.Key))
            {
                key.SetValue(name, value);
            }
        }

        /// <summary>
        /// (Re)starts the server offering <paramref name="latestVersion"/> as an upgrade of the given UpgradeType
        /// number (1 iteration, 2 bug fix = hot upgrade).
        /// </summary>
        public void Serve(string latestVersion, int upgradeType)
        {
            _server.Stop();
            var data = Path.Combine(_work, "data");
            if (!Directory.Exists(data))
            {
                Copy(ContentServer.DataFolder, data);
            }
            File.WriteAllText(Path.Combine(data, "upgrade", "upgrade.json"),
                "{ \"latestVersion\": \"" + latestVersion + "\", \"description\": \"tests\", \"upgradeType\": " + upgradeType + " }");

            _server.Start(data);
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private static void Copy(string from, string to)
        {
            foreach (var dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(to + dir.Substring(from.Length));
            }
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                File.Copy(file, to + file.Substring(from.Length));
            }
        }
    }

    [CollectionDefinition("Upgrade")]
    public class UpgradeCollection : ICollectionFixture<UpgradeFixture>
    {
    }
}
