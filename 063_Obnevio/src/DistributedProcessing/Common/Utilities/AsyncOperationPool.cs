using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;

namespace Obnevio.DistributedProcessing.Common.Utilities
{
  /// <summary>
  /// Not thread safe class to host pending asynchronous operations.  
  /// This class is expected to be used when the entity that is waiting for async operations to complete is running on a single thread,
  /// and wants to be able to check the status of these.  
  /// </summary>
  /// <remarks>
  /// Example usage scenario is when the thread has an active LfApplication (i.e. whose objects can't be used from other threads). This 
  /// thread would start an async operations, while periodically checking the status of multiple previous async operations.  
  /// When used instead of AsyncOperationPool which internally is using locks on each class member, the locks would be unnecessary 
  /// if they were used from one thread.
  /// </remarks>
  internal class SingleThreadAsyncOperationPool<TOperationOutput>
  {
    /// <summary>
    /// Completed operations stay in memory at least this long before CleanupCompletedOperations may
    /// drop them.
    /// </summary>
    public SingleThreadAsyncOperationPool(TimeSpan timeCompletedOperationsToBeKeptInMemory)
    {
      this.timeCompletedOperationsToBeKeptInMemory = timeCompletedOperationsToBeKeptInMemory;
    }

    /// <summary>
    /// Ids come from a counter that starts at 1, so no id returned is one IsInvalid reports as
    /// invalid; after long.MaxValue the counter wraps to 1.
    /// </summary>
    public AsyncOperationId StartNewOperation()
    {
      var next = nextOperationId;
      nextOperationId = nextOperationId.GetNext();
      operationData[next] = new AsyncOperationDataItem<TOperationOutput>(next);

      return next;
    }

    /// <summary>
    /// This function is called by the same thread that created the AsyncOperationId 
    /// </summary>
    public void EndOperation(AsyncOperationId asyncOperationId, TOperationOutput operationOutput)
    {
      // Unknown or already removed ids are ignored, so ending twice or after removal is harmless.
      if (!Contains(asyncOperationId))
      {
        return;
      }

      // Completion must be set before the event fires, so the completion time is stamped before
      // any waiter wakes.
      operationData[asyncOperationId].OperationCompleted = true;
      operationData[asyncOperationId].OperationOutput = operationOutput;
      operationData[asyncOperationId].OperationCompletedEvent.Set();
    }

    /// <summary>
    /// Ids are collected first and removed afterwards, because the dictionary cannot be changed
    /// while it is being enumerated.
    /// </summary>
    public void CleanupCompletedOperations()
    {
      var operationsToBeRemoved = operationData.Values.Cast<AsyncOperationDataItem<TOperationOutput>>().
        Where(dataItem => ShouldOperationBeCleanedUp(dataItem))
         .Select(dataItem => dataItem.Id)
         .ToList();
      foreach (var operationId in operationsToBeRemoved)
      {
        RemoveOperation(operationId);
      }
    }
    /// <summary>
    /// Ends the operation with a default output first so that threads waiting on its handle are
    /// released before the entry goes away.
    /// </summary>
    public void RemoveOperation(AsyncOperationId asyncOperationId)
    {
      EndOperation(asyncOperationId, default(TOperationOutput));
      operationData.Remove(asyncOperationId);
    }

    /// <summary>
    /// True whenever the id is known, even if the operation has not finished; the output is then
    /// the default value.
    /// </summary>
    public bool TryGetOutput(AsyncOperationId asyncOperationId, out TOperationOutput operationOutput)
    {
      if (!Contains(asyncOperationId))
      {
        operationOutput = default(TOperationOutput);
        return false;
      }

      operationOutput = operationData[asyncOperationId].OperationOutput;
      return true;
    }

    public bool TryGetWaitHandle(AsyncOperationId asyncOperationId, out OneTimeEventWaitHandle waitHandle)
    {
      if (!Contains(asyncOperationId))
      {
        waitHandle = null;
        return false;
      }

      waitHandle = operationData[asyncOperationId].OperationCompletedEvent;
      return true;
    }

    private bool Contains(AsyncOperationId asyncOperationId)
    {
      return operationData.ContainsKey(asyncOperationId);
    }

