using Braletor.Goujianwu.Tools.Basic;
using Xunit;

namespace Tools.Tests
{
    public class VersionComparerTests
    {
        [Fact]
        public void ComparesPartByPartAfterTheLeadingV()
        {
            var comparer = new VersionComparer(4);

            Assert.True(comparer.Compare("v1.2.10", "1.2.9") > 0);
            Assert.Equal(0, comparer.Compare("V1.2", "1.2.0.0"));
        }
    }
}
