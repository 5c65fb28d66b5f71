using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Obnevio.DistributedProcessing.Common.Logging;

namespace Obnevio.DistributedProcessing.Common.Utilities
{
    /// <summary>
    /// Provides a timer that prohibiting re-entrant actions.
    /// Calling Start() will start the internal timer.
    /// After the timer has elapsed, the specified action will be run.
    /// The next time the timer is restarted will be after the specified
    /// time has elapsed after the action has completed.
    /// </summary>
    public class NonReentrantTimer : IDisposable
    {
        private object stateLock = new object();
        private Action repeatableAction;

        private System.Timers.Timer timer;
        /// <summary>
        /// Starts signaled so that Stop returns at once when no action has ever run.
        /// </summary>
        private ManualResetEventSlim actionCompleted = new ManualResetEventSlim(true);
        /// <summary>
        /// Starts true, so a new timer does nothing until Start is called.
        /// </summary>
        private bool stoppingOrStopped = true;
        private bool actionRunning;

        private ClassLogWriter2 logWriter = new ClassLogWriter2(typeof(NonReentrantTimer));

        /// <summary>
        /// Create a timer that will execute repeatableAction every
        /// time the specifed interval has elapsed. 
        /// </summary>
        /// <param name="repeatableAction">Action to perform after the timer has elapsed.</param>
        /// <param name="interval">the interval to perform the action.</param>
        public NonReentrantTimer(Action repeatableAction, TimeSpan interval)
            : this(repeatableAction, interval.TotalMilliseconds)
        {
        }

        /// <summary>
        /// Create a timer that will execute repeatableAction every
        /// time the specifed interval has elapsed. 
        /// </summary>
        /// <param name="repeatableAction">Action to perform after the timer has elapsed.</param>
        /// <param name="intervalInMilliseconds">the interval to perform the action in milliseconds.</param>
        public NonReentrantTimer(Action repeatableAction, double intervalInMilliseconds)
        {
            this.repeatableAction = repeatableAction;
            this.timer = new System.Timers.Timer(intervalInMilliseconds);
            // Fires once per Start. The timer is restarted only after the action finishes, so the
            // interval runs from the end of one run to the start of the next, and runs never
            // overlap.
            this.timer.AutoReset = false;
            this.timer.Elapsed += RunRepeatableAction;
        }

        /// <summary>
        /// Start the timer.
        /// NonReentrantTimer is initially off and must be called
        /// to start the timer.
        /// </summary>
        public void Start()
        {
            // A second Start while running returns early, so the timer is never started twice.
            lock (stateLock)
            {
                //if not stopping or stopped, we're probably already starting
                if (!stoppingOrStopped)
                    return;

                //turn the timer on
                this.stoppingOrStopped = false;

                //set initial states.
                //we should only get to this line if the action has finished
                //since we don't leave "stopping" state until the action is done.
                //but better safe than sorry, especially with regards to threading.
                this.actionRunning = false;
                // Makes sure a later Stop cannot block on an event left reset by an earlier run.
                this.actionCompleted.Set();
            }
            
            //start the timer
            this.timer.Start();
        }

        /// <summary>
        /// Stop the timer.
        /// Stopping the timer is a blocking action that will
        /// wait until the repeatable action is complete.
        /// </summary>
        public void Stop()
        {
            //no longer is start/stopping or stopped
            lock (stateLock)
            {
                // Once this flag is set, SetStatusAsNotRunning will not restart the timer. A tick
                // already pending is rejected by SetStatusAsRunningIfActionCanBeRun. Calling Stop
                // from inside the action blocks forever, because the wait below is for that same
                // action to finish.
                this.stoppingOrStopped = true;
            }

            //gets automatically set if it's currently not running
            this.actionCompleted.Wait();
        }

        /// <summary>
        /// Triggers the repeatable action to execute without
        /// restarting the timer.  This method is not blocking.
        /// </summary>
        public void TriggerAction()
        {
            // Runs on the thread pool. The request is dropped if the timer is stopped or a run is
            // already in progress. A triggered run stops the pending tick, so the next timed run
            // comes a full interval after it.
            Task.Factory.StartNew(() => RunRepeatableAction(this, null));
        }

        /// <summary>
        /// This is the internal logic for how the timer will execute
        /// the repeatable action.  
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RunRepeatableAction(Object sender, ElapsedEventArgs e)
        {
            //try to set the status to running. Or return if we cannot.
            bool actionCanBeRun = this.SetStatusAsRunningIfActionCanBeRun();

            // This early return is what prevents reentrancy: a second caller leaves here while
            // another run holds actionRunning.
            if (!actionCanBeRun) return;

            //otherwise execute the action.
            try
            {
                this.repeatableAction();
            }
            catch(Exception exception)
            {
                // Exceptions are logged and swallowed so that one failing run does not end the
                // cycle.
                logWriter.WriteGeneralException("RunRepeatableAction", exception);
            }
            finally
            {
                //restore status even an exception occured.
                this.SetStatusAsNotRunning();
            }
        }

        /// <summary>
        /// Changes the internal state back to a non-running state.
        /// </summary>
        private void SetStatusAsNotRunning()
        {
            lock (this.stateLock)
            {
                this.actionRunning = false;
                this.actionCompleted.Set();

                // Restarting under the lock means a concurrent Stop either lands before this check
                // and prevents the restart, or lands after it and rejects the next tick.
                if (!this.stoppingOrStopped)
                    this.timer.Start();
            }
        }

        /// <summary>
        /// Changes the internal state to running if not 
        /// in stopping, stopped, or already running state.
        /// </summary>
        /// <returns>Returns true if the internal state was changed.</returns>
        private bool SetStatusAsRunningIfActionCanBeRun()
        {
            lock (this.stateLock)
            {
                //do we stop the action from running?
                if (stoppingOrStopped || actionRunning)
                    return false;

                // Stops a pending tick when the run came from TriggerAction. SetStatusAsNotRunning
                // restarts the interval afterwards.
                this.timer.Stop();
                this.actionRunning = true;
                // Reset under the lock before returning, so any Stop that sets the flag after this
                // point waits for this run.
                this.actionCompleted.Reset();
            }

            return true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);                      
        }

        /// <summary>
        /// Disposing releases only the timer and does not wait for a running action. Stop is the
        /// call that waits.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DiposeObject(this.timer);
            }
        }

        private void DiposeObject(IDisposable disposableObject)
        {
            if (disposableObject == null) return;
            disposableObject.Dispose();
        }
    }
}