    /// <summary>
    /// Only completed operations older than the retention time qualify; pending ones are never
    /// cleaned up.
    /// </summary>
    private bool ShouldOperationBeCleanedUp(AsyncOperationDataItem<TOperationOutput> operationDataItem)
    {
      return operationDataItem.OperationCompleted && ((DateTime.Now - operationDataItem.TimeOperationCompleted) > timeCompletedOperationsToBeKeptInMemory);
    }

    #region Data members
    private Dictionary<AsyncOperationId, AsyncOperationDataItem<TOperationOutput>> operationData = new Dictionary<AsyncOperationId, AsyncOperationDataItem<TOperationOutput>>();

    private class AsyncOperationDataItem<TOperationOutput_>
    {
      public AsyncOperationDataItem(AsyncOperationId id)
      {
        this.Id = id;
        this.OperationCompletedEvent = new OneTimeEventWaitHandle();
      }

      public AsyncOperationId Id { get; private set; }
      public TOperationOutput_ OperationOutput { get; set; }
      public OneTimeEventWaitHandle OperationCompletedEvent { get; set; }

      #region Data members
      private DateTime timeOperationCompleted;
      public bool OperationCompleted
      {
        get { return operationCompleted; }
        // Setting true restamps the completion time each time, so a second EndOperation call
        // pushes the cleanup back.
        set
        {
          operationCompleted = value;
          if (this.operationCompleted)
          {
            timeOperationCompleted = DateTime.Now;
          }
        }
      } private bool operationCompleted;

      public DateTime TimeOperationCompleted
      {
        get
        {
          return timeOperationCompleted;
        }
      }
      #endregion Data members
    }

    #region Data members
    private AsyncOperationId nextOperationId = new AsyncOperationId(1);
    private TimeSpan timeCompletedOperationsToBeKeptInMemory;
    #endregion Data members
    #endregion Data members
  }

  #region AsyncOperationId
  /// <summary>
  /// Pool operation id; zero marks an invalid id.
  /// </summary>
  [DataContract]
  public struct AsyncOperationId
  {
    public AsyncOperationId(long id) : this()
    {
      this.Id = id;
    }

    [DataMember]
    public long Id { get; set; }

    /// <summary>
    /// Returns true if this is an AsyncOperationId which is known to be invalid.
    /// </summary>
    public bool IsInvalid()
    {
      return this.Id == 0;
    }

    /// <summary>
    /// Gets the next operation id, restarting from 1 when reaching long.MaxValue.
    /// </summary>
    public AsyncOperationId GetNext()
    {
      if (Id != Int64.MaxValue)
      {
        return new AsyncOperationId(Id + 1);
      }
      else
      {
        return new AsyncOperationId(1);
      }
    }

    public override string ToString()
    {
      return Id.ToString();
    }
  }

  #endregion AsyncOperationId

  /// <summary>
  /// The parameterless form means an unknown operation, reported as complete so callers stop
  /// waiting for it.
  /// </summary>
  public class AsyncOperationOutputStatus
  {
    public AsyncOperationOutputStatus(): this(false, true)
    {
    }

    public AsyncOperationOutputStatus(bool operationExists, bool operationComplete)
    {
      this.OperationComplete = operationComplete;
      this.OperationExists = operationExists;
    }

    public bool OperationExists { get; set; }
    public bool OperationComplete { get; set; }
  }

  /// <summary>
  /// Thread-safe pool: a reader/writer lock around a SingleThreadAsyncOperationPool, plus a timer
  /// that drops completed operations.
  /// </summary>
  public class AsyncOperationPool<TOperationOutput>
  {
    /// <summary>
    /// Keeps completed operations for ten minutes by default.
    /// </summary>
    public AsyncOperationPool()
      : this(new TimeSpan(0, 10, 0))
    {
    }

    public AsyncOperationPool(TimeSpan minTimeCompletedOperationsToBeKeptInMemory)
    {
      this.timeCompletedOperationsToBeKeptInMemory = minTimeCompletedOperationsToBeKeptInMemory;
      this.operationPool = new SingleThreadAsyncOperationPool<TOperationOutput>(minTimeCompletedOperationsToBeKeptInMemory);

      // Cleanup runs every retention period, so an entry can outlive its retention by up to one
      // more period.
      this.cleanupTimer = new Timer(CleanupLongLivedCompletedOperations, null, this.timeCompletedOperationsToBeKeptInMemory, this.timeCompletedOperationsToBeKeptInMemory);
    }

