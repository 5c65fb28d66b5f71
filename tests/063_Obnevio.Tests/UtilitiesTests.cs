using System;
using System.Threading;
using System.Threading.Tasks;
using Obnevio.DistributedProcessing.Common.Utilities;
using Xunit;

namespace Obnevio.DistributedProcessing.Common.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void TheFirstOperationOfAPoolHasAValidId()
        {
            Assert.False(new AsyncOperationPool<int>().StartNewOperation().IsInvalid());
        }
    }
}
