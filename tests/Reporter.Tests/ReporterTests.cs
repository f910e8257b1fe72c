using System.Linq;
using Xunit;

namespace Reporter.Tests
{
    /// <summary>
    /// Reporter.exe as the installer runs it, against the server stand-in. One class, so the two tests never run
    /// at once (they share the registry and the process's container).
    /// </summary>
    public class ReporterTests : IClassFixture<ReporterFixture>
    {
        private readonly ReporterFixture _fixture;

        public ReporterTests(ReporterFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void InstallSendsTheInstallFeedbackWithTheInstalledVersion()
        {
            _fixture.Install();
            var before = _fixture.Records("behavior").Count;

            Assert.Equal(0, _fixture.RunReporter("install"));

            var records = _fixture.Records("behavior");
            Assert.Equal(before + 1, records.Count);
            var record = records[0];
            Assert.Equal("安装", (string)record["body"]["event"]);
            Assert.Equal(ReporterFixture.Version, (string)record["headers"]["Local-plugin-version"]);
            Assert.Equal("Reporter1111", (string)record["headers"]["Local-host-version"]);
        }

        [Fact]
        public void NoArgumentOrNoInstallValuesFailsWithMinusOneAndSendsNothing()
        {
            _fixture.Install();
            var requests = _fixture.Records("behavior").Count + _fixture.Records("uievent").Count;

            // No argument: -1 before any service starts (not even the start-up UI event).
            Assert.Equal(-1, _fixture.RunReporter());
            Assert.Equal(requests, _fixture.Records("behavior").Count + _fixture.Records("uievent").Count);

            // No install values in the registry: -1, and no feedback is sent.
            _fixture.RemoveInstallValues();
            try
            {
                Assert.Equal(-1, _fixture.RunReporter("install"));
                Assert.Equal(requests, _fixture.Records("behavior").Count + _fixture.Records("uievent").Count);
            }
            finally
            {
                _fixture.Install();
            }
        }
    }
}
