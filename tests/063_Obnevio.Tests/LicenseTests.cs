using System;
using System.IO;
using Obnevio.DistributedProcessing.Common.Config;
using Obnevio.DistributedProcessing.InternalCommon;
using Obnevio.DistributedProcessing.InternalCommon.Licensing;
using Obnevio.LfLicense;
using Xunit;

namespace Obnevio.DistributedProcessing.Common.Tests
{
    public class LicenseTests
    {
        [Fact]
        public void ReadingALicenceThatIsNotThereRefuses()
        {
            // A new GUID folder makes sure no file is there.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "LF.licx");

            LicenseConfig config = new LicenseReader(path).ReadLicense();

            Assert.False(config.LicenseValid);
            // The product id is set even though no licence was read.
            Assert.Equal(62, config.ProductId);
            Assert.Contains(path, config.ErrorMessage);
            Assert.Empty(config.AllowedModuleManifests);
            Assert.Throws<FileNotFoundException>(() => LfLicenseReader.ReadApplicationLicense(path));
        }
    }
}
