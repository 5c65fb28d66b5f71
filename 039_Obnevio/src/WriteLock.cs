namespace Obnevio.Threading
{
    using System;
    using System.Threading;

    /// <summary>
    /// Holds a write lock on a ReaderWriterLockSlim until disposed.
    /// </summary>
    public class WriteLock : IDisposable
    {
        /// <summary>
        /// The lock that is held by this WriteLock.
        /// </summary>
        private ReaderWriterLockSlim heldLock;

        /// <summary>
        /// Initializes a new instance of the <c>WriteLock</c>
        /// class.  Enters the write lock to block the read lock.
        /// </summary>
        /// <param name="lockToEnter">The <c>ReaderWriterLockSlim</c> lock that we are entering.</param>
        public WriteLock(ReaderWriterLockSlim lockToEnter)
        {
            this.heldLock = lockToEnter;
            if (this.heldLock != null)
            {
                // Blocks until every reader and any other writer has left. Unless the lock allows
                // recursion, entering while this thread already holds it throws
                // LockRecursionException.
                this.heldLock.EnterWriteLock();
            }
        }

        /// <summary>
        /// Disposes this object, exits the thread lock if previously entered.
        /// </summary>
        public void Dispose()
        {
            if (this.heldLock != null)
            {
                // Dispose exactly once, on the thread that entered the lock.
                this.heldLock.ExitWriteLock();
            }

            GC.SuppressFinalize(this);
        }
    }
}
