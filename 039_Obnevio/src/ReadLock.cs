namespace Obnevio.Threading
{
    using System;
    using System.Threading;

    /// <summary>
    /// Holds a read lock on a ReaderWriterLockSlim until disposed.
    /// </summary>
    public class ReadLock : IDisposable
    {
        /// <summary>
        /// The lock that is held by this ReadLock.
        /// </summary>
        private ReaderWriterLockSlim heldLock;

        /// <summary>
        /// Initializes a new instance of the <c>ReadLock</c>
        /// class.  Enters the read lock.
        /// </summary>
        /// <param name="lockToEnter">The <c>ReaderWriterLockSlim</c> lock that we are entering.</param>
        public ReadLock(ReaderWriterLockSlim lockToEnter)
        {
            this.heldLock = lockToEnter;
            if (this.heldLock != null)
            {
                // Entered on the constructing thread. ReaderWriterLockSlim needs the exit on that
                // same thread, so dispose it where it was created, normally with using.
                this.heldLock.EnterReadLock();
            }
        }

        /// <summary>
        /// Disposes this object, exits the thread lock if previously entered.
        /// </summary>
        public void Dispose()
        {
            if (this.heldLock != null)
            {
                // A null lock makes both the enter and this exit no-ops. Disposing twice exits
                // twice, and the second exit throws once the lock is no longer held.
                this.heldLock.ExitReadLock();
            }

            GC.SuppressFinalize(this);
        }
    }
}
