/*
 * Drives UpgradeManager against the shared fixture's server. Each test first calls Serve to
 * restart the server with an offered version and upgrade type, then asks a fresh manager's
 * CheckUpgrade for the resulting status. The install tests then call the private steps
 * AnalyzeUpgrades, DownloadUpgrades, DoUpgrade and WriteRegistry in that order through reflection.
 * Afterwards they put the registry Version back to 2.0.0 in a finally block, so later tests start
 * from the same installed version.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Business;
using Braletor.Goujianwu.Core.Entities.Upgrade;
using Braletor.Goujianwu.Core.Manifest;
using Braletor.Goujianwu.Upgrade;
using Xunit;

namespace Upgrade.Tests
{
    /// <summary>
    /// UpgradeManager, created as Program creates it, against the server stand-in offering an upgrade of its data.
    /// </summary>
    [Collection("Upgrade")]
    public class UpgradeManagerTests
    {
        /// <summary>
        /// One fixture is shared by the whole Upgrade collection, so server and registry state
        /// carry over between tests, which xUnit runs one after another.
        /// </summary>
        private readonly UpgradeFixture _fixture;

        public UpgradeManagerTests(UpgradeFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task NoNewerVersionOnTheServerIsNoUpgrade()
        {
            // The offered version equals the installed 2.0.0, so even the bug-fix type gives
            // NoUpgrade.
            _fixture.Serve(UpgradeFixture.InstalledVersion, 2);
            var seen = false;

            // seen stays false whether the callback gets has false or is never called.
            var status = await new UpgradeManager().CheckUpgrade((has, entity) => seen = has);

            Assert.Equal(UpgradeStatus.NoUpgrade, status);
            Assert.False(seen);
        }

        [Fact]
        public async Task NewerBugFixVersionIsAHotUpgrade()
        {
            // 2.1.0 is newer than 2.0.0 and type 2 marks a bug fix, so the status is HotUpgrade; a
            // null callback is accepted.
            _fixture.Serve(UpgradeFixture.CloudVersion, 2);

            Assert.Equal(UpgradeStatus.HotUpgrade, await new UpgradeManager().CheckUpgrade(null));
        }

        [Fact]
        public async Task NewerIterationVersionIsANormalUpgrade()
        {
            _fixture.Serve(UpgradeFixture.CloudVersion, 1);
            UpgradeEntity found = null;

            // found is set only when has is true, so a false report leaves it null and fails the
            // version check.
            var status = await new UpgradeManager().CheckUpgrade((has, entity) => found = has ? entity : null);

            Assert.Equal(UpgradeStatus.NormalUpgrade, status);
            Assert.Equal(UpgradeFixture.CloudVersion, found?.CloudVersion);
        }

        /// <summary>
        /// The install steps of Upgrade(), run in its order: Upgrade() itself also asks WPF's Application.Current,
        /// which Mono lacks, so its steps are called one by one.
        /// </summary>
        [Fact]
        public async Task HotUpgradeInstallsTheServersFilesIntoTheInstallFolder()
        {
            // Fakes a 2.0.0 install: two files with old contents, plus a manifest that lists them
            // with their MD5 digests and backslash-led relative names.
            _fixture.Serve(UpgradeFixture.CloudVersion, 2);
            var install = _fixture.InstallFolder;
            File.WriteAllText(Path.Combine(install, "ReleaseNotes.txt"), "2.0.0 notes");
            File.WriteAllText(Path.Combine(install, "Retired.txt"), "dropped in 2.1.0");
            new CargoManifest
            {
                Files = new[]
                {
                    new CargoFile { FileName = "\\ReleaseNotes.txt", Digest = Md5(Path.Combine(install, "ReleaseNotes.txt")), FileType = CargoFileType.Unknown },
                    new CargoFile { FileName = "\\Retired.txt", Digest = Md5(Path.Combine(install, "Retired.txt")), FileType = CargoFileType.Unknown }
                }
            }.SaveAs(install);
            var manager = new UpgradeManager();
            Assert.Equal(UpgradeStatus.HotUpgrade, await manager.CheckUpgrade(null));

            try
            {
                // AnalyzeUpgrades' result is not checked; the two later steps must return true.
                Step(manager, "AnalyzeUpgrades");
                Assert.True((bool)Step(manager, "DownloadUpgrades"));
                Assert.True((bool)Step(manager, "DoUpgrade"));
                Step(manager, "WriteRegistry");

                // Path.Combine gives the platform's separator for the files on disk, while
                // manifest names keep backslashes.
                foreach (var name in new[] { "ReleaseNotes.txt", Path.Combine("Resources", "version.json") })
                {
                    Assert.Equal(File.ReadAllBytes(Path.Combine(_fixture.CloudFolder, name)), File.ReadAllBytes(Path.Combine(install, name)));
                }
                // Retired.txt was in the old manifest but is not among the server's files, so the
                // upgrade deletes it.
                Assert.False(File.Exists(Path.Combine(install, "Retired.txt")));
                Assert.False(Directory.Exists(Path.Combine(install, "Upgrade")));
                var manifest = CargoManifest.Read(Path.Combine(install, CargoManifest.ManifestName));
                // Sorted ordinally so the check does not depend on the order the manifest lists
                // its files.
                Assert.Equal(new[] { "\\ReleaseNotes.txt", "\\Resources\\version.json" }, manifest.Files.Select(f => f.FileName).OrderBy(n => n, StringComparer.Ordinal));
                Assert.Equal(Md5(Path.Combine(install, "ReleaseNotes.txt")), manifest.Files.Single(f => f.FileName == "\\ReleaseNotes.txt").Digest);
                Assert.Equal(UpgradeFixture.CloudVersion, _fixture.ReadRegistry("Version"));
            }
            finally
            {
                // Runs even when an assertion fails, so the next test's CheckUpgrade again
                // compares against 2.0.0.
                _fixture.WriteRegistry("Version", UpgradeFixture.InstalledVersion);
            }
        }

        /// <summary>A version whose manifest the server lacks (404): nothing is installed, so the steps must not succeed.</summary>
        [Fact]
        public async Task AnUnreadableRemoteManifestFailsTheUpgradeAndKeepsTheInstalledVersion()
        {
            // 2.2.0 has no files on the server, so only upgrade.json changes and the manifest
            // request returns 404.
            _fixture.Serve("2.2.0", 2);
            var manager = new UpgradeManager();
            Assert.Equal(UpgradeStatus.HotUpgrade, await manager.CheckUpgrade(null));

            try
            {
                Step(manager, "AnalyzeUpgrades");
                // && short-circuits: DoUpgrade runs only after a successful download, and
                // WriteRegistry only after both succeed.
                var upgraded = (bool)Step(manager, "DownloadUpgrades") && (bool)Step(manager, "DoUpgrade");
                if (upgraded) Step(manager, "WriteRegistry");

                Assert.False(upgraded);
                Assert.Equal(UpgradeFixture.InstalledVersion, _fixture.ReadRegistry("Version"));
            }
            finally
            {
                _fixture.WriteRegistry("Version", UpgradeFixture.InstalledVersion);
            }
        }

        /// <summary>
        /// Calls a non-public instance method that takes no arguments and returns its result boxed,
        /// or null for a void method. A misspelt name makes GetMethod return null, and the call
        /// then throws NullReferenceException.
        /// </summary>
        private static object Step(UpgradeManager manager, string name)
        {
            return typeof(UpgradeManager).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, null);
        }

        /// <summary>
        /// Gives the digest as lower-case hex without dashes: bytes AB 01 become "AB-01" and then
        /// "ab01", the form the test compares with the manifest's Digest.
        /// </summary>
        private static string Md5(string path)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(path))).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
