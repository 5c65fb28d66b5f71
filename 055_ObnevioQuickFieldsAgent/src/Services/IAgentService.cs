/*
 * WCF service contract that covers schedules, session references, settings, item transfers,
 * imports, background operations and email tests. It inherits the results, output-log and
 * session-import contracts, so one endpoint exposes all of them. The ServiceKnownType list lets
 * the data contract serializer accept those concrete types wherever an operation declares a base
 * type or object. Every operation declares ServiceFault as its fault contract, so a
 * FaultException<ServiceFault> reaches clients as a typed fault rather than a generic one.
 * SessionMode.Allowed permits a sessionful binding but does not require one.
 */
using Obnevio.QuickFields.Agent.ComponentModel;
using System;
using System.IO;
using System.ServiceModel;

namespace Obnevio.QuickFields.Agent.Services
{
    using Stream = System.IO.Stream; // the core library's Obnevio.Stream namespace would hide System.IO.Stream here
    /// <summary>
    /// IAgentService is the service interface for the service.
    /// </summary>
    [ServiceKnownType(typeof(SessionReference))]
    [ServiceKnownType(typeof(Schedule))]
    [ServiceKnownType(typeof(Results))]
    [ServiceKnownType(typeof(OutputLogReference))]
    [ServiceKnownType(typeof(DailyTrigger))]
    [ServiceKnownType(typeof(RunOnceTrigger))]
    [ServiceKnownType(typeof(WeeklyTrigger))]
    [ServiceKnownType(typeof(MonthlyTrigger))]
    [ServiceKnownType(typeof(Settings))]
    [ServiceKnownType(typeof(CurrentScheduleSnapshot))]
    [ServiceKnownType(typeof(InstanceDetails))]
    [ServiceKnownType(typeof(InstanceDetailsFlags))]
    [ServiceKnownType(typeof(Filter))]
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IAgentService : IResultsService, IOutputLogReferenceService, ISessionReferenceImportService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ConnectResult Connect(ConnectOptions options);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void Disconnect(ConnectResult connection);

        /// <summary>
        /// Returns a GenericTransfer for the given category; filter2 is typed object, so its
        /// runtime type must be one the serializer knows.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        GenericTransfer BeginTransferringItems(ItemTransferCategory itemCategory, string filter1, object filter2);

        /// <summary>
        /// ContinueTransferringItems and FinishTransferringItems key on a transferId string rather
        /// than a GenericTransfer, so the caller has to keep that id between calls.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        GenericTransfer ContinueTransferringItems(string transferId, int index);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void FinishTransferringItems(string transferId);

        /// <summary>
        /// DeleteItems names the items through a GenericTransfer, while DeleteAllItems needs only
        /// the category.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool DeleteItems(ItemTransferCategory itemCategory, GenericTransfer transfer);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool DeleteAllItems(ItemTransferCategory itemCategory);

        /// <summary>
        /// The property and its value both arrive as plain strings, and the outcome is reported as
        /// SessionReferenceTransactionStatus flags.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        SessionReferenceTransactionStatus EditSessionReference(string referenceName, string property, string value);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Schedule GetSchedule(string scheduleName);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        InstanceDetails GetInstanceDetails(string scheduleName, string instanceId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Results GetInstanceResults(InstanceDetails details);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        SessionReference GetSessionReference(string sessionReferenceName);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CurrentScheduleSnapshot AddSchedule(Schedule schedule);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void EditSchedule(Schedule schedule);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetSettings(Settings settings);

        /// <summary>
        /// Returns object, so the possible result types LanguageItem and LanguageItem[] are
        /// declared as known types on this operation; ServicePropertyCode defines only
        /// AvailableLanguages.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [ServiceKnownType(typeof(LanguageItem))]
        [ServiceKnownType(typeof(LanguageItem[]))]
        object GetProperty(ServicePropertyCode propertyCode, object param);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetProperty(ServicePropertyCode propertyCode, object value, object reserved);

        /// <summary>
        /// SuggestItemName takes a reservation id and a TimeSpan, and ReleaseItemName takes the
        /// same id, category and name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SuggestItemName(string reservationId, ItemTransferCategory itemCategory, string name, TimeSpan reserveTime);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void ReleaseItemName(string reservationId, ItemTransferCategory itemCategory, string name);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        AgentItemBrowseInfo OpenBrowseStream(string path);

        /// <summary>
        /// Takes the schedule by name as a string together with a CurrentScheduleAction, and
        /// returns a CurrentScheduleSnapshot.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CurrentScheduleSnapshot PerformScheduleAction(string schedule, CurrentScheduleAction action);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string PerformTask(TaskOptions options);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        AsyncOperationResult StartErrorAnalysis(Filter filter);

        /// <summary>
        /// Returns a string id, which SetCurrentImportStream and CloseSessionImportStream take back
        /// as transferId.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string OpenSessionImportStream(string name, string password, int expectedSize);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetCurrentImportStream(string transferId, bool resetStream);

        /// <summary>
        /// Takes only the Stream and no id, so the import it feeds has to be picked by another
        /// call, such as SetCurrentImportStream.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void ImportSession(Stream stream);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        SessionReference CloseSessionImportStream(string transferId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        AsyncOperationResult StartSessionValidation(string sessionName, bool isTransactionId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void FinishAsyncOperation(string transferId);

        /// <summary>
        /// StartErrorAnalysis and StartSessionValidation return an AsyncOperationResult; status
        /// checks, the result stream and cleanup are then reached by transferId.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        AsyncOperationResult CheckAsyncOperationStatus(string transferId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Stream RetrieveAsyncOperationResult(string transferId);

        /// <summary>
        /// Results and InstanceStatus are declared here so that a GenericTransfer carrying them can
        /// be deserialized.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [ServiceKnownType(typeof(Results))]
        [ServiceKnownType(typeof(Runtime.InstanceStatus))]
        GenericTransfer GetTaskResults(string taskName, string instanceId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void TestEmail(EmailProperties emailProperties);
    }
}
