/*
 * Checks at add-in start-up whether a newer release exists and, if so, launches a separate upgrade
 * program. Begin sets up the shared runtime from the host's version number, asks the services
 * layer about upgrades, and hands off to ProcessUpgradeProgram, which copies the upgrade
 * executable into the runtime folder before starting it. VerifyFiles runs on a background task: it
 * downloads the release manifest and fetches any listed file that is absent from both the program
 * path and the runtime folder.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Threading.Tasks;

using Autodesk.Revit.ApplicationServices;

using Braletor.JalneBex.Goujianwu.Core;
using Braletor.JalneBex.Goujianwu.Tools;
using Braletor.JalneBex.Goujianwu.Tools.Logger;
using Braletor.JalneBex.Goujianwu.Core.Manifest;
using Braletor.JalneBex.Goujianwu.Services;
using Braletor.JalneBex.Goujianwu.Revit.Addin.Plugins;
using Braletor.JalneBex.Goujianwu.Tools.Serialization;

namespace Braletor.JalneBex.Goujianwu.Upgrade
{
    public class GoujianwuUpgradePlugin : IGoujianwuPlugin
    {
        private ILog Logger { get; } =LogManager.Manager.GetLogger<GoujianwuUpgradePlugin>();
       
        public bool Begin(Application app)
        {
            // This runs before the try, so a version string that does not parse as an integer
            // throws out of Begin instead of returning false.
            GoujianwuRuntime.Initialize(Convert.ToInt32(app.VersionNumber));
            try
            {
                var result = GoujianwuServices.Services.CheckUpgrade(GoujianwuRuntime.CurrentRuntime.GoujianwuVersion);
                if (result.HasUpgrade)
                {
                    Logger.Info("Check Upgrade");
                    // For a runtime whose Revit version is 2020, the arguments become "-v 2020
                    // -q".
                    ProcessUpgradeProgram($"-v {GoujianwuRuntime.CurrentRuntime.RevitVersion} -q");
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
                // Any failure while checking or launching is logged and reported to the caller as
                // false rather than thrown.
                return false;
            }
        }

        public bool End(Application app)
        {
            return true;
        }

        private void ProcessUpgradeProgram(string arguments)
        {
            // Only the file name of the configured upgrade path is kept, so the copy is located by
            // name inside the runtime folder.
            var program = GoujianwuRuntime.CurrentRuntime.CopyFileToRuntimeFolder(new FileInfo(Folders.ProgramFolder.Default.Upgrade).Name, true);
            if (!File.Exists(program))
            {
                Logger.Error("Cannot find program GoujianwuUpgrade.exe to carry out upgrade operation");
                return;
            }
            var process = new Process()
            {
                StartInfo = new ProcessStartInfo() { FileName = program, Arguments = arguments }
            };
            // The process is started and not awaited, so Begin returns while the upgrade program
            // is still running.
            process.Start();
        }

        private void VerifyFiles(string downloadHost)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    using (WebClient wc = new WebClient())
                    {
                        var url = $"{downloadHost}/{GoujianwuRuntime.CurrentRuntime.GoujianwuVersion}/{CargoManifest.ManifestName}";
                        byte[] response = wc.DownloadData(url);
                        var json = JsonSerializer.GetSerializer(JsonSerializeType.JsonNet).Deserialize<CargoManifest>(Encoding.UTF8.GetString(response));
                        // Each file has its own try, so one failed download is logged and the loop
                        // moves on to the next entry.
                        foreach (var f in json.Files)
                        {
                            try
                            {
                                if (File.Exists(GoujianwuRuntime.CurrentRuntime.ProgramPath + f.FileName))
                                    continue;
                                // Keeps the part after the last backslash, so "\\bin\\a.dll"
                                // becomes "a.dll".
                                var rfn = f.FileName.Substring(f.FileName.LastIndexOf('\\') + 1);

                                var path = GoujianwuRuntime.CurrentRuntime.RuntimeFolder + '/' + rfn;
                                var uri = $"{downloadHost}/{GoujianwuRuntime.CurrentRuntime.GoujianwuVersion}{f.FileName}";
                                if (File.Exists(path))
                                    continue;
                                wc.DownloadFile(uri, path);
                            }
                            catch (Exception e)
                            {
                                Logger.Error($"Error verifying file {f.FileName}");
                                Logger.Error(e.ToString());
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("Error verifying files");
                    Logger.Error(e.ToString());
                }
            });
        }
    }
}
