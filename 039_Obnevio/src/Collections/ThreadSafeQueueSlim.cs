using System;
using System.Collections.Generic;
using System.Threading;

namespace Obnevio.Collections
{
    /// <summary>
    /// Wrapper for the generic queue class that protects all operations with a ReaderWriterLockSlim.
    /// Read/write permissions are locked appropriately depending on whether the operation
    /// changes the queue or simply reads the queue contents.
    /// </summary>
    public class ThreadSafeQueueSlim<T> : Queue<T>, IDisposable
    {
        /// <summary>
        /// The reader writer lock which is used for read write access.
        /// </summary>
        private ReaderWriterLockSlim queueLock = new ReaderWriterLockSlim();

        /// <summary>
        /// The monitor object returned by SyncRoot. Every operation holds it, so a caller that locks it is synchronized with them.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Creates a new ThreadSafeQueueSlim instance.
        /// </summary>
        public ThreadSafeQueueSlim()
            : base()
        {
        }

        /// <summary>
        /// Creates a new ThreadSafeQueueSlim instance that is empty and has the specified initial capacity.
        /// </summary>
        /// <param name="capacity">The initial number of elements that the ThreadSafeQueueSlim can contain.</param>
        public ThreadSafeQueueSlim(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Creates a new ThreadSafeQueueSlim instance that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied.
        /// </summary>
        /// <param name="collection">The collection whose elements are copied to the ThreadSafeQueueSlim.</param>
        public ThreadSafeQueueSlim(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Gets a value indicating whether the ThreadSafeQueueSlim contains no elements.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                lock (syncRoot)
                {
                    queueLock.EnterReadLock();
                    try
                    {
                        // This reads base.Count rather than this.Count. The lock uses the default
                        // no-recursion policy, so entering the read lock again through the hiding
                        // Count property would throw LockRecursionException.
                        return base.Count == 0;
                    }
                    finally
                    {
                        queueLock.ExitReadLock();
                    }
                }
            }
        }

        /// <summary>
        /// The number of elements actually contained in the ThreadSafeQueueSlim.
        /// </summary>
        public new int Count
        {
            // Locking applies only when the caller holds a ThreadSafeQueueSlim<T> reference. These
            // members hide the Queue<T> members with new, so a call through a Queue<T> reference
            // reaches the unlocked base member.
            get
            {
                lock (syncRoot)
                {
                    queueLock.EnterReadLock();
                    try
                    {
                        return base.Count;
                    }
                    finally
                    {
                        queueLock.ExitReadLock();
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether access to the ThreadSafeQueueSlim is synchronized (thread safe).
        /// </summary>
        /// <value><b>true</b> if access to the ThreadSafeQueueSlim is synchronized (thread safe); otherwise, <b>false</b>.</value>
        public bool IsSynchronized
        {
            get { return true; }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the ThreadSafeQueueSlim.
        /// </summary>
        /// <value>An object that can be used to synchronize access to the ThreadSafeQueueSlim.</value>
        public object SyncRoot
        {
            // This returns the monitor object that every operation holds, not the queue.
            get { return syncRoot; }
        }

        /// <summary>
        /// Returns the object at the beginning of the ThreadSafeQueueSlim without removing it.
        /// </summary>
        /// <returns>The object at the beginning of the ThreadSafeQueueSlim.</returns>
        public new T Peek()
        {
            // An empty queue gives default(T) instead of throwing, so a caller cannot tell an
            // empty queue from a stored default value.
            T peekItem = default(T);
            lock (syncRoot)
            {
                queueLock.EnterReadLock();
                try
                {
                    if (base.Count > 0)
                        peekItem = base.Peek();
                }
                finally
                {
                    queueLock.ExitReadLock();
                }
            }
            return peekItem;
        }

        /// <summary>
        /// Removes and returns the object at the beginning of the ThreadSafeQueueSlim.
        /// </summary>
        /// <returns>The object that is removed from the beginning of the ThreadSafeQueueSlim.</returns>		
        public new T Dequeue()
        {
            T dequeueItem = default(T);
            lock (syncRoot)
            {
                queueLock.EnterWriteLock();
                try
                {
                    // On an empty queue Queue<T>.Dequeue throws InvalidOperationException. The finally
                    // block still releases the write lock first.
                    dequeueItem = base.Dequeue();
                }
                finally
                {
                    queueLock.ExitWriteLock();
                }
            }
            return dequeueItem;
        }

        /// <summary>
        /// Adds an object to the end of the ThreadSafeQueueSlim.
        /// </summary>
        /// <param name="item">The object to enqueue.</param>
        public new void Enqueue(T item)
        {
            lock (syncRoot)
            {
                queueLock.EnterWriteLock();
                try
                {
                    base.Enqueue(item);
                }
                finally
                {
                    queueLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Dequeue all items from the queue, returning the items in a list.
        /// </summary>
        /// <returns>A list of all the items in the queue.</returns>		
        public IEnumerable<T> GetAllItems()
        {
            // A write lock, not a read lock, is needed because the copy and the clear must happen
            // as one step.
            lock (syncRoot)
            {
                queueLock.EnterWriteLock();
                try
                {
                    // The copy enumerates the base queue directly, so it does not enter the lock a
                    // second time.
                    return new List<T>(this);
                }
                finally
                {
                    // The clear happens while the write lock is still held. An Enqueue from another
                    // thread therefore cannot land between the copy and the clear and be dropped. Keep
                    // the clear before ExitWriteLock.
                    base.Clear();
                    queueLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Clears the ThreadSafeQueueSlim of all elements.
        /// </summary>
        public new void Clear()
        {
            lock (syncRoot)
            {
                queueLock.EnterWriteLock();
                try
                {
                    base.Clear();
                }
                finally
                {
                    queueLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Implements IDisposable.  Disposes the <see cref="ReaderWriterLockSlim"/> alloted for read/write lock management.
        /// </summary>
        public void Dispose()
        {
            // After this call, every member that enters the lock throws ObjectDisposedException.
            // IsSynchronized and SyncRoot still return values.
            this.queueLock.Dispose();
        }
    }
}
