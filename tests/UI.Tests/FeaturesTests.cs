using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.UI.Services;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// The features the user has visited (FeaturesService, kept in ContentFolder's features.config) per installed
    /// version: a visit under the same or an older version counts, versions compared by number.
    /// </summary>
    [Collection("Container")] // these register services in the one SimpleContainer
    public class FeaturesTests
    {
        /// <summary>The installed version, as the runtime gives it.</summary>
        private class Installed : IRuntime
        {
            private readonly string _version;

            public Installed(string version) => _version = version;

            public string CopyFileToRuntimeFolder(string fileName, bool ignoreOnFileNotFound = false) => null;

            public string GetAppName() => "Revit";

            public string GetAppVersion() => "2020";

            public string GetGoujianwuVersion() => _version;

            public string GetInstallationPath() => null;

            public string GetLogPath() => null;

            public string GetRuntimePath() => null;

            public string GetManifestPath() => null;
        }

        private static FeaturesService Under(string version)
        {
            SimpleContainer.Container.Singleton<IRuntime>(new Installed(version));
            return new FeaturesService();
        }

        [Fact]
        public async Task A_visit_counts_under_a_newer_version_but_not_under_an_older_one()
        {
            var seenEarlier = "tests-" + Guid.NewGuid().ToString("N");
            var seenLater = "tests-" + Guid.NewGuid().ToString("N");

            Assert.True(await Under("V2.9.30").VisitFeature(seenEarlier));
            Assert.True(await Under("V2.10.0").VisitFeature(seenLater));

            Assert.True(await Under("V2.10.0").IsFeatureVisited(seenEarlier));
            Assert.False(await Under("V2.9.30").IsFeatureVisited(seenLater));
        }
    }
}
