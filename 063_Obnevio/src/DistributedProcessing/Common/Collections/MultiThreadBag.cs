using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Obnevio.DistributedProcessing.Common.Collections
{
    /// <summary>
    /// This collection is efficient when used in a multi-threaded environment 
    /// where each thread only uses its own information most of the time.  This
    /// scenario will occur if, for each thread, adding and taking items is commonly 
    /// done only by that thread.
    /// </summary>
    public class MultiThreadBag<T> : IDisposable
    {
        /// <summary>
        /// One list and one lock per slot. A thread always maps to the same slot, so threads that
        /// map to different slots never contend when adding.
        /// </summary>
        List<List<T>> valuesPerThread = new List<List<T>>();
        List<Object> threadLocks = new List<Object>();
        /// <summary>
        /// Adders share the read side. TakeAll takes the write side to drain every slot at once.
        /// </summary>
        ReaderWriterLockSlim readerWriterLockSlim = new ReaderWriterLockSlim();
        int numberOfThreads;
        public ManualResetEventSlim ItemsAvailableEvent { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="numberOfQueues">Number of queues to multiplex between.  In general,
        /// this should be equal to the number of threads in your app.</param>
        public MultiThreadBag( int numberOfQueues = 10 )
        {
            // numberOfQueues must be positive, since zero makes every Add divide by zero.
            numberOfThreads = numberOfQueues;
            ItemsAvailableEvent = new ManualResetEventSlim( initialState: false );
            for( int i = 0; i < numberOfQueues; i++ )
            {
                valuesPerThread.Add( new List<T>() );
                threadLocks.Add( new Object() );
            }
        }

        /// <summary>
        /// Adds an object to this collection
        /// </summary>
        public void Add( T obj )
        {
            readerWriterLockSlim.EnterReadLock();
            try
            {
                // The slot is the managed thread ID modulo the slot count. For example, thread 23
                // with 10 slots uses slot 3.
                int key = Thread.CurrentThread.ManagedThreadId % numberOfThreads;
                lock( threadLocks[key] )
                {
                    valuesPerThread[key].Add( obj );
                }
                // Set while still holding the read lock, so it cannot fall between TakeAll's drain
                // and its Reset and be lost.
                ItemsAvailableEvent.Set();
            }
            finally
            {
                readerWriterLockSlim.ExitReadLock();
            }
        }

        /// <summary>
        /// Adds objects to this collection
        /// </summary>
        public void Add( IEnumerable<T> objects )
        {
            readerWriterLockSlim.EnterReadLock();
            try
            {
                int key = Thread.CurrentThread.ManagedThreadId % numberOfThreads;
                lock( threadLocks[key] )
                {
                    foreach( var obj in objects )
                    {
                        valuesPerThread[key].Add( obj );
                    }
                }
                ItemsAvailableEvent.Set();
            }
            finally
            {
                readerWriterLockSlim.ExitReadLock();
            }
        }

        /// <summary>
        /// Waits until items are available, then removes all items from this collection and returns them
        /// </summary>
        public List<T> BlockAndTakeAll()
        {
            // Waiting and taking are separate steps, so another taker can drain the bag first and
            // this can return an empty list.
            ItemsAvailableEvent.Wait();
            return TakeAll();
        }

        /// <summary>
        /// Removes all items from this collection and returns them
        /// </summary>
        public List<T> TakeAll()
        {
            // Items come back grouped by slot, not in the order they were added.
            List<T> listToReturn = new List<T>();
            readerWriterLockSlim.EnterWriteLock();
            try
            {
                for( int i = 0; i < numberOfThreads; i++ )
                {
                    listToReturn.AddRange( valuesPerThread[i] );
                    valuesPerThread[i].Clear();
                }
                // Reset under the write lock, so no Add is in progress and the event matches the
                // now empty bag.
                ItemsAvailableEvent.Reset();
            }
            finally
            {
                readerWriterLockSlim.ExitWriteLock();
            }
            return listToReturn;
        }

        #region IDisposable interface

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Disposes the event and the lock. Using the bag afterward throws ObjectDisposedException.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if( disposing )
            {
                // dispose-only, i.e. non-finalizable logic
                DiposeObject( ItemsAvailableEvent );
                DiposeObject( readerWriterLockSlim );
            }
        }

        private void DiposeObject( IDisposable disposableObject )
        {
            if( disposableObject == null )
            {
                return;
            }
            disposableObject.Dispose();
        }
        #endregion
    }
}
