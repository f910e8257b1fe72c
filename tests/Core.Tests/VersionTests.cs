using System.Linq;
using Braletor.Goujianwu.Core.Entities;
using Xunit;

namespace Core.Tests
{
    public class VersionTests
    {
        [Fact]
        public void VersionsCompareByNumberOverTheirFirstFourParts()
        {
            var comparer = new GoujianwuVersionComparer();

            Assert.True(comparer.Compare("V2.10.0", "V2.9.30") > 0);
            Assert.Equal(0, comparer.Compare("V2.3.15.1.7", "v2.3.15.1"));
            Assert.Equal(new[] { "V1.9", "V2.3.15", "V2.10" }, new[] { "V2.10", "V1.9", "V2.3.15" }.OrderBy(v => v, comparer));
        }
    }
}
