/*
 * Checks that each Constant address the client uses resolves to the same server base, with
 * segments, help and renewal addresses built under that base.
 */
using HttpService;
using Xunit;

namespace SyneRix.Tests
{
    public class ConstantTests
    {
        [Fact]
        public void AddressesAreLoadedFromEmbeddedSettings()
        {
            Assert.Equal("http://localhost:8095", Constant.BusinessServerAddress);
            Assert.Equal("http://localhost:8095/api/GetSegments", Constant.SegmentsAddress);
            Assert.Equal("http://localhost:8095/page/Help", Constant.HelpUrl);
            Assert.Equal("http://localhost:8095/api/Renewal", Constant.Renewal);
        }
    }
}
