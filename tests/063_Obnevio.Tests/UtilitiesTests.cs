using System;
using System.Threading;
using System.Threading.Tasks;
using Obnevio.DistributedProcessing.Common.Utilities;
using Xunit;

namespace Obnevio.DistributedProcessing.Common.Tests
{
    public class UtilitiesTests
    {
        /// <summary>
        /// Start and stop do nothing, so only the base class's stop signalling is tested.
        /// </summary>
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
            // LongRunning gives each waiter its own thread, so both block at the same time.
            Task first = Task.Factory.StartNew(service.WaitTillStopping, TaskCreationOptions.LongRunning);
            Task second = Task.Factory.StartNew(service.WaitTillStopping, TaskCreationOptions.LongRunning);
            // This gives both tasks time to start waiting, so Stop has to release threads that are
            // already blocked.
            Thread.Sleep(200);

            service.Stop();

            Assert.True(Task.WaitAll(new[] { first, second }, TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public void AStartWhoseHandlerThrowsReturnsAndALaterStartRunsAgain()
        {
            var manager = new SubServiceStatusManager();
            int starts = 0;
            manager.StartInvoked += (sender, e) => { if (++starts == 1) throw new InvalidOperationException("first start fails"); };

            // Wait would rethrow a fault from the task, so the first Start must neither throw nor
            // hang even though its handler throws.
            Assert.True(Task.Run(() => manager.Start()).Wait(TimeSpan.FromSeconds(5)));
            Assert.True(Task.Run(() => manager.Start()).Wait(TimeSpan.FromSeconds(5)));
            Assert.Equal(2, starts);
            Assert.Equal(SubServiceStatus.Started, manager.ComponentLifetimeStatus);
        }
    }
}
