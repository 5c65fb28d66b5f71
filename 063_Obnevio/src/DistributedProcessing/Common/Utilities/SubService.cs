using System;
using System.Threading;
using Obnevio.DistributedProcessing.Common.Logging;

namespace Obnevio.DistributedProcessing.Common.Utilities
{
    /// <summary>
    /// As a ISubService, this class contains a reference to the service framework as well as
    /// an easy mechanism for starting and stopping.
    /// </summary>
    public abstract class SubService : ISubService
    {
        private SubServiceStatusManager subServiceStatusManager = new SubServiceStatusManager();

        public SubService()
        {
            // The manager raises these events on its own processing task, so OnStart and OnStop do
            // not run on the caller's thread.
            this.subServiceStatusManager.StartInvoked += this.InvokeOnStart;
            this.subServiceStatusManager.StopInvoked += this.InvokeOnStop;
            // An AutoResetEvent clears itself when one waiter wakes, so the wait methods below set
            // it again to pass the stop signal on to other waiters and later calls.
            this.SubServiceStopping = new AutoResetEvent(false);
        }

        #region Public Members

        /// <summary>
        /// True if the subservice has requested to be started, and supposedly starting or already started.
        /// It is possible that the subservice will be brought down soon after requesting to start due
        /// to some problem with the start request.
        /// </summary>
        public bool IsSubServiceStartingOrStarted
        {
            get
            {
                return (SubServiceStatus == SubServiceStatus.Started || SubServiceStatus == SubServiceStatus.Starting);
            }
        }


        /// <summary>
        /// Gets the subservice status.
        /// </summary>
        public SubServiceStatus SubServiceStatus
        {
            get
            {
                return this.subServiceStatusManager.ComponentLifetimeStatus;
            }
        }

        /// <summary>
        /// Starts the subservice, blocking until it has started.
        /// </summary>
        public void Start()
        {
            // Blocks until OnStart returns. If OnStart throws, this still returns, and the
            // exception does not reach the caller.
            this.subServiceStatusManager.Start();
        }

        /// <summary>
        /// Starts the subservice, not blocking.
        /// </summary>
        public void StartAsync()
        {
            this.subServiceStatusManager.StartAsync();
        }

        /// <summary>
        /// Stops the subservice, blocking until the subservice has been stopped.
        /// </summary>
        public void Stop()
        {
            this.subServiceStatusManager.Stop();
        }

        /// <summary>
        /// Stops the subservice, not blocking.
        /// </summary>
        public void StopAsync()
        {
            this.subServiceStatusManager.StopAsync();
        }

        /// <summary>
        /// Blocks until shutdown has occurred on the service.
        /// This method is useful for implementing a daemonFunc.
        /// </summary>
        public void WaitTillTimeOutOrStopping(int millisecondsTimeout)
        {
            // int times long is computed as long, so large millisecond values do not overflow int.
            // -1 becomes -1 ms, which WaitOne treats as no timeout.
            this.WaitTillTimeOutOrStopping(new TimeSpan(millisecondsTimeout * TimeSpan.TicksPerMillisecond));
        }

        /// <summary>
        /// Blocks until shutdown has occurred on the service.
        /// This method is useful for implementing a daemonFunc.
        /// </summary>
        public void WaitTillTimeOutOrStopping(TimeSpan timeout)
        {
            // Sets the event again only when it was actually signaled. A timeout leaves it
            // untouched.
            if (this.SubServiceStopping.WaitOne(timeout))
            {
                this.SubServiceStopping.Set();
            }
        }

        /// <summary>
        /// Blocks until shutdown has occurred on the service.
        /// This method is useful for implementing a daemonFunc.
        /// </summary>
        public void WaitTillStopping()
        {
            this.SubServiceStopping.WaitOne();
            this.SubServiceStopping.Set();
        }

        #endregion

        #region Protected Abstract Members

        protected abstract void OnStart();

        /// <summary>
        /// This method should typically be called at the beginning of internal shutdown logic.
        /// This allows other methods to respond to information that a shutdown is in progress.
        /// </summary>
        protected abstract void OnStop();

        #endregion

        #region Private Methods

        /// <summary>
        /// Invokes the internal OnStart().
        /// </summary>
        private void InvokeOnStart(object sender, EventArgs args)
        {
            // Reset before OnStart so that a stop signal left from the previous run does not
            // release the new run's waiters at once.
            this.SubServiceStopping.Reset();
            this.OnStart();
        }

        private void InvokeOnStop(object sender, EventArgs args)
        {
            // Set before OnStop so that loops blocked in WaitTillStopping wake up and wind down
            // while OnStop runs.
            this.SubServiceStopping.Set();
            this.OnStop();
        }

        public AutoResetEvent SubServiceStopping { get; private set; }

        #endregion
    }
}
