/*
 * Defines the wire type and the client proxy used to call the agent service over WCF.
 * AsyncOperationResult describes a long-running server operation: its status, progress counters,
 * transfer id and an optional ServiceFault, with change notification on each property.
 * AgentServiceClient derives from ClientBase<IAgentService> and implements each operation by
 * forwarding the same arguments to base.Channel and returning the result unchanged, so it adds no
 * checks, retries or call ordering of its own. Several operations return a transfer or transaction
 * id string that later calls take back as input.
 */
namespace Obnevio.QuickFields.Agent.Server {
    using System.Runtime.Serialization;
    using System;
    
    
    /// <summary>
    /// Serializable both by DataContractSerializer, under this contract name and namespace, which
    /// must match the service's contract for members to bind, and by the [Serializable] binary
    /// path.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AsyncOperationResult", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
        "")]
    [System.SerializableAttribute()]
    public class AsyncOperationResult : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Holds members received from the service that this class does not declare, so they
        /// survive a round trip. NonSerialized keeps this field out of the binary path.
        /// </summary>
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// OptionalField lets binary deserialization accept data in which these fields are absent,
        /// leaving them at their default values.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Obnevio.QuickFields.Agent.Server.ServiceFault operationErrorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int progressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Obnevio.QuickFields.Agent.Server.AsyncOperationStatus statusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int totalProgressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string transferIdField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Null when there is no error. A ServiceFault can chain further faults through innerError,
        /// the chain that BaseNode.ShowStartupFault walks. The setter compares by reference, so
        /// assigning a separate but equal fault still raises PropertyChanged.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Obnevio.QuickFields.Agent.Server.ServiceFault operationError {
            get {
                return this.operationErrorField;
            }
            set {
                if ((object.ReferenceEquals(this.operationErrorField, value) != true)) {
                    this.operationErrorField = value;
                    this.RaisePropertyChanged("operationError");
                }
            }
        }
        
        /// <summary>
        /// No range is enforced on progress or totalProgress. Assigning 5 twice raises
        /// PropertyChanged once, because the second Equals check matches.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int progress {
            get {
                return this.progressField;
            }
            set {
                if ((this.progressField.Equals(value) != true)) {
                    this.progressField = value;
                    this.RaisePropertyChanged("progress");
                }
            }
        }
        
        /// <summary>
        /// Compared with Equals, so assigning the current status again raises no event.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Obnevio.QuickFields.Agent.Server.AsyncOperationStatus status {
            get {
                return this.statusField;
            }
            set {
                if ((this.statusField.Equals(value) != true)) {
                    this.statusField = value;
                    this.RaisePropertyChanged("status");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int totalProgress {
            get {
                return this.totalProgressField;
            }
            set {
                if ((this.totalProgressField.Equals(value) != true)) {
                    this.totalProgressField = value;
                    this.RaisePropertyChanged("totalProgress");
                }
            }
        }
        
        /// <summary>
        /// Compared by reference: a different string instance with the same text raises
        /// PropertyChanged, while the identical instance does not.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string transferId {
            get {
                return this.transferIdField;
            }
            set {
                if ((object.ReferenceEquals(this.transferIdField, value) != true)) {
                    this.transferIdField = value;
                    this.RaisePropertyChanged("transferId");
                }
            }
        }
        
        /// <summary>
        /// Raised from each setter with the property's own name, which is also its DataMember name.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            // Copying the delegate first means a handler removed on another thread, between the
            // null check and the call, cannot cause a NullReferenceException.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Each method is a synchronous call through ClientBase's Channel. WCF faults and communication
    /// errors reach the caller unchanged. An instance owns its channel until Close, Abort or
    /// Dispose.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AgentServiceClient : System.ServiceModel.ClientBase<Obnevio.QuickFields.Agent.Server.IAgentService>, Obnevio.QuickFields.Agent.Server.IAgentService {
        
        /// <summary>
        /// Reads the endpoint for IAgentService from the application configuration.
        /// </summary>
        public AgentServiceClient() {
        }
        
        /// <summary>
        /// Names an endpoint element in configuration. The overloads below keep that element's
        /// binding but send calls to remoteAddress.
        /// </summary>
        public AgentServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AgentServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AgentServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Binding and address are supplied in code, so no configuration is read.
        /// </summary>
        public AgentServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Returns a stream that the caller reads and disposes.
        /// </summary>
        public System.IO.Stream RetrieveLog(Obnevio.QuickFields.Agent.Server.OutputLogReference logReference, Obnevio.QuickFields.Agent.Server.OutputLogPart part) {
            return base.Channel.RetrieveLog(logReference, part);
        }
        
        /// <summary>
        /// Returns a transaction id string, which the import transaction methods below take as
        /// transactionId.
        /// </summary>
        public string BeginImportReferenceTransaction() {
            return base.Channel.BeginImportReferenceTransaction();
        }
        
        public Obnevio.QuickFields.Agent.Server.SessionReferenceTransactionStatus CompleteImportReferenceTransaction(string transactionId) {
            return base.Channel.CompleteImportReferenceTransaction(transactionId);
        }
        
        public Obnevio.QuickFields.Agent.Server.SessionReferenceTransactionStatus GetImportReferenceTransactionStatus(string transactionId) {
            return base.Channel.GetImportReferenceTransactionStatus(transactionId);
        }
        
        public string RequestImportTransactionRSAKey(string transactionId) {
            return base.Channel.RequestImportTransactionRSAKey(transactionId);
        }
        
        /// <summary>
        /// passwordCipher is sent as given. This proxy performs no encryption and does not check it
        /// against the key returned by RequestImportTransactionRSAKey.
        /// </summary>
        public bool SetImportTransactionPassword(string transactionId, string passwordCipher) {
            return base.Channel.SetImportTransactionPassword(transactionId, passwordCipher);
        }
        
        public Obnevio.QuickFields.Agent.Server.SessionReferenceTransactionStatus ChangeImportTransactionReferenceName(string transactionId, string newReferenceName) {
            return base.Channel.ChangeImportTransactionReferenceName(transactionId, newReferenceName);
        }
        
        public Obnevio.QuickFields.Agent.Server.SessionReferenceTransactionStatus ChangeUNCPath(string transactionId, string uncPath) {
            return base.Channel.ChangeUNCPath(transactionId, uncPath);
        }
        
        public Obnevio.QuickFields.Agent.Server.SessionReference RequestImportTransactionItem(string transactionId) {
            return base.Channel.RequestImportTransactionItem(transactionId);
        }
        
        /// <summary>
        /// The returned ConnectResult is what Disconnect takes back. Its startupFault is read by
        /// BaseNode.ShowStartupFault.
        /// </summary>
        public Obnevio.QuickFields.Agent.Server.ConnectResult Connect(Obnevio.QuickFields.Agent.Server.ConnectOptions options) {
            return base.Channel.Connect(options);
        }
        
        public void Disconnect(Obnevio.QuickFields.Agent.Server.ConnectResult connection) {
            base.Channel.Disconnect(connection);
        }
        
        /// <summary>
        /// Returns a GenericTransfer. ContinueTransferringItems takes a transferId and an index,
        /// and FinishTransferringItems takes the transferId. The caller drives this sequence, since
        /// the proxy tracks no state.
        /// </summary>
        public Obnevio.QuickFields.Agent.Server.GenericTransfer BeginTransferringItems(Obnevio.QuickFields.Agent.Server.ItemTransferCategory itemCategory, string filter1, object filter2) {
            return base.Channel.BeginTransferringItems(itemCategory, filter1, filter2);
        }
        
        public Obnevio.QuickFields.Agent.Server.GenericTransfer ContinueTransferringItems(string transferId, int index) {
            return base.Channel.ContinueTransferringItems(transferId, index);
        }
        
        public void FinishTransferringItems(string transferId) {
            base.Channel.FinishTransferringItems(transferId);
        }
        
        public bool DeleteItems(Obnevio.QuickFields.Agent.Server.ItemTransferCategory itemCategory, Obnevio.QuickFields.Agent.Server.GenericTransfer transfer) {
            return base.Channel.DeleteItems(itemCategory, transfer);
        }
        
        public bool DeleteAllItems(Obnevio.QuickFields.Agent.Server.ItemTransferCategory itemCategory) {
            return base.Channel.DeleteAllItems(itemCategory);
        }
        
        public Obnevio.QuickFields.Agent.Server.SessionReferenceTransactionStatus EditSessionReference(string referenceName, string property, string value) {
            return base.Channel.EditSessionReference(referenceName, property, value);
        }
        
        public Obnevio.QuickFields.Agent.Server.Schedule GetSchedule(string scheduleName) {
            return base.Channel.GetSchedule(scheduleName);
        }
        
        public Obnevio.QuickFields.Agent.Server.InstanceDetails GetInstanceDetails(string scheduleName, string instanceId) {
            return base.Channel.GetInstanceDetails(scheduleName, instanceId);
        }
        
        public Obnevio.QuickFields.Agent.Server.Results GetInstanceResults(Obnevio.QuickFields.Agent.Server.InstanceDetails details) {
            return base.Channel.GetInstanceResults(details);
        }
        
        public Obnevio.QuickFields.Agent.Server.SessionReference GetSessionReference(string sessionReferenceName) {
            return base.Channel.GetSessionReference(sessionReferenceName);
        }
        
        public Obnevio.QuickFields.Agent.Server.CurrentScheduleSnapshot AddSchedule(Obnevio.QuickFields.Agent.Server.Schedule schedule) {
            return base.Channel.AddSchedule(schedule);
        }
        
        public void EditSchedule(Obnevio.QuickFields.Agent.Server.Schedule schedule) {
            base.Channel.EditSchedule(schedule);
        }
        
        public void SetSettings(Obnevio.QuickFields.Agent.Server.Settings settings) {
            base.Channel.SetSettings(settings);
        }
        
        /// <summary>
        /// Values cross the wire typed as object, so each runtime type used for a property code
        /// must be one the service contract can serialize.
        /// </summary>
        public object GetProperty(Obnevio.QuickFields.Agent.Server.ServicePropertyCode propertyCode, object param) {
            return base.Channel.GetProperty(propertyCode, param);
        }
        
        public void SetProperty(Obnevio.QuickFields.Agent.Server.ServicePropertyCode propertyCode, object value, object reserved) {
            base.Channel.SetProperty(propertyCode, value, reserved);
        }
        
        /// <summary>
        /// reservationId links a suggested name to its later ReleaseItemName call. reserveTime is
        /// sent as a TimeSpan.
        /// </summary>
        public string SuggestItemName(string reservationId, Obnevio.QuickFields.Agent.Server.ItemTransferCategory itemCategory, string name, System.TimeSpan reserveTime) {
            return base.Channel.SuggestItemName(reservationId, itemCategory, name, reserveTime);
        }
        
        public void ReleaseItemName(string reservationId, Obnevio.QuickFields.Agent.Server.ItemTransferCategory itemCategory, string name) {
            base.Channel.ReleaseItemName(reservationId, itemCategory, name);
        }
        
        public Obnevio.QuickFields.Agent.Server.AgentItemBrowseInfo OpenBrowseStream(string path) {
            return base.Channel.OpenBrowseStream(path);
        }
        
        public Obnevio.QuickFields.Agent.Server.CurrentScheduleSnapshot PerformScheduleAction(string schedule, Obnevio.QuickFields.Agent.Server.CurrentScheduleAction action) {
            return base.Channel.PerformScheduleAction(schedule, action);
        }
        
        public string PerformTask(Obnevio.QuickFields.Agent.Server.TaskOptions options) {
            return base.Channel.PerformTask(options);
        }
        
        public Obnevio.QuickFields.Agent.Server.AsyncOperationResult StartErrorAnalysis(Obnevio.QuickFields.Agent.Server.Filter filter) {
            return base.Channel.StartErrorAnalysis(filter);
        }
        
        /// <summary>
        /// Returns a transfer id string. SetCurrentImportStream and CloseSessionImportStream take a
        /// transferId, while ImportSession carries only the data stream and no id.
        /// </summary>
        public string OpenSessionImportStream(string name, string password, int expectedSize) {
            return base.Channel.OpenSessionImportStream(name, password, expectedSize);
        }
        
        public void SetCurrentImportStream(string transferId, bool resetStream) {
            base.Channel.SetCurrentImportStream(transferId, resetStream);
        }
        
        public void ImportSession(System.IO.Stream stream) {
            base.Channel.ImportSession(stream);
        }
        
        public Obnevio.QuickFields.Agent.Server.SessionReference CloseSessionImportStream(string transferId) {
            return base.Channel.CloseSessionImportStream(transferId);
        }
        
        public Obnevio.QuickFields.Agent.Server.AsyncOperationResult StartSessionValidation(string sessionName, bool isTransactionId) {
            return base.Channel.StartSessionValidation(sessionName, isTransactionId);
        }
        
        public void FinishAsyncOperation(string transferId) {
            base.Channel.FinishAsyncOperation(transferId);
        }
        
        /// <summary>
        /// Polls an operation started by StartErrorAnalysis or StartSessionValidation, using its
        /// transferId. The result holds status, progress, totalProgress and any operationError.
        /// </summary>
        public Obnevio.QuickFields.Agent.Server.AsyncOperationResult CheckAsyncOperationStatus(string transferId) {
            return base.Channel.CheckAsyncOperationStatus(transferId);
        }
        
        /// <summary>
        /// Returns the operation's output as a stream for the caller to read and dispose.
        /// FinishAsyncOperation takes the same transferId.
        /// </summary>
        public System.IO.Stream RetrieveAsyncOperationResult(string transferId) {
            return base.Channel.RetrieveAsyncOperationResult(transferId);
        }
        
        public Obnevio.QuickFields.Agent.Server.GenericTransfer GetTaskResults(string taskName, string instanceId) {
            return base.Channel.GetTaskResults(taskName, instanceId);
        }
        
        public void TestEmail(Obnevio.QuickFields.Agent.Server.EmailProperties emailProperties) {
            base.Channel.TestEmail(emailProperties);
        }
    }
}
