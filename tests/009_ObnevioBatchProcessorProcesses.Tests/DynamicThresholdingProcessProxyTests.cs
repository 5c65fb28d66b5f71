using Obnevio.BatchProcessor.Processes.Proxies;
using Xunit;

namespace Obnevio.BatchProcessor.Processes.Tests
{
    public class DynamicThresholdingProcessProxyTests
    {
        [Fact]
        public void TheListedRegionPropertyOfDynamicThresholdingIsRead()
        {
            DynamicThresholdingProcessProxy thresholding = new DynamicThresholdingProcessProxy();
            Assert.Contains("Region", thresholding.GetPropertyNames());

            // Same instance, not a copy: GetProperty returns the object that the Region property
            // holds.
            Assert.Same(thresholding.Region, thresholding.GetProperty("Region"));
        }
    }
}
