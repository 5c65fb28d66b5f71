/*
 * Exposes the agent's WCF operations for schedules, item transfers, session reference imports,
 * logs, results and background operations, and the hosts that start and stop them. AgentService
 * wraps each operation in the same error pattern: faults pass through unchanged and any other
 * exception becomes a ServiceFault tagged with the most relevant name or id. Multi-call work is
 * split into begin, continue and finish calls keyed by transfer or transaction ids. Helpers
 * receive the service instance so they can use its SessionId, pending-transfer directory and
 * current import stream. AgentServiceHost and AgentService2Host own the ServiceHost lifetimes, and
 * AsyncOperationResult carries background-operation progress back to clients.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;
using Obnevio.QuickFields.Agent.ComponentModel;
using Obnevio.QuickFields.Agent.Runtime;
using Obnevio.QuickFields.Agent.Runtime.Email;
using System.IO;
using System.Linq;
using System.Text;
using System.ServiceModel.Description;

namespace Obnevio.QuickFields.Agent.Services
{
    using Stream = System.IO.Stream; // the core library's Obnevio.Stream namespace would hide System.IO.Stream here
    /// <summary>
    /// InstanceContextMode.Single makes one object serve every call on its host, so sessionId,
    /// options, currentImportStream and transferCategoryMap are shared by all callers of that host,
    /// while RemoteAgentService below gets one instance per session.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class AgentService : IAgentService, IResultsService, IOutputLogReferenceService, ISessionReferenceImportService
    {
        /// <summary>
        /// Static, so a factory set by AgentServiceHost.Start is seen by every AgentService and
        /// RemoteAgentService instance in the process.
        /// </summary>
        static AgentFactoryBase factory;
        /// <summary>
        /// Each parameterless instance, such as every RemoteAgentService session, gets its own
        /// random id; the instanceId constructor and Connect can replace it.
        /// </summary>
        string sessionId = Guid.NewGuid().ToString();
        /// <summary>
        /// Set only by the instanceId constructor, which the pipe host uses; it changes how Connect
        /// picks a reservation id and whether Disconnect releases names without a result.
        /// </summary>
        bool isPiped;
        ConnectOptions options;
        Stream currentImportStream;

        /// <summary>
        /// Remembers the category of each transfer that did not finish in its first batch, because
        /// ContinueTransferringItems receives only the transfer id and needs the category to call
        /// the helper.
        /// </summary>
        Dictionary<string, ItemTransferCategory> transferCategoryMap = new Dictionary<string, ItemTransferCategory>();

        public static AgentFactoryBase Factory
        {
            get { return AgentService.factory; }
            set { AgentService.factory = value; }
        }

        internal string SessionId
        {
            get { return this.sessionId; }
        }

        /// <summary>
        /// The name of the caller's identity, or null when the call carries none. Read from the message's security
        /// property: Mono's OperationContext.ServiceSecurityContext throws when the binding has no security.
        /// </summary>
        internal static string CallerName
        {
            get
            {
                // Each null check returns null rather than throwing, so callers must handle an
                // anonymous caller.
                System.ServiceModel.Security.SecurityMessageProperty security = OperationContext.Current.IncomingMessageProperties.Security;
                if (security == null || security.ServiceSecurityContext == null || security.ServiceSecurityContext.PrimaryIdentity == null)
                    return null;
                return security.ServiceSecurityContext.PrimaryIdentity.Name;
            }
        }

        /// <summary>
        /// Internal so ImportSessionHelper, which gets this service in each import call, can hold
        /// the stream that an import is writing between calls.
        /// </summary>
        internal Stream CurrentImportStream
        {
            get { return this.currentImportStream; }
            set { this.currentImportStream = value; }
        }

        public AgentService()
        {

        }

        /// <summary>
        /// Used by the pipe host; the given id becomes the session id and the connection is marked
        /// as piped.
        /// </summary>
        public AgentService(string instanceId)
        {
            this.sessionId = instanceId;
            this.isPiped = true;
        }

        public bool IsPipeConnection
        {
            get
            {
                return this.isPiped;
            }
        }

        /// <summary>
        /// Any exception is logged and the partly filled result is still returned, so a client can
        /// receive a result whose fields were not all set.
        /// </summary>
        public ConnectResult Connect(ConnectOptions options)
        {
            ConnectResult result = new ConnectResult();

            try
            {
                result.SessionId = this.sessionId;
                // A pipe connection gets a fresh reservation id on each Connect, so name
                // reservations from separate pipe clients stay apart; otherwise the session id
                // doubles as the reservation id.
                result.ReservationId = this.IsPipeConnection ? Guid.NewGuid().ToString() : this.sessionId;

                // A client that supplies its own session id takes over that identity, and its
                // reservation id then comes from the options, even if that value is null or empty.
                if (options != null && !string.IsNullOrEmpty(options.SessionId))
                {
                    this.sessionId = options.SessionId;
                    result.ReservationId = options.ReservationId;
                }
                this.options = options;
                result.StartupFault = AgentApplication.Instance.StartupFault;
                return result;
            }
            catch (Exception ex)
            {
                AgentLogger.WriteException(ex);
            }
            return result;
        }

        /// <summary>
        /// Releases the names reserved under the reservation id; errors are only logged so that
        /// disconnecting never fails for the client.
        /// </summary>
        public void Disconnect(ConnectResult result)
        {
            try
            {
                if (result != null)
                {
                    // The reservation id here is whatever the client passed back from Connect, so
                    // names reserved under another id stay reserved.
                    NameManager.ReleaseReservedNames(this, result.ReservationId);
                }
                else if (!this.IsPipeConnection)
                {
                    // If this call did not come from a connect, assume 
                    // this is the service session id.
                    NameManager.ReleaseReservedNames(this, this.sessionId);
                }
            }
            catch (Exception ex)
            {
                AgentLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// This and the following single-call operations share one pattern: FaultException passes
        /// through untouched, and any other exception is wrapped as GenericServiceError with a
        /// context string naming the item.
        /// </summary>
        public bool DeleteItems(ItemTransferCategory itemCategory, GenericTransfer transfer)
        {
            try
            {
                return GenericServiceHelper.DeleteItems(this, itemCategory, transfer);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, itemCategory.ToString(), ex);
            }
        }

        public bool DeleteAllItems(ItemTransferCategory itemCategory)
        {
            try
            {
                return GenericServiceHelper.DeleteAllItems(this, itemCategory);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, itemCategory.ToString(), ex);
            }
        }

        public Stream RetrieveLog(OutputLogReference logReference, OutputLogPart part)
        {
            try
            {
               // The stream is returned as is, leaving its disposal to the service runtime once
               // the response is written.
               return OutputLogReferenceExtensions.OpenLogStream(logReference, part) ;
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The fault detail joins the instance id, schedule id and log part with no
                // separators, so ids "a1" and "b2" with part P give "a1b2P".
                StringBuilder sb = new StringBuilder();
                
                sb.Append(logReference.InstanceId);
                sb.Append(logReference.ScheduleId);
                sb.Append(part.ToString());

                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, sb.ToString(), ex);
            }
        
        }

        public SessionReferenceTransactionStatus EditSessionReference(string referenceName, string property, string value)
        {
            try
            {
                // Only a property of "Password", in any letter case, or an empty or null property
                // is handled; any other property name falls through to the None result at the end.
                SessionReference updateRef = SessionReferenceProvider.GetReference(referenceName);
                if (updateRef != null)
                {
                    if (string.Equals(property, "Password", StringComparison.OrdinalIgnoreCase))
                    {
                        // For example "password" and "PASSWORD" both reach ChangePassword with the
                        // new value.
                        return updateRef.ChangePassword(value);
                    }
                    else if (string.IsNullOrEmpty(property))
                    {
                        return updateRef.Update();
                    }
                }
                else
                {
                    // An unknown reference name is reported as a status rather than as a fault.
                    return SessionReferenceTransactionStatus.ReferenceNameInvalid;
                }
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, referenceName, ex);
            }
            return SessionReferenceTransactionStatus.None;
        }

        /// <summary>
        /// Unlike most operations here there is no separate FaultException clause, so every
        /// exception, fault or not, goes through ServiceFault.Throw with TransferError and the
        /// category name.
        /// </summary>
        public GenericTransfer BeginTransferringItems(ItemTransferCategory itemCategory, string filter1, object filter2)
        {
            try
            {
                GenericTransfer retValue = GenericServiceHelper.BeginTransfer(this, itemCategory, filter1, filter2);
                // A transfer that finished in its first batch is not recorded, so a later
                // ContinueTransferringItems for its id gets the TransferIncomplete fault.
                if (!retValue.TransferCompleted)
                {
                    // The indexer overwrites any entry already stored under the same transfer id.
                    transferCategoryMap[retValue.TransferId] = itemCategory;
                }
                return retValue;
            }
            catch (Exception ex)
            {
                ServiceFault.Throw(ServiceFaultCode.TransferError, itemCategory.ToString(), ex);
                return null; //return to satisfy compiler.
            }
        }

        /// <summary>
        /// The index is passed on to the helper unchanged and chooses which batch of the transfer
        /// to return.
        /// </summary>
        public GenericTransfer ContinueTransferringItems(string transferId, int index)
        {
            ItemTransferCategory transferCategory;
            GenericTransfer retValue = null;
            try
            {
                if (transferCategoryMap.TryGetValue(transferId, out transferCategory))
                {
                    retValue = GenericServiceHelper.ContinueTransfer(this, transferId, transferCategory, index);
                    // The map entry is dropped only when the helper reports completion, so a
                    // client may keep continuing until then.
                    if (retValue.TransferCompleted)
                    {
                        transferCategoryMap.Remove(transferId);
                    }
                }
                else
                {
                    // An id that was never begun, already completed or already finished lands
                    // here.
                    ServiceFault.Throw(ServiceFaultCode.TransferIncomplete, string.Empty);
                }
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                ServiceFault.Throw(ServiceFaultCode.TransferError, transferId, ex);
            }
            return retValue;
        }

        /// <summary>
        /// The entry is removed before the helper runs, so even if FinishTransfer fails the id can
        /// no longer be continued; failures are only logged.
        /// </summary>
        public void FinishTransferringItems(string transferId)
        {
            try
            {

                transferCategoryMap.Remove(transferId);
                GenericServiceHelper.FinishTransfer(this, transferId);
            }
            catch (Exception ex)
            {
                AgentLogger.WriteDiagnosticError(ex);
            }
        }

        public Schedule GetSchedule(string scheduleName)
        {
            try
            {
                // The false argument is passed the same way wherever this file looks up an
                // existing schedule.
                return ScheduleProvider.GetSchedule(scheduleName, false);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, scheduleName, ex);
            }
        }

        public InstanceDetails GetInstanceDetails(string scheduleName, string instanceId)
        {
            try
            {
                return InstanceDetailsProvider.GetDetails(scheduleName, instanceId);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, scheduleName, ex);
            }
        }

        public Results GetInstanceResults(InstanceDetails instance)
        {
            try
            {
                // A null instance reaches this line and surfaces as a GenericServiceError rather
                // than a distinct code.
                return ResultsProvider.GetResult(instance.ScheduleName, instance.InstanceId);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, instance.InstanceId, ex);
            }
        }

        public SessionReference GetSessionReference(string sessionReferenceName)
        {
            try
            {
                return SessionReferenceProvider.GetReference(sessionReferenceName);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, sessionReferenceName, ex);
            }
        }

        /// <summary>
        /// Opening, setting the current stream, importing and closing all hand this service to
        /// ImportSessionHelper, which ties the import to this instance's session id and current
        /// import stream.
        /// </summary>
        public string OpenSessionImportStream(string name, string password, int expectedLength)
        {
            try
            {
                return ImportSessionHelper.OpenSessionImportStream(this, name, password, expectedLength);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, name, ex);
            }
        }

        public void ImportSession(Stream stream)
        {
            try
            {
                ImportSessionHelper.ImportSession(this, stream);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Import stream failures are tagged with the session id because the stream itself
                // carries no name.
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, this.sessionId, ex);
            }
        }

        public void SetCurrentImportStream(string transferId, bool resetStream)
        {
            try
            {
                ImportSessionHelper.SetCurrentImportStream(this, transferId, resetStream);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, this.sessionId, ex);
            }
        }

        public SessionReference CloseSessionImportStream(string transferId)
        {
            try
            {
                return ImportSessionHelper.CloseSessionImportStream(this, transferId);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, transferId, ex);
            }
        }

        #region ISessionReferenceImportService Members

        /// <summary>
        /// The session reference import calls below all work the same way: the transaction is
        /// looked up by id with this service, and an id that yields no transaction gives a default
        /// result (None, false or null) instead of a fault.
        /// </summary>
        string ISessionReferenceImportService.BeginImportReferenceTransaction()
        {
            try
            {
                SessionReferenceImportTransaction transaction =
                    SessionReferenceImportTransaction.Create(this);
                if (transaction != null)
                {
                    return transaction.TransactionId; ;
                }
                // An empty string tells the client that no transaction was created.
                return string.Empty;
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
        }

        SessionReferenceTransactionStatus ISessionReferenceImportService.CompleteImportReferenceTransaction(string transactionId)
        {
            try
            {
                SessionReferenceImportTransaction transaction =
                    SessionReferenceImportTransaction.Retrieve(this, transactionId);
                if (transaction != null)
                {
                    transaction.CompleteTransaction();
                    // The status is read after CompleteTransaction, so it reflects the outcome of
                    // completing rather than the state before it.
                    return transaction.Status;
                }
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
            return SessionReferenceTransactionStatus.None;
        }

        SessionReferenceTransactionStatus ISessionReferenceImportService.GetImportReferenceTransactionStatus(string transactionId)
        {
            try
            {
                SessionReferenceImportTransaction transaction =
                    SessionReferenceImportTransaction.Retrieve(this, transactionId);
                if (transaction != null)
                {
                    return transaction.Status;
                }
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
            return SessionReferenceTransactionStatus.None;
        }

        string ISessionReferenceImportService.RequestImportTransactionRSAKey(string transactionID)
        {
            try
            {
                throw ServiceFault.Generate(ServiceFaultCode.ActionNotImplemented, string.Empty, null);

            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
        }

        bool ISessionReferenceImportService.SetImportTransactionPassword(string transactionId, string passwordCipher)
        {
            try
            {
                SessionReferenceImportTransaction transaction =
                    SessionReferenceImportTransaction.Retrieve(this, transactionId);
                if (transaction != null)
                {
                    // The password arrives as the client's cipher text and is handed to the
                    // transaction unchanged.
                    return transaction.SetPassword(passwordCipher);
                }
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
            return false;
        }

        SessionReferenceTransactionStatus ISessionReferenceImportService.ChangeImportTransactionReferenceName(string transactionId, string newReferenceName)
        {
            try
            {
                SessionReferenceImportTransaction transaction =
                    SessionReferenceImportTransaction.Retrieve(this, transactionId);
                if (transaction != null)
                {
                    transaction.SetReferenceName(newReferenceName);
                    // Status is read after the rename so the client sees whether the new name was
                    // accepted.
                    return transaction.Status;
                }
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
            return SessionReferenceTransactionStatus.None;
        }

        SessionReferenceTransactionStatus ISessionReferenceImportService.ChangeUNCPath(string transactionId, string uncPath)
        {
            try
            {
                SessionReferenceImportTransaction transaction =
                    SessionReferenceImportTransaction.Retrieve(this, transactionId);
                if (transaction != null)
                {
                    transaction.SetUNCPath(uncPath);
                    return transaction.Status;
                }
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
            return SessionReferenceTransactionStatus.None;
        }

        SessionReference ISessionReferenceImportService.RequestImportTransactionItem(string transactionId)
        {
            try
            {
                SessionReferenceImportTransaction transaction =
                    SessionReferenceImportTransaction.Retrieve(this, transactionId);
                if (transaction != null)
                {
                    // Builds a SessionReference from the details collected in the transaction so
                    // far.
                    return transaction.CreateReferenceFromDetails();
                }
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
            return null;
        }
        #endregion
        public void SetSettings(Settings settings)
        {
            try
            {
                // Only the per-session remote service is checked against
                // RemoteConfigurationAllowed; the local singleton service applies settings without
                // this check.
                if (this is RemoteAgentService)
                {
                    bool remoteConfigurationAllowed = AgentApplication.Instance.CurrentSettings.RemoteConfigurationAllowed;
                    if (!remoteConfigurationAllowed)
                    {
                        // The outer catch turns this into a GenericServiceError fault, so a remote
                        // client sees a generic fault carrying this message as its inner
                        // exception.
                        throw new UnauthorizedAccessException("Remote configuration is not allowed.");
                    }
                }

                AgentApplication.Instance.ApplyNewSettings(settings);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
        }

        /// <summary>
        /// Returns a snapshot only when the schedule is saved and the sync returns a non-empty
        /// string; a failed save or an empty sync result ends in null.
        /// </summary>
        public CurrentScheduleSnapshot AddSchedule(Schedule schedule)
        {
            try
            {
                // A name already known to the provider is refused before any validation or save.
                if (schedule != null && ScheduleProvider.GetSchedule(schedule.Name, false) != null)
                {
                    throw ServiceFault.Generate(ServiceFaultCode.ScheduleNameInUse, schedule.Name, null);
                }
                // File-name characters are banned because the name can end up in file paths; the
                // dot is banned as well, so "Daily.Run" is rejected while "DailyRun" passes.
                List<char> invalidNameChars = new List<char>();
                invalidNameChars.AddRange(Path.GetInvalidFileNameChars());
                invalidNameChars.Add('.');
                if (schedule != null && schedule.Name.IndexOfAny(invalidNameChars.ToArray()) >= 0)
                {
                    throw ServiceFault.Generate(ServiceFaultCode.ScheduleNameInvalid, schedule.Name, null);
                }
                if (ScheduleSynch9000.Save(schedule))
                {
                    try
                    {
                        // The sync runs only after a successful save.
                        if (!String.IsNullOrEmpty(ScheduleSynch9000.SyncSchedule(schedule, true)))
                        {
                            return SnapshotSyncEasyBakeOven.TakeCurrentSnapshot(schedule);
                        }
                    }
                    catch (Exception ex)
                    {
                        // If syncing throws, the saved schedule is unlinked before the fault is
                        // raised, and the original exception goes with the FailedToSyncSchedule
                        // fault.
                        ScheduleSynch9000.UnlinkSchedule(schedule, true);
                        ServiceFault genericFault = new ServiceFault(ServiceFaultCode.FailedToSyncSchedule, schedule.Name);
                        genericFault.Throw(ex);
                    }
                }
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
            return null;
        }

        /// <summary>
        /// Unlike AddSchedule, the schedule is synced before it is saved, and no name checks are
        /// made.
        /// </summary>
        public void EditSchedule(Schedule schedule)
        {
            try
            {
                try
                {
                    // The string the sync returns is ignored here; only an exception from it
                    // counts as a failure.
                    ScheduleSynch9000.SyncSchedule(schedule, false);
                    if (!ScheduleSynch9000.Save(schedule))
                    {
                        // This call is inside the inner try, so whatever it throws is caught just
                        // below and reported as FailedToSyncSchedule carrying that exception.
                        ServiceFault.Throw(ServiceFaultCode.FailedToSerializeItem, schedule.Name);
                    }
                }
                catch (Exception ex)
                {
                    ServiceFault genericFault = new ServiceFault(ServiceFaultCode.FailedToSyncSchedule, schedule.Name);
                    genericFault.Throw(ex);
                }
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
        }

        /// <summary>
        /// The reserve time is passed through to NameManager together with the reservation id, so
        /// the suggested name is reserved under the id Disconnect later releases.
        /// </summary>
        public string SuggestItemName(string reservationId, ItemTransferCategory itemCategory, string name, TimeSpan reserveTime)
        {
            try
            {
                return NameManager.SuggestItemName(this, reservationId, itemCategory, name, reserveTime);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
        }

        public void ReleaseItemName(string reservationId, ItemTransferCategory itemCategory, string name)
        {
            try
            {
                NameManager.ReleaseItemName(this, reservationId, itemCategory, name);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
        }

        public AgentItemBrowseInfo OpenBrowseStream(string path)
        {
            try
            {
                return AgentItemBrowseInfo.Create(path);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
        }

        public string PerformTask(TaskOptions options)
        {
            try
            {
                return TaskHelper.PerformTask(options);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
        }

        public AsyncOperationResult StartErrorAnalysis(Filter filter)
        {
            try
            {
                // The analysis runs as an async operation owned by this service; clients poll with
                // CheckAsyncOperationStatus, read with RetrieveAsyncOperationResult and end with
                // FinishAsyncOperation using the returned transfer id.
                return AsyncServiceHelper.StartAsyncOperation(this, new ErrorAnalyzer(filter), null);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
        }

        public AsyncOperationResult StartSessionValidation(string sessionName, bool isTransactionId)
        {
            try
            {
                SessionReference session = null;
                // When isTransactionId is true, sessionName holds an import transaction id, and a
                // temporary reference is built from that transaction's UNC path and session
                // password so a session can be validated before it is imported.
                if (isTransactionId)
                {
                    SessionReferenceImportTransaction transaction =
                        SessionReferenceImportTransaction.Retrieve(this, sessionName);
                    session = new SessionReference();
                    session.SessionFilePath = transaction.GetUNCPath();
                    session.SessionPassword = transaction.GetSessionPassword();
                }
                else
                {
                    session = SessionReferenceProvider.GetReference(sessionName);
                }
                // The null check reports a name the provider does not resolve as FailedToOpenItem.
                if (session == null)
                {
                    throw ServiceFault.Generate(ServiceFaultCode.FailedToOpenItem, sessionName, null);
                }
                return AsyncServiceHelper.StartAsyncOperation(this, new SessionValidator(session), null);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
        }

        /// <summary>
        /// Finishing is best effort: errors are logged as diagnostics and never reach the client.
        /// </summary>
        public void FinishAsyncOperation(string transferId)
        {
            try
            {
                AsyncServiceHelper.Finish(this, transferId);
            }
            catch (Exception ex)
            {
                AgentLogger.WriteDiagnosticError(ex);
            }
        }

        public AsyncOperationResult CheckAsyncOperationStatus(string transferId)
        {
            try
            {

                return AsyncServiceHelper.CheckProgress(this, transferId);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
        }

        public Stream RetrieveAsyncOperationResult(string transferId)
        {
            try
            {
                return AsyncServiceHelper.RetrieveResult(this, transferId);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
        }

        public CurrentScheduleSnapshot PerformScheduleAction(string schedule, CurrentScheduleAction action)
        {
            try
            {
                return AgentApplication.Instance.PerformScheduleAction(schedule, action);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, schedule, ex);
            }
        }

        /// <summary>
        /// Builds one folder per session under the base directory, for example session id "abc"
        /// gives BaseDirectory\Pending Transfers\abc\, and creates it on first use.
        /// </summary>
        internal string GetPendingTransferDirectory()
        {
            string theDir = AppInfo.BaseDirectory;
            // The backslashes inside the format string give the path a trailing separator, so
            // helpers can append file names directly.
            theDir = Path.Combine(theDir, string.Format("Pending Transfers\\{0}\\", this.sessionId));
            if (!Directory.Exists(theDir))
            {
                try
                {
                    Directory.CreateDirectory(theDir);
                }
                catch (IOException ex)
                {
                    // Only IOException is turned into FailedToCreateCriticalDirectory; other
                    // exceptions from CreateDirectory propagate to the caller as is.
                    ServiceFault.Throw(ServiceFaultCode.FailedToCreateCriticalDirectory, theDir, ex);
                }
            }
            return theDir;
        }

        public object GetProperty(ServicePropertyCode propertyCode, object param)
        {
            try
            {
                // AvailableLanguages is the only code with a value here; every other code raises
                // NotSupported, which the catch below wraps as a GenericServiceError.
                if (propertyCode == ServicePropertyCode.AvailableLanguages)
                {
                    return LanguageProvider.GetItems();
                }
                else
                {
                    throw AgentErrors.NewInvalidOperationException(AgentErrors.NotSupported);

                }
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, propertyCode.ToString(), ex);
            }
        }

        public void SetProperty(ServicePropertyCode propertyCode, object value, object reserved)
        {
            try
            {
                throw AgentErrors.NewInvalidOperationException(AgentErrors.NotSupported);
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, propertyCode.ToString(), ex);
            }
        }

        /// <summary>
        /// Returns two items: index 0 holds results and index 1 holds status, so clients read them
        /// by position.
        /// </summary>
        public GenericTransfer GetTaskResults(string taskName, string instanceId)
        {
            try
            {
                GenericTransfer retValue = new GenericTransfer();

                // A non-null instance means the task is still active in the application, so only
                // its live status can be given.
                ScheduleInstance instance = AgentApplication.Instance.GetScheduleInstance(instanceId, true);
                GenericTransferItem resultsItem = new GenericTransferItem();
                retValue.Item1 = resultsItem;
                resultsItem.Index = 0;
                GenericTransferItem statusItem = new GenericTransferItem();
                retValue.Item2 = statusItem;
                statusItem.Index = 1;

                if (instance != null)
                {
                    //task is still running.
                    resultsItem.Item = null;
                    statusItem.Item = instance.Status;
                }
                else
                {
                    // Once the instance is no longer active, both results and status are read from
                    // what was stored for the task name and instance id.
                    resultsItem.Item = ResultsProvider.GetResult(taskName, instanceId);
                    statusItem.Item = TaskHelper.GetInstanceStatus(taskName, instanceId);
                }
                return retValue;
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, instanceId, ex);
            }
        }

        public void TestEmail(EmailProperties emailProperties)
        {
            try
            {
                // Sends one notification with the given properties; any failure, including a
                // fault, is wrapped as GenericServiceError so the client sees why the test mail
                // failed.
                EmailNotifier emailNotifier = new EmailNotifier(emailProperties);
                emailNotifier.Notify();
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, ex);
            }
        }

    }


    /// <summary>
    /// Per-session mode gives each remote session its own instance, and so its own random session
    /// id, transfer map and pending-transfer directory.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public sealed class RemoteAgentService : AgentService
    {
        public RemoteAgentService()
        {
        }
    }

    /// <summary>
    /// Hosts the single scheduling entry point on one shared instance that holds the application
    /// passed in by the host.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class AgentService2 : IAgentService2
    {
        AgentApplication agentApplication;

        public AgentService2(AgentApplication agentApplication)
        {
            this.agentApplication = agentApplication;
        }
        #region IAgentService2 Members

        /// <summary>
        /// Returns true only if the schedule exists, its session reference resolves and the
        /// application returns a non-null result for the queued work; a missing schedule or
        /// reference gives false, not a fault.
        /// </summary>
        public bool QueueSchedule(string scheduleName, string instanceId)
        {
            try
            {
                Schedule schedule = Obnevio.QuickFields.Agent.Runtime.ScheduleProvider.GetSchedule(scheduleName, false);
                if (schedule != null)
                {
                    SessionReference sessionReference = Obnevio.QuickFields.Agent.Runtime.SessionReferenceProvider.GetReference(schedule.SessionReferenceName);
                    if (sessionReference != null)
                    {
                        return this.agentApplication.QueueSchedule(schedule, sessionReference, instanceId) != null;
                    }
                }
            }
            catch (FaultException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceFault.Generate(ServiceFaultCode.GenericServiceError, scheduleName, ex);
            }
            return false;
        }

        #endregion
    }

    public class AgentService2Host : Obnevio.QuickFields.Agent.Runtime.IAgentCommunicationService
    {
        ServiceHost serviceHost;
        #region IAgentCommunicationService Members

        /// <summary>
        /// Calling Start again closes any earlier host and builds a fresh one around a new
        /// AgentService2.
        /// </summary>
        public void Start(object agentApplication, IServiceProvider provider)
        {
            if (this.serviceHost != null)
            {
                this.serviceHost.Close();
            }
            AgentService2 as2 = new AgentService2((AgentApplication)agentApplication);
            serviceHost = new ServiceHost(as2);
            // The PipeOnlyEndpointValidator behavior is added before Open so it is part of the
            // description when the host opens.
            this.serviceHost.Description.Behaviors.Add(new Obnevio.QuickFields.Agent.Services.Descriptions.PipeOnlyEndpointValidator());
            try
            {
                serviceHost.Open();
            }
            catch (Exception ex)
            {
                // Open failures are logged as critical and not rethrown, so the agent keeps
                // running without this service.
                AgentLogger.WriteCriticalException(ex);
            }
        }

        public void Stop(object agentApplication, IServiceProvider provider)
        {
            if (serviceHost != null)
            {
                serviceHost.Close();
                serviceHost = null;
            }
        }

        #endregion
    }

    public class AgentServiceHost : Obnevio.QuickFields.Agent.Runtime.IAgentCommunicationService
    {
        ServiceHost serviceHost;
        AgentService instance;

        #region IAgentCommunicationService Members

        /// <summary>
        /// Calling Start again closes any earlier host first; stale transfer folders are cleaned
        /// and the shared Factory is set before the new host can accept calls.
        /// </summary>
        public void Start(object agentApplication, IServiceProvider provider)
        {
            if (this.serviceHost != null)
            {
                this.serviceHost.Close();
            }
            CleanPendingTransfers();
            AgentService.Factory = (AgentFactoryBase)provider.GetService(typeof(AgentFactoryBase));
            // The instanceId constructor marks this shared instance as a pipe connection, so each
            // Connect through it gets a new reservation id.
            this.instance = new AgentService(Guid.Empty.ToString());
            serviceHost = new ServiceHost(this.instance);
            this.serviceHost.Description.Behaviors.Add(new Obnevio.QuickFields.Agent.Services.Descriptions.PipeOnlyEndpointValidator());
            // Known-types serialization is applied to each endpoint the description holds before
            // Open, since contracts cannot be changed once the host is open.
            foreach (ServiceEndpoint endpoint in this.serviceHost.Description.Endpoints)
            {
                Obnevio.KnownTypesSerializerBehavior.Apply(endpoint.Contract);
            }
            try
            {
                serviceHost.Open();
            }
            catch (Exception ex)
            {
                AgentLogger.WriteCriticalException(ex);
            }
        }

        /// <summary>
        /// Deletes each client folder under Pending Transfers whose creation time is more than 12
        /// hours ago, so folders left by earlier sessions are removed at start-up.
        /// </summary>
        internal static void CleanPendingTransfers()
        {
            try
            {
                DirectoryInfo pendingTransfers = new DirectoryInfo(Path.Combine(AppInfo.BaseDirectory, "Pending Transfers"));
                if (pendingTransfers.Exists)
                {
                    DirectoryInfo[] clients = pendingTransfers.GetDirectories();
                    TimeSpan maxAge = TimeSpan.FromHours(12);
                    foreach (var item in clients)
                    {
                        try
                        {
                            // For example, a folder created 13 hours ago is deleted and one
                            // created 11 hours ago is kept.
                            if ((DateTime.UtcNow - item.CreationTimeUtc) > maxAge)
                            {
                                // Each folder is deleted with its contents, and a failure for one
                                // folder is ignored so the rest are still cleaned.
                                item.Delete(true);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure to list the folders is logged and never stops the host from starting.
                AgentLogger.WriteDiagnosticError(ex);
            }
        }

        public void Stop(object agentApplication, IServiceProvider provider)
        {
            if (serviceHost != null)
            {
                // A faulted ServiceHost throws from Close, so it is aborted instead; either way
                // the field is cleared so the next Start creates a new host.
                if (serviceHost.State == CommunicationState.Faulted)
                {
                    serviceHost.Abort();
                }
                else
                {
                    serviceHost.Close();
                }
                serviceHost = null;
            }
        }

        #endregion
    }

    /// <summary>
    /// Sent back from the async operation calls; the DataMember fields form the wire contract, and
    /// ExtensionData keeps members this version does not know so they survive a round trip.
    /// </summary>
    [Serializable, DataContract]
    public class AsyncOperationResult : IExtensibleDataObject
    {
        #region IExtensibleDataObject
        [DataMember]
        AsyncOperationStatus status;
        [DataMember]
        string transferId;
        [DataMember]
        int progress;
        [DataMember]
        int totalProgress;
        [DataMember]
        ServiceFault operationError;
        /// <summary>
        /// NonSerialized keeps the unknown-member bag out of binary serialization, and XmlIgnore on
        /// its property keeps it out of XML serialization.
        /// </summary>
        [NonSerialized, EditorBrowsable(EditorBrowsableState.Never)]
        ExtensionDataObject theData;

        public AsyncOperationStatus Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        public string TransferId
        {
            get { return this.transferId; }
            set { this.transferId = value; }
        }

        public int Progress
        {
            get { return this.progress; }
            set { this.progress = value; }
        }

        public int TotalProgress
        {
            get { return this.totalProgress; }
            set { this.totalProgress = value; }
        }

        /// <summary>
        /// Holds the fault from a failed background operation so it can be returned as data instead
        /// of being thrown from the status call.
        /// </summary>
        public ServiceFault OperationError
        {
            get { return this.operationError; }
            set { this.operationError = value; }
        }


        [EditorBrowsable(EditorBrowsableState.Never), XmlIgnore]
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return theData;
            }
            set
            {
                theData = value;
            }
        }


        #endregion
    }
}