    #region Public methods
    public AsyncOperationId StartNewOperation()
    {
      dataLock.EnterWriteLock();
      try
      {
        return operationPool.StartNewOperation();
      }
      finally
      {
        dataLock.ExitWriteLock();
      }
    }

    /// <summary>
    /// This function is called by the same thread that created the AsyncOperationId 
    /// </summary>
    public void EndOperation(AsyncOperationId asyncOperationId, TOperationOutput operationOutput)
    {
      // A read lock is enough here because ending changes an existing entry and not the
      // dictionary; writers of the dictionary still wait for it.
      dataLock.EnterReadLock();
      try
      {
        operationPool.EndOperation(asyncOperationId, operationOutput);
      }
      finally
      {
        dataLock.ExitReadLock();
      }
    }

    public void RemoveOperation(AsyncOperationId asyncOperationId)
    {
      dataLock.EnterWriteLock();
      try
      {
        operationPool.RemoveOperation(asyncOperationId);
      }
      finally
      {
        dataLock.ExitWriteLock();
      }
    }

    /// <summary>
    /// Waits outside the lock so a long wait does not block other callers. Timeout is in
    /// milliseconds, with Timeout.Infinite to wait without limit.
    /// </summary>
    public AsyncOperationOutputStatus TryGetOutputWhenOperationTerminates(AsyncOperationId asyncOperationId, int timeout, out TOperationOutput operationOutput)
    {
      operationOutput = default(TOperationOutput);

      OneTimeEventWaitHandle waitHandle;
      var tryResult = false;

      dataLock.EnterReadLock();
      try
      {
        tryResult = operationPool.TryGetWaitHandle(asyncOperationId, out waitHandle);
      }
      finally
      {
        dataLock.ExitReadLock();
      }

      if (!tryResult)
      {
        return new AsyncOperationOutputStatus
        {
          OperationComplete = true,
          OperationExists = false
        };
      }

      var completed = waitHandle.WaitOne(timeout);
      if (!completed)
      {
        return new AsyncOperationOutputStatus
        {
          OperationComplete = false,
          OperationExists = true
        };
      }

      // The entry may be removed while this thread waits; OperationExists is then false even
      // though the operation completed.
      dataLock.EnterReadLock();
      try
      {
        tryResult = operationPool.TryGetOutput(asyncOperationId, out operationOutput);
      }
      finally
      {
        dataLock.ExitReadLock();
      }

      return new AsyncOperationOutputStatus
      {
        OperationComplete = true,
        OperationExists = tryResult
      };
    }

    /// <summary>
    /// Waits with no time limit and returns only whether the output was found.
    /// </summary>
    public bool TryGetOutputWhenOperationTerminates(AsyncOperationId asyncOperationId, out TOperationOutput operationOutput)
    {
      return TryGetOutputWhenOperationTerminates(asyncOperationId, Timeout.Infinite, out operationOutput).OperationExists;
    }

    #region CleanupLongLivedCompletedOperations
    /// <summary>
    /// Timer callbacks can overlap on pool threads; the flag skips a run while the previous one is
    /// still working.
    /// </summary>
    private void CleanupLongLivedCompletedOperations(object obj)
    {
      lock (cleanupLock)
      {
        if (cleanupRunning)
        {
          return;
        }
        cleanupRunning = true;
      }

      dataLock.EnterWriteLock();
      try
      {
        operationPool.CleanupCompletedOperations();
      }
      finally
      {
        dataLock.ExitWriteLock();

        // The flag is cleared in the finally block so that a failed cleanup does not block all
        // later runs.
        lock (cleanupLock)
        {
          cleanupRunning = false;
        }
      }
    }
    #endregion CleanupLongLivedCompletedOperations
    #endregion Public methods

    #region Data members
    private SingleThreadAsyncOperationPool<TOperationOutput> operationPool;
    private TimeSpan timeCompletedOperationsToBeKeptInMemory;
    private Timer cleanupTimer;
    private bool cleanupRunning;
    private object cleanupLock = new object();
    private ReaderWriterLockSlim dataLock = new ReaderWriterLockSlim();
    #endregion Data members
  }
}
