using System;
using System.Threading;
using System.Threading.Tasks;
using Obnevio.DistributedProcessing.Common.Utilities;
using Xunit;

namespace Obnevio.DistributedProcessing.Common.Tests
{
    public class UtilitiesTests
    {
        private class IdleSubService : SubService
        {
            protected override void OnStart() { }
            protected override void OnStop() { }
        }

        [Fact]
        public void TheFirstOperationOfAPoolHasAValidId()
        {
            Assert.False(new AsyncOperationPool<int>().StartNewOperation().IsInvalid());
        }

        [Fact]
        public void StoppingReleasesEveryThreadWaitingForTheStop()
        {
            var service = new IdleSubService();
            service.Start();
            Task first = Task.Factory.StartNew(service.WaitTillStopping, TaskCreationOptions.LongRunning);
            Task second = Task.Factory.StartNew(service.WaitTillStopping, TaskCreationOptions.LongRunning);
            Thread.Sleep(200);

            service.Stop();

            Assert.True(Task.WaitAll(new[] { first, second }, TimeSpan.FromSeconds(5)));
        }
    }
}
