using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Braletor.Goujianwu.Shell;
using Braletor.Goujianwu.Tools.IoC;
using Microsoft.Win32;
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
        private const string Key = @"Software\Braletor\GJW";
        private readonly string _work = Path.Combine(Path.GetTempPath(), "upgrade-tests-" + Guid.NewGuid().ToString("N"));
        private readonly int _port = FreePort();
        private Process _server;

        public UpgradeFixture()
        {
            // Both are read once, on the first registry access and the first service constant: set before either.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(_work, "registry"));
            Environment.SetEnvironmentVariable("GOUJIANWU_SERVER", "http://127.0.0.1:" + _port);
            InstallFolder = Path.Combine(_work, "install");
            Directory.CreateDirectory(InstallFolder);
            using (var key = Registry.LocalMachine.CreateSubKey(Key))
            {
                key.SetValue("Version", InstalledVersion);
                key.SetValue("InstallLocation", InstallFolder);
            }

            Serve(CloudVersion, 1);
            new GoujianwuApp("Revit", "2020").Initialize(SimpleContainer.Container);
        }

        public string InstallFolder { get; }

        /// <summary>The server's own files of the offered version (Data/upgrade/2.1.0).</summary>
        public string CloudFolder => Path.Combine(_work, "data", "upgrade", CloudVersion);

        public string ReadRegistry(string name)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(Key))
            {
                return key?.GetValue(name) as string;
            }
        }

        public void WriteRegistry(string name, string value)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(Key))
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
            Stop();
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var data = Path.Combine(_work, "data");
            if (!Directory.Exists(data))
            {
                Copy(Path.Combine(baseDir, "Data"), data);
            }
            File.WriteAllText(Path.Combine(data, "upgrade", "upgrade.json"),
                "{ \"latestVersion\": \"" + latestVersion + "\", \"description\": \"tests\", \"upgradeType\": " + upgradeType + " }");

            var exe = Path.Combine(baseDir, "GoujianwuServer.exe");
            var onMono = Type.GetType("Mono.Runtime") != null;
            _server = Process.Start(new ProcessStartInfo
            {
                FileName = onMono ? "mono" : exe,
                Arguments = (onMono ? "\"" + exe + "\" " : "") + _port + " \"" + data + "\"",
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            });
            _server.OutputDataReceived += (s, e) => { };
            _server.ErrorDataReceived += (s, e) => { };
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();
            WaitUntilListening();
        }

        public void Dispose()
        {
            Stop();
        }

        private void Stop()
        {
            if (_server == null) return;
            try
            {
                if (!_server.HasExited)
                {
                    _server.Kill();
                    _server.WaitForExit(10000);
                }
            }
            catch (InvalidOperationException)
            {
            }
            _server = null;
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

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private void WaitUntilListening()
        {
            var deadline = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < deadline)
            {
                if (_server.HasExited)
                {
                    throw new InvalidOperationException("GoujianwuServer exited with " + _server.ExitCode);
                }
                try
                {
                    using (var client = new WebClient())
                    {
                        client.DownloadString("http://127.0.0.1:" + _port + "/static/common/meta.json");
                        return;
                    }
                }
                catch (WebException e) when (e.Response != null)
                {
                    return;
                }
                catch (WebException)
                {
                    Thread.Sleep(200);
                }
            }
            throw new TimeoutException("GoujianwuServer did not answer on port " + _port);
        }
    }

    [CollectionDefinition("Upgrade")]
    public class UpgradeCollection : ICollectionFixture<UpgradeFixture>
    {
    }
}
