/*
 * Defines the data contracts that the agent's service exchanges, and keeps two in-memory
 * registries for long-running work. ServiceFault turns an exception and its inner exceptions into
 * a chain of nested faults, then raises or returns it as FaultException<ServiceFault>.
 * AsyncServiceHelper keeps a static table of background operations guarded by a reader/writer
 * lock: a start call queues an executor on the thread pool, clients then poll progress, fetch the
 * result file as a stream and finish, and Cleanup drops entries idle for over an hour.
 * ImportSessionHelper keeps a similar table of uploads: open, point the service at a .qfx file,
 * copy the uploaded stream into it, then close, which hands the file to the session-reference
 * import service.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;
using System.Xml.Serialization;

using Obnevio.QuickFields.Agent.ComponentModel;

namespace Obnevio.QuickFields.Agent.Services
{
    using Stream = System.IO.Stream; // the core library's Obnevio.Stream namespace would hide System.IO.Stream here
  /// <summary>
  /// Fault detail sent to clients. DataMember sits on the private fields, so the wire member names
  /// are the field names, and renaming a field changes the contract. IExtensibleDataObject keeps
  /// members the local contract does not know, so they survive a round trip.
  /// </summary>
  [DataContract()]
  [Serializable]
  public class ServiceFault : IExtensibleDataObject
  {
    /// <summary>
    /// Free-text message. It becomes the exception description only when faultCode is left at its
    /// default value.
    /// </summary>
    [DataMember]
    string error;

    /// <summary>
    /// Stack trace for nested faults. The static helpers put extra context here instead, such as a
    /// transfer id or a pair of mismatched names.
    /// </summary>
    [DataMember]
    string trace;

    [DataMember]
    ServiceFaultCode faultCode;

    /// <summary>
    /// Next fault in the chain. Generate and Create build the chain with the outermost exception at
    /// the head and the innermost at the tail.
    /// </summary>
    [DataMember]
    ServiceFault innerError;

    /// <summary>
    /// Holds unknown contract members. NonSerialized keeps it out of binary serialization.
    /// </summary>
    [NonSerialized, EditorBrowsable(EditorBrowsableState.Never)]
    private ExtensionDataObject theData;

    public ServiceFault()
    {
    }

    public ServiceFault(string error, string trace, ServiceFault innerError)
    {
      this.error = error;
      this.trace = trace;
      this.innerError = innerError;
    }

    public ServiceFault(ServiceFaultCode code)
    {
      this.faultCode = code;
    }

    public ServiceFault(ServiceFaultCode code, string trace)
    {
      this.faultCode = code;
      this.trace = trace;
    }

    /// <summary>
    /// Sets error and trace to null explicitly. Create uses this constructor to wrap a chain it has
    /// already built.
    /// </summary>
    public ServiceFault(ServiceFaultCode code, ServiceFault innerError)
    {
      this.error = null;
      this.faultCode = code;
      this.trace = null;
      this.innerError = innerError;
    }

    #region IExtensibleDataObject Members

    /// <summary>
    /// XmlIgnore keeps the extension data out of XmlSerializer output.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [XmlIgnore()]
    public ExtensionDataObject ExtensionData
    {
      get { return this.theData; }
      set { this.theData = value; }
    }

    #endregion

    public ServiceFaultCode FaultCode
    {
      get { return this.faultCode; }
      set { this.faultCode = value; }
    }

    public string Error
    {
      get { return this.error; }
      set { this.error = value; }
    }

    public string Trace
    {
      get { return this.trace; }
      set { this.trace = value; }
    }

    public ServiceFault InnerError
    {
      get { return this.innerError; }
      set { this.innerError = value; }
    }

    /// <summary>
    /// Picks the error text when no code is set, otherwise the enum name of the code, and always
    /// ends by throwing.
    /// </summary>
    internal void Throw()
    {
      string exceptionDescription;
      if (this.faultCode == default(ServiceFaultCode))
        exceptionDescription = this.error;
      else
        exceptionDescription = this.faultCode.ToString();

      throw new FaultException<ServiceFault>(this, exceptionDescription);
    }

    internal void Throw(Exception error)
    {
      throw this.Generate(error);
    }

    /// <summary>
    /// Builds the exception but does not throw it. Description order: no code gives error;
    /// GenericServiceError gives exception.ToString(); any other code gives its name; an empty
    /// result falls back to exception.Message. The method mutates this.innerError, so a fault that
    /// already has an inner chain keeps it behind the new one. Example: exception A wrapping B
    /// gives the chain this → A → B → previous innerError.
    /// </summary>
    internal Exception Generate(Exception exception)
    {
      string exceptionDescription = string.Empty;
      if (this.faultCode == default(ServiceFaultCode))
        exceptionDescription = this.error;
      else if (this.faultCode == ServiceFaultCode.GenericServiceError)
        exceptionDescription = exception.ToString();
      else
        exceptionDescription = this.faultCode.ToString();

      if (string.IsNullOrEmpty(exceptionDescription))
        exceptionDescription = exception.Message;

      // Pushing from the outermost exception inward and then popping builds the innermost fault
      // first. Each pop then wraps the previous one, so the outermost exception ends up at the
      // head.
      System.Collections.Generic.Stack<Exception> exceptionStack = new System.Collections.Generic.Stack<Exception>();
      for (Exception currentException = exception; currentException != null; currentException = currentException.InnerException)
        exceptionStack.Push(currentException);

      while (exceptionStack.Count > 0)
      {
        Exception currentException = exceptionStack.Pop();
        this.innerError = new ServiceFault(currentException.Message, currentException.StackTrace, this.innerError);
      }

      // The fault is logged here, so every caller of Generate or Throw produces a log entry even
      // if it only returns the exception.
      FaultException<ServiceFault> generatedException = new FaultException<ServiceFault>(this, exceptionDescription);
      Runtime.AgentLogger.WriteException(generatedException);
      return generatedException;
    }

    /// <summary>
    /// Static form used by callers. trace carries context text, and innerException may be null, in
    /// which case no nested faults are added.
    /// </summary>
    internal static void Throw(ServiceFaultCode serviceFaultCode, string trace, Exception innerException = null)
    {
      ServiceFault fault = new ServiceFault(serviceFaultCode, trace);
      fault.Throw(innerException);
    }

    /// <summary>
    /// Same as the static Throw but returns the exception, for call sites that write "throw
    /// ServiceFault.Generate(...)".
    /// </summary>
    internal static Exception Generate(ServiceFaultCode serviceFaultCode, string trace, Exception innerException = null)
    {
      ServiceFault fault = new ServiceFault(serviceFaultCode, trace);
      return fault.Generate(innerException);
    }

    /// <summary>
    /// Builds the same chain as Generate without throwing or logging. Example: code X with A
    /// wrapping B returns Fault(X, inner: Fault(A.Message, A.StackTrace, inner: Fault(B.Message,
    /// B.StackTrace, null))). A null error gives Fault(X) with no inner fault.
    /// </summary>
    internal static ServiceFault Create(ServiceFaultCode faultCode, Exception error)
    {
      System.Collections.Generic.Stack<Exception> exceptionStack = new System.Collections.Generic.Stack<Exception>();
      for (Exception currentException = error; currentException != null; currentException = currentException.InnerException)
        exceptionStack.Push(currentException);

      ServiceFault newFault = null;
      while (exceptionStack.Count > 0)
      {
        Exception currentException = exceptionStack.Pop();
        newFault = new ServiceFault(currentException.Message, currentException.StackTrace, newFault);
      }

      return new ServiceFault(faultCode, newFault);
    }
  }


  /// <summary>
  /// Reply to a connect call. It carries the session id and reservation id, plus a fault slot that
  /// the reply can carry alongside them.
  /// </summary>
  [DataContract]
  [Serializable]
  public class ConnectResult : IExtensibleDataObject
  {
    [DataMember]
    string sessionid;

    [DataMember]
    string reservationId;

    [DataMember]
    ServiceFault startupFault;

    [NonSerialized, EditorBrowsable(EditorBrowsableState.Never)]
    private ExtensionDataObject theData;

    public string SessionId
    {
      get { return this.sessionid; }
      set { this.sessionid = value; }
    }

    public string ReservationId
    {
      get { return this.reservationId; }
      set { this.reservationId = value; }
    }

    public ServiceFault StartupFault
    {
      get { return this.startupFault; }
      set { this.startupFault = value; }
    }

    #region IExtensibleDataObject Members

    [EditorBrowsable(EditorBrowsableState.Never)]
    [XmlIgnore()]
    public ExtensionDataObject ExtensionData
    {
      get { return this.theData; }
      set { this.theData = value; }
    }

    #endregion
  }

  /// <summary>
  /// Sent by the client when connecting. Its properties are read-only, so values arrive only
  /// through deserialization.
  /// </summary>
  [DataContract]
  [Serializable]
  public class ConnectOptions : IExtensibleDataObject
  {
    [DataMember]
    string originalSessionId;

    [DataMember]
    string originalReservation;

    [DataMember]
    string cultureInfo;

    [NonSerialized, EditorBrowsable(EditorBrowsableState.Never)]
    private ExtensionDataObject theData;

    public string SessionId
    {
      get { return this.originalSessionId; }
    }

    public string ReservationId
    {
      get { return this.originalReservation; }
    }

    public string CultureString
    {
      get { return this.cultureInfo; }
    }

    /// <summary>
    /// Sets only the thread's UI culture, not CurrentCulture. Example: "de-DE" while the thread is
    /// "en-US" creates and applies de-DE. "DE-de" while the thread is already de-DE does nothing,
    /// since the compare ignores case. An empty or null name applies the application default.
    /// </summary>
    public void ApplyThreadCulture()
    {
      try
      {
        if (!string.IsNullOrEmpty(this.cultureInfo) && !string.Equals(Thread.CurrentThread.CurrentUICulture.Name, this.cultureInfo, StringComparison.OrdinalIgnoreCase))
        {
          System.Globalization.CultureInfo c = new System.Globalization.CultureInfo(this.cultureInfo);
          Thread.CurrentThread.CurrentUICulture = c;
        }
        else if (string.IsNullOrEmpty(this.cultureInfo))
        {
          AgentApplication.Instance.UpdateThreadCulture();
        }
      }
      catch
      {
        // Clearing the stored name sends later calls on this object straight to the default
        // branch, instead of retrying a name that failed, for example one CultureInfo rejects.
        this.cultureInfo = string.Empty;
        AgentApplication.Instance.UpdateThreadCulture();
      }
    }

    #region IExtensibleDataObject Members

    [EditorBrowsable(EditorBrowsableState.Never)]
    [XmlIgnore()]
    public ExtensionDataObject ExtensionData
    {
      get { return this.theData; }
      set { this.theData = value; }
    }

    #endregion
  }

  /// <summary>
  /// Scheduling options for a task. Unlike the other contracts here it carries no [Serializable],
  /// so it travels only through the data contract serializer.
  /// </summary>
  [DataContract]
  public class TaskOptions : IExtensibleDataObject
  {
    [DataMember]
    string instanceId;

    [DataMember]
    bool mustBeNewInstance;

    [DataMember]
    string sessionReferenceName;

    [DataMember]
    ScheduleOptionFlags scheduleOptionsFlags;

    [DataMember]
    string taskName;

    [DataMember]
    string taskDescription;

    [DataMember]
    int schedulePriority;

    [NonSerialized, EditorBrowsable(EditorBrowsableState.Never)]
    private ExtensionDataObject theData;

    public string InstanceId
    {
      get { return this.instanceId; }
      set { this.instanceId = value; }
    }

    public int SchedulePriority
    {
      get { return this.schedulePriority; }
      set { this.schedulePriority = value; }
    }

    public bool MustBeNewInstance
    {
      get { return this.mustBeNewInstance; }
      set { this.mustBeNewInstance = value; }
    }

    /// <summary>
    /// Exposes the field that is serialized under the member name sessionReferenceName.
    /// </summary>
    public string SessionReferenceId
    {
      get { return this.sessionReferenceName; }
      set { this.sessionReferenceName = value; }
    }

    public ScheduleOptionFlags OptionFlags
    {
      get { return this.scheduleOptionsFlags; }
      set { this.scheduleOptionsFlags = value; }
    }

    /// <summary>
    /// The user-visible name of the task.
    /// </summary>
    public string TaskName
    {
      get { return this.taskName; }
      set { this.taskName = value; }
    }

    /// <summary>
    /// The user-visible description of the task.
    /// </summary>
    public string TaskDescription
    {
      get { return this.taskDescription; }
      set { this.taskDescription = value; }
    }

    #region IExtensibleDataObject Members

    [EditorBrowsable(EditorBrowsableState.Never)]
    [XmlIgnore()]
    public ExtensionDataObject ExtensionData
    {
      get { return this.theData; }
      set { this.theData = value; }
    }

    #endregion
  }

  /// <summary>
  /// Payload slot of a transfer page. Because item is typed object, the serializer can only read
  /// types listed in KnownType, so a new carried type must be added here too.
  /// </summary>
  [Serializable]
  [DataContract]
  // the items a transfer carries; Mono's client does not apply the contract's ServiceKnownType list to this object member
  [KnownType(typeof(Schedule)), KnownType(typeof(SessionReference)), KnownType(typeof(Results)), KnownType(typeof(OutputLogReference))]
  [KnownType(typeof(Settings)), KnownType(typeof(CurrentScheduleSnapshot)), KnownType(typeof(InstanceDetails)), KnownType(typeof(Runtime.InstanceStatus))]
  public class GenericTransferItem : IExtensibleDataObject
  {
    /// <summary>
    /// The carried value. Its runtime type must be one of the KnownType entries above.
    /// </summary>
    [DataMember]
    object item;

    /// <summary>
    /// Position of this item in the whole sequence being transferred, set by SetItem. It is
    /// independent of which of the five slots holds the item.
    /// </summary>
    [DataMember]
    int index;

    [NonSerialized, EditorBrowsable(EditorBrowsableState.Never)]
    private ExtensionDataObject theData;

    public GenericTransferItem()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [XmlIgnore()]
    public ExtensionDataObject ExtensionData
    {
      get { return this.theData; }
      set { this.theData = value; }
    }

    public int Index
    {
      get { return this.index; }
      set { this.index = value; }
    }

    public object Item
    {
      get { return this.item; }
      set { this.item = value; }
    }
  }

  /// <summary>
  /// One page of a multi-page transfer with up to five item slots. transferCompleted marks the
  /// final page, estimatedItemCount is a hint for the total, and transferId ties the pages
  /// together.
  /// </summary>
  [Serializable]
  [DataContract]
  public class GenericTransfer : IExtensibleDataObject
  {
    [DataMember]
    GenericTransferItem item1;

    [DataMember]
    GenericTransferItem item2;

    [DataMember]
    GenericTransferItem item3;

    [DataMember]
    GenericTransferItem item4;

    [DataMember]
    GenericTransferItem item5;

    [DataMember]
    bool transferCompleted;

    [DataMember]
    int estimatedItemCount;

    [DataMember]
    string transferId;

    [NonSerialized, EditorBrowsable(EditorBrowsableState.Never)]
    private ExtensionDataObject theData;

    /// <summary>
    /// A new transfer gets a fresh GUID string as its id.
    /// </summary>
    public GenericTransfer()
      : this(Guid.NewGuid().ToString())
    {
      this.transferId = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Lets a later page reuse the id of an earlier one.
    /// </summary>
    public GenericTransfer(string transferId)
    {
      this.transferId = transferId;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [XmlIgnore()]
    public ExtensionDataObject ExtensionData
    {
      get { return this.theData; }
      set { this.theData = value; }
    }

    public bool TransferCompleted
    {
      get { return this.transferCompleted; }
      set { this.transferCompleted = value; }
    }

    public int EstimatedItemCount
    {
      get { return this.estimatedItemCount; }
      set { this.estimatedItemCount = value; }
    }

    /// <summary>
    /// Read-only; the id is set only by a constructor or by deserialization.
    /// </summary>
    public string TransferId
    {
      get { return this.transferId; }
    }

    public GenericTransferItem Item1
    {
      get { return this.item1; }
      set { this.item1 = value; }
    }

    public GenericTransferItem Item2
    {
      get { return this.item2; }
      set { this.item2 = value; }
    }

    public GenericTransferItem Item3
    {
      get { return this.item3; }
      set { this.item3 = value; }
    }

    public GenericTransferItem Item4
    {
      get { return this.item4; }
      set { this.item4 = value; }
    }

    public GenericTransferItem Item5
    {
      get { return this.item5; }
      set { this.item5 = value; }
    }

    /// <summary>
    /// itemNumber 1 to 5 picks the slot, and any other number matches no case, so the item is
    /// dropped. Example: SetItem(2, 7, x) stores x in Item2 with Index 7, replacing any earlier
    /// Item2.
    /// </summary>
    internal void SetItem(int itemNumber, int index, object item)
    {
      GenericTransferItem transferItem = new GenericTransferItem();
      transferItem.Item = item;
      transferItem.Index = index;

      switch (itemNumber)
      {
        case 1:
          this.item1 = transferItem;
          break;
        case 2:
          this.item2 = transferItem;
          break;
        case 3:
          this.item3 = transferItem;
          break;
        case 4:
          this.item4 = transferItem;
          break;
        case 5:
          this.item5 = transferItem;
          break;
      }
    }
  }

  /// <summary>
  /// Helper class for starting asynchronous service tasks and check their progress.
  /// </summary>
  internal static class AsyncServiceHelper
  {
    /// <summary>
    /// Running and finished operations keyed by GUID string. An entry stays until Cleanup removes
    /// it.
    /// </summary>
    static System.Collections.Generic.Dictionary<string, AsyncOperationTransfer> transfers = new System.Collections.Generic.Dictionary<string, AsyncOperationTransfer>();
    /// <summary>
    /// Guards membership of transfers. Lookups take the read lock, while adding and removing take
    /// the write lock.
    /// </summary>
    static System.Threading.ReaderWriterLockSlim transfersLock = new System.Threading.ReaderWriterLockSlim();

    /// <summary>
    /// State of one operation. Error is set on the worker thread when Start throws, and LastAccess
    /// decides expiry in Cleanup.
    /// </summary>
    class AsyncOperationTransfer
    {
      public DateTime StartTime { get; set; }
      public DateTime LastAccess { get; set; }
      public string File { get; set; }
      public string Id { get; set; }
      public IAsyncOperationExecutor Executor { get; set; }
      public Exception Error { get; set; }
    }

    /// <summary>
    /// Order matters: the result path "&lt;id&gt;.&lt;Code&gt;" in the pending transfer directory
    /// is built first, the executor is initialized with it, then the entry is registered, and only
    /// then is the work queued. That way a CheckProgress issued right after the reply already finds
    /// the entry. The returned snapshot is read before the worker starts.
    /// </summary>
    internal static AsyncOperationResult StartAsyncOperation(AgentService service, IAsyncOperationExecutor executor, IServiceProvider provider)
    {
      AsyncOperationTransfer transfer = new AsyncOperationTransfer();
      transfer.Executor = executor;
      transfer.Id = Guid.NewGuid().ToString();
      transfer.StartTime = DateTime.UtcNow;
      transfer.LastAccess = DateTime.UtcNow;

      string directory = service.GetPendingTransferDirectory();
      transfer.File = Path.Combine(directory, string.Format("{0}.{1}", transfer.Id, executor.Code));

      transfer.Executor.Initialize(transfer.Id, transfer.File, provider);

      transfersLock.EnterWriteLock();
      try
      {
        transfers[transfer.Id] = transfer;
      }
      finally
      {
        transfersLock.ExitWriteLock();
      }

      AsyncOperationResult result = new AsyncOperationResult();
      result.Progress = executor.Progress;
      result.TotalProgress = executor.TotalProgress;
      result.Status = executor.Status;
      result.TransferId = transfer.Id;

      // Work runs on a pool thread through StartTransfer, so this call returns at once.
      System.Threading.ThreadPool.QueueUserWorkItem(StartTransfer, transfer);
      return result;
    }

    /// <summary>
    /// Unknown id gives FailedToOpenItem with trace "&lt;id&gt; &lt;count of entries&gt;". A stored
    /// worker error gives GenericServiceError carrying that exception. Otherwise it returns the
    /// executor's current progress and refreshes LastAccess, which keeps the entry alive under
    /// Cleanup's one-hour rule.
    /// </summary>
    internal static AsyncOperationResult CheckProgress(AgentService service, string transferId)
    {
      transfersLock.EnterReadLock();
      try
      {
        AsyncOperationTransfer transfer;
        if (transfers.TryGetValue(transferId, out transfer))
        {
          if (transfer.Error != null)
            throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, transferId, transfer.Error);

          AsyncOperationResult operationProgress = new AsyncOperationResult();
          operationProgress.TransferId = transferId;
          operationProgress.TotalProgress = transfer.Executor.TotalProgress;
          operationProgress.Progress = transfer.Executor.Progress;
          operationProgress.Status = transfer.Executor.Status;
          transfer.LastAccess = DateTime.UtcNow;
          return operationProgress;
        }

        throw ServiceFault.Generate(ServiceFaultCode.FailedToOpenItem, string.Format("{0} {1}", transferId, transfers.Count), null);
      }
      catch (FaultException)
      {
        throw;
      }
      catch (Exception e)
      {
        throw ServiceFault.Generate(ServiceFaultCode.FailedToOpenItem, transferId, e);
      }
      finally
      {
        transfersLock.ExitReadLock();
      }
    }

    /// <summary>
    /// Opens the result only once the executor reports Finished. An empty file is created when none
    /// exists, so the open always has a file. The sharing flags let Finish and Cleanup delete the
    /// file while the stream is open, and the caller owns the returned stream.
    /// </summary>
    internal static Stream RetrieveResult(AgentService service, string transferId)
    {
      transfersLock.EnterReadLock();
      try
      {
        AsyncOperationTransfer transfer;
        if (transfers.TryGetValue(transferId, out transfer))
        {
          if (transfer.Error != null)
            throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, transferId, transfer.Error);

          if (transfer.Executor.Status != AsyncOperationStatus.Finished)
            throw ServiceFault.Generate(ServiceFaultCode.FailedToOpenItem, transferId, null);

          transfer.LastAccess = DateTime.UtcNow;

          if (!File.Exists(transfer.File))
            File.WriteAllText(transfer.File, string.Empty);

          return new FileStream(transfer.File, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete);
        }

        throw ServiceFault.Generate(ServiceFaultCode.FailedToOpenItem, transferId, null);
      }
      catch (Exception e)
      {
        throw ServiceFault.Generate(ServiceFaultCode.FailedToOpenItem, transferId, e);
      }
      finally
      {
        transfersLock.ExitReadLock();
      }
    }

    /// <summary>
    /// Stops the executor and sets LastAccess to MinValue, so the next Cleanup pass treats the
    /// entry as expired and removes it. The entry itself stays in the table until then. An
    /// IOException from the delete is ignored, and the outer empty catch absorbs every other
    /// exception, including the fault for an unknown id, so the call returns normally either way.
    /// </summary>
    internal static void Finish(AgentService service, string transferId)
    {
      transfersLock.EnterReadLock();
      try
      {
        AsyncOperationTransfer transfer;
        if (transfers.TryGetValue(transferId, out transfer))
        {
          transfer.Executor.Stop();
          transfer.LastAccess = DateTime.MinValue;

          try
          {
            File.Delete(transfer.File);
          }
          catch (IOException)
          { 
          }
        }
        else
          throw ServiceFault.Generate(ServiceFaultCode.FailedToOpenItem, transferId, null);
      }
      catch
      { 
      }
      finally
      {
        transfersLock.ExitReadLock();
      }
    }

    /// <summary>
    /// Runs in two phases: ids are collected under the read lock, then removed under the write
    /// lock. Each id is looked up again in the second phase because the table may change between
    /// the locks. Example: run at 12:00 UTC, it removes entries last touched before 11:00.
    /// </summary>
    internal static void Cleanup()
    {
      System.Collections.Generic.List<string> keys = null;
      System.Collections.Generic.List<string> outdatedTransfers = new System.Collections.Generic.List<string>();
      DateTime expirationDate = DateTime.UtcNow - TimeSpan.FromHours(1);

      transfersLock.EnterReadLock();
      try
      {
        // Copies the keys so the loop walks a snapshot rather than the live key collection.
        keys = new System.Collections.Generic.List<string>(transfers.Keys);
        if (keys != null)
        {
          foreach (string transferId in keys)
          {
            AsyncOperationTransfer transfer;
            if (!transfers.TryGetValue(transferId, out transfer) || transfer.LastAccess < expirationDate)
              outdatedTransfers.Add(transfer.Id);
          }
        }
      }
      finally
      {
        transfersLock.ExitReadLock();
      }

      if (outdatedTransfers.Count > 0)
      {
        transfersLock.EnterWriteLock();
        try
        {
          foreach (string id in outdatedTransfers)
          {
            AsyncOperationTransfer transfer;
            if (transfers.TryGetValue(id, out transfer) && transfer != null)
            {
              // An IOException from Dispose or the file delete is ignored, and the entry is still
              // removed from the table.
              try
              {
                transfer.Executor.Dispose();
                if (File.Exists(transfer.File))
                  File.Delete(transfer.File);
              }
              catch (IOException)
              {
              }

              transfers.Remove(id);
            }
          }
        }
        finally
        {
          transfersLock.ExitWriteLock();
        }
      }
    }

    /// <summary>
    /// Thread-pool callback. An exception from Start is stored and logged rather than lost on the
    /// pool thread; it reaches the client as GenericServiceError on the next CheckProgress or
    /// RetrieveResult.
    /// </summary>
    internal static void StartTransfer(object state)
    {
      AsyncOperationTransfer transfer = state as AsyncOperationTransfer;
      try
      {
        if (transfer != null)
          transfer.Executor.Start();
      }
      catch (Exception e)
      {
        if (transfer != null)
        {
          transfer.Error = e;
          Runtime.AgentLogger.WriteException(e);
        }
      }
    }

  }

  /// <summary>
  /// Holder class for generic import transaction data
  /// </summary>
  public static class ImportSessionHelper
  {
    /// <summary>
    /// Uploads in progress keyed by TransferId. CloseSessionImportStream removes an entry once its
    /// import completes.
    /// </summary>
    static System.Collections.Generic.Dictionary<string, ImportHelper> transactions = new System.Collections.Generic.Dictionary<string, ImportHelper>();
    static System.Threading.ReaderWriterLockSlim transactionLock = new System.Threading.ReaderWriterLockSlim();
    static char[] invalidFileChars = Path.GetInvalidFileNameChars();

    /// <summary>
    /// State of one upload: its owner (session and user), the open staging file, and the name,
    /// password and expected length supplied at open.
    /// </summary>
    public class ImportHelper
    {
      public SessionReference Reference { get; set; }
      public string Filename { get; set; }
      public string TransferId { get; set; }
      public string SessionId { get; set; }
      public string UserName { get; set; }
      public FileStream FileStream { get; set; }
      public DateTime TimeToLive { get; set; }
      public string ReferenceName { get; set; }
      public Obnevio.SecureString Password { get; set; }
      public int ExpectedLength { get; set; }
    }

    /// <summary>
    /// Records the caller's session id and user name, which Retrieve later checks. The entry is
    /// registered before the id is returned.
    /// </summary>
    public static ImportHelper Create(AgentService service)
    {
      ImportHelper importTransaction = new ImportHelper();
      importTransaction.TransferId = Guid.NewGuid().ToString();
      importTransaction.SessionId = service.SessionId;
      importTransaction.TimeToLive = DateTime.UtcNow.AddHours(1);

      importTransaction.UserName = AgentService.CallerName;

      transactionLock.EnterWriteLock();
      try
      {
        transactions[importTransaction.TransferId] = importTransaction;
      }
      finally
      {
        transactionLock.ExitWriteLock();
      }

      return importTransaction;
    }

    /// <summary>
    /// Checks run in order. A missing id gives TransactionNotFound. A different session gives
    /// TransactionAccessDenied1 with "&lt;stored&gt; != &lt;current&gt;". A caller name that
    /// differs from the stored one gives TransactionAccessDenied2. When CallerName is null, the
    /// user check is skipped.
    /// </summary>
    public static ImportHelper Retrieve(AgentService service, string transactionId)
    {
      ImportHelper importHelper = null;

      transactionLock.EnterReadLock();
      try
      {
        transactions.TryGetValue(transactionId, out importHelper);
      }
      finally
      {
        transactionLock.ExitReadLock();
      }

      if (importHelper != null)
      {
        if (importHelper.SessionId != service.SessionId)
        {
          string reason = string.Format("{0} != {1}", importHelper.SessionId, service.SessionId);
          throw ServiceFault.Generate(ServiceFaultCode.TransactionAccessDenied1, reason, null);
        }

        string userName = AgentService.CallerName;
        if (userName != null)
        {
          if (userName != importHelper.UserName)
          {
            string reason = string.Format("{0} != {1}", userName, importHelper.UserName);
            throw ServiceFault.Generate(ServiceFaultCode.TransactionAccessDenied2, reason, null);
          }
        }
      }
      else
      {
        throw ServiceFault.Generate(ServiceFaultCode.TransactionNotFound, transactionId, null);
      }

      return importHelper;
    }

    /// <summary>
    /// First step of an upload; the returned id is passed to every later call. A null or empty
    /// password leaves Password null, and CloseSessionImportStream then skips setting a password.
    /// </summary>
    public static string OpenSessionImportStream(AgentService service, string name, string password, int expectedLength)
    {
      ImportHelper importHelper = ImportSessionHelper.Create(service);
      importHelper.ReferenceName = name;

      if(!string.IsNullOrEmpty(password))
        importHelper.Password = new Obnevio.SecureString(password, true);

      importHelper.ExpectedLength = expectedLength;

      return importHelper.TransferId;
    }

    /// <summary>
    /// Must run before ImportSession, which reads service.CurrentImportStream. An existing stream
    /// is reused unless resetStream is set, in which case it is disposed and "&lt;id&gt;.qfx" is
    /// recreated empty, since FileMode.Create truncates. The non-short-circuit | evaluates both
    /// operands but gives the same result as ||.
    /// </summary>
    public static void SetCurrentImportStream(AgentService service, string transferId, bool resetStream)
    {
      ImportHelper importHelper = ImportSessionHelper.Retrieve(service, transferId);

      if ((importHelper.FileStream == null) | resetStream)
      {
        if (importHelper.FileStream != null)
          importHelper.FileStream.Dispose();

        string directory = service.GetPendingTransferDirectory();
        directory = Path.Combine(directory, string.Format("{0}.qfx", transferId));
        importHelper.FileStream = new FileStream(directory, FileMode.Create, FileAccess.ReadWrite, FileShare.Read | FileShare.Write | FileShare.Delete);
        importHelper.Filename = directory;
      }

      service.CurrentImportStream = importHelper.FileStream;
    }

    /// <summary>
    /// Copies the upload in 4096-byte chunks until Read returns 0, then closes the staging stream.
    /// A further upload for the same transfer therefore needs SetCurrentImportStream with
    /// resetStream true. A null stream copies nothing but still closes the staging file.
    /// </summary>
    public static void ImportSession(AgentService service, Stream stream)
    {
      Stream localStream = service.CurrentImportStream;

      if (stream != null)
      {
        byte[] buffer = new byte[4096];
        int count = stream.Read(buffer, 0, buffer.Length);

        while (count != 0)
        {
          localStream.Write(buffer, 0, count);
          count = stream.Read(buffer, 0, buffer.Length);
        }
      }

      localStream.Close();
      if (stream != null)
        stream.Close();
    }

    /// <summary>
    /// Moves the staged "&lt;id&gt;.qfx" into TemporarySessions under the base directory, keeping
    /// its file name, then drives an import transaction in order: begin, set the path, set the
    /// password, set the name, request the item, flag it, complete. If the directory cannot be
    /// created, it logs and returns null, and the upload entry stays registered.
    /// </summary>
    public static ComponentModel.SessionReference CloseSessionImportStream(AgentService service, string transferId)
    {
      ImportHelper importHelper = ImportSessionHelper.Retrieve(service, transferId);
      string directory = AppInfo.BaseDirectory;
      directory = Path.Combine(directory,"TemporarySessions");

      if (!Directory.Exists(directory))
      {
        try
        {
          Directory.CreateDirectory(directory);
        }
        catch (Exception e)
        {
          Runtime.AgentLogger.WriteCriticalException(e);
          return null;
        }
      }

      string filename = Path.Combine(directory,Path.GetFileName ( importHelper.Filename));

      File.Move(importHelper.Filename, filename);
      ISessionReferenceImportService io = (ISessionReferenceImportService)service;

      string transactionId = io.BeginImportReferenceTransaction();
      io.ChangeUNCPath(transactionId, filename);

      if (importHelper.Password != null)
      {
        // The stored password is decrypted and passed to the import transaction as plain text.
        Obnevio.SecureString password = new Obnevio.SecureString(importHelper.Password.Decrypt(), false);
        io.SetImportTransactionPassword(transactionId, password.Decrypt());
      }

      io.ChangeImportTransactionReferenceName(transactionId, importHelper.ReferenceName);
      importHelper.Reference = io.RequestImportTransactionItem(transactionId);

      // The temporary and imported flags are set before CompleteImportReferenceTransaction is
      // called.
      SessionReferenceImportTransaction transaction = SessionReferenceImportTransaction.Retrieve(service, transactionId);
      transaction.TemporarySession = true;
      importHelper.Reference.ImportedSession = true;

      io.CompleteImportReferenceTransaction(transactionId);

      // The upload entry is removed only after the import transaction has completed. An exception
      // in any step above leaves it registered.
      transactionLock.EnterWriteLock();
      try
      {
        transactions.Remove(transferId);
      }
      finally
      {
        transactionLock.ExitWriteLock();
      }

      return importHelper.Reference;
    }


  }

}
