using System.Threading;

namespace Obnevio.DistributedProcessing.Common.Utilities
{
    /// <summary>
    /// A wait handle that can be waited on multiple times, but calling Set it is guaranteed to set the event one time.  Uses C# lock syntax; see C# language specifications for details about lock syntax.
    /// </summary>
    public class OneTimeEventWaitHandle
    {
        private object objLock = new object();
        private ManualResetEvent manualResetEvent;
        private bool eventOccured;
        private bool disposed;
        /// <summary>
        /// Counts threads between creating or reading the event and finishing their wait. The event
        /// is not disposed while this is above zero.
        /// </summary>
        private int numberOfThreadsThatHaveReferenceToResetEvent;

        private bool SafeToExplicitlyDisposeResetEvent
        {
            get
            {
                if (!this.eventOccured)
                    return false;

                if (this.numberOfThreadsThatHaveReferenceToResetEvent > 0)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Waits for the event to be set.  
        /// </summary>
        /// <param name="timeout">Number of milliseconds to wait until the call to wait should be terminated.  Specify -1 to never time out (assuming the event is set).</param>
        /// <returns>True if the event has occured, false if the timeout was hit.</returns>
        public bool WaitOne(int timeout = -1)
        {
            bool ret;
            lock (this.objLock)
            {
                // After Set, the call returns true at once without creating or touching a kernel
                // event.
                if (this.disposed || this.eventOccured)
                    return true;

                // The event is created only when some thread actually has to block.
                if (this.manualResetEvent == null)
                    this.manualResetEvent = new ManualResetEvent(false);

                // Incremented in the same lock that created the event, so Set cannot dispose it
                // before this thread waits on it.
                this.numberOfThreadsThatHaveReferenceToResetEvent++;
            }

            // Waits outside the lock so that Set can take the lock. Returns false on timeout; -1
            // means wait without limit.
            ret = this.manualResetEvent.WaitOne(timeout);

            lock (this.objLock)
            {
                this.numberOfThreadsThatHaveReferenceToResetEvent--;

                // After Set, the last waiter to leave disposes the event.
                this.DisposeResetEventIfSafe();

                return ret;
            }
        }

        /// <summary>
        /// Sets the event.  This method is idempotent. 
        /// </summary>
        public void Set()
        {
            lock (this.objLock)
            {
                if (this.disposed || this.eventOccured)
                    return;


                // If no event exists, nobody is blocked, and setting the flag is enough for later
                // callers.
                if (this.manualResetEvent != null)
                    this.manualResetEvent.Set();

                this.eventOccured = true;
                this.DisposeResetEventIfSafe();
            }
        }

        private void DisposeResetEventIfSafe()
        {
            if (!this.SafeToExplicitlyDisposeResetEvent)
                return;

            if (this.manualResetEvent != null)
                this.manualResetEvent.Dispose();

            // Also makes later WaitOne calls return true and later Set calls do nothing.
            disposed = true;
        }
    }
}
