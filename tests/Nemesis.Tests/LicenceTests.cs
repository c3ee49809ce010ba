using Nemesis;
using NemesisCore;
using Xunit;

// The facade, the device manager and the licence are singletons: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Nemesis.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void InstanceWithoutLicenceIsRefused()
        {
            NemesisException exception = Assert.Throws<NemesisException>(() => NemesisAppFacade.Instance);

            Assert.Equal(MModConstants.LICENSE_ERROR_STRING, exception.Message);
            Assert.Equal(NemesisErrorType_t.PRODUCT_ERROR, exception.getErrorType());
        }
    }
}
