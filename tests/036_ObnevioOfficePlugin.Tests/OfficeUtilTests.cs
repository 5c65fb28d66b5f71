using System.Diagnostics;
using System.Reflection;
using Obnevio.OfficePlugin;
using Xunit;

namespace Obnevio.OfficePlugin.Tests
{
    public class OfficeUtilTests
    {
        [Fact]
        public void TheOfficeVersionIsTheHostProgramsVersionUnderARuntimeHost()
        {
            // Under Mono the main module is the runtime: the version is the running program's (here the test runner's).
            FileVersionInfo program = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            // The minor part is divided by 10. File version 16.3 gives 16 + 3/10 = 16.3f.
            float expected = program.FileMajorPart + (float)program.FileMinorPart / 10;

            // Both OfficeUtil classes must give the same number for the same process.
            Assert.Equal(expected, OfficeUtil.GetVersionNumber(Process.GetCurrentProcess()));
            Assert.Equal(expected, Operation.Utility.OfficeUtil.GetVersionNumber(Process.GetCurrentProcess()));
            // The runner's own version does not count as the latest Office.
            Assert.False(OfficeUtil.IsOfficeLatestOrHigher());
        }

        /// <summary>
        /// 15 counts only as Office 2013, 16 only as latest or higher, and 14 as neither.
        /// </summary>
        [Theory]
        [InlineData(15.0f, true, false)]
        [InlineData(16.0f, false, true)]
        [InlineData(14.0f, false, false)]
        public void VersionRangesOfTheAddIns(float version, bool office2013, bool latest)
        {
            Assert.Equal(office2013, Operation.Utility.OfficeUtil.IsOffice2013(version));
            Assert.Equal(latest, OfficeUtil.IsOfficeLatestOrHigher(version));
        }
    }
}
