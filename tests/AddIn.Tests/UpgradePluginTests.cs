using System;
using System.IO;
using System.Linq;
using System.Threading;
using Braletor.Goujianwu.Revit.Addin.Extensions;
using Braletor.Goujianwu.Revit.AddIn;
using Braletor.Goujianwu.Shell;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Upgrade;
using Tests.Shared;
using Xunit;

namespace AddIn.Tests
{
    /// <summary>
    /// The upgrade plugin at Revit's start, as the add-in joins it: the tests' output is the add-in folder (the build
    /// puts Upgrade.exe with what it loads there) and the install folder; Entry has copied it to the runtime folder and
    /// the main plugin has registered GoujianwuApp's services; the server stand-in offers 2.1.0 (its Data/).
    /// </summary>
    [Collection("AddIn")]
    public class UpgradePluginTests
    {
        [Fact]
        public void AnOfferedUpgradeStartsUpgradeExeQuietlyForTheRevitVersion()
        {
            var addInFolder = AppDomain.CurrentDomain.BaseDirectory;
            using (var server = new ContentServer())
            {
                server.Start();
                InstallValues.Write(GoujianwuAddInRuntime.CurrentRuntime.GoujianwuVersion, addInFolder);
                var runtimeFolder = GoujianwuAddInRuntime.CurrentRuntime.RuntimeFolder;
                new DirectoryInfo(addInFolder).Copy(runtimeFolder);
                new GoujianwuApp("Revit", "2020").Initialize(SimpleContainer.Container);

                Assert.True(new GoujianwuUpgradePlugin().Begin(SimpleContainer.Container));

                // Upgrade.exe -v 2020 -q logs beside itself, in the runtime folder's log/.
                var log = "";
                for (var wait = DateTime.Now.AddSeconds(60); DateTime.Now < wait && !log.Contains("Upgrade detected!"); Thread.Sleep(500))
                {
                    var logs = Path.Combine(runtimeFolder, "log");
                    log = Directory.Exists(logs)
                        ? string.Concat(Directory.GetFiles(logs, "GoujianwuUpgradeLog-*.log").Select(ReadShared))
                        : "";
                }
                Assert.Contains("RevitVersion:2020", log);
                Assert.Contains("Upgrade detected!", log);
            }
        }

        private static string ReadShared(string file)
        {
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
