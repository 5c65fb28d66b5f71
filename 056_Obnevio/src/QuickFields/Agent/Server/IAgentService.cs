namespace Obnevio.QuickFields.Agent.Server
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Server.IAgentService")]
    public interface IAgentService
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOutputLogReferenceService/RetrieveLog", ReplyAction="http://tempuri.org/IOutputLogReferenceService/RetrieveLogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IOutputLogReferenceService/RetrieveLogServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        System.IO.Stream RetrieveLog(OutputLogReference logReference, OutputLogPart part);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionReferenceImportService/BeginImportReferenceTransaction", ReplyAction="http://tempuri.org/ISessionReferenceImportService/BeginImportReferenceTransactionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/ISessionReferenceImportService/BeginImportReferenceTransactionServiceFau" +
            "ltFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        string BeginImportReferenceTransaction();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionReferenceImportService/CompleteImportReferenceTransaction", ReplyAction="http://tempuri.org/ISessionReferenceImportService/CompleteImportReferenceTransactionResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/ISessionReferenceImportService/CompleteImportReferenceTransactionServic" +
            "eFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        SessionReferenceTransactionStatus CompleteImportReferenceTransaction(string transactionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionReferenceImportService/GetImportReferenceTransactionStatus", ReplyAction="http://tempuri.org/ISessionReferenceImportService/GetImportReferenceTransactionStatusResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/ISessionReferenceImportService/GetImportReferenceTransactionStatusServic" +
            "eFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        SessionReferenceTransactionStatus GetImportReferenceTransactionStatus(string transactionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionReferenceImportService/RequestImportTransactionRSAKey", ReplyAction="http://tempuri.org/ISessionReferenceImportService/RequestImportTransactionRSAKeyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/ISessionReferenceImportService/RequestImportTransactionRSAKeyService" +
            "FaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        string RequestImportTransactionRSAKey(string transactionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionReferenceImportService/SetImportTransactionPassword", ReplyAction="http://tempuri.org/ISessionReferenceImportService/SetImportTransactionPasswordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/ISessionReferenceImportService/SetImportTransactionPasswordService" +
            "FaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        bool SetImportTransactionPassword(string transactionId, string passwordCipher);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionReferenceImportService/ChangeImportTransactionReferenceN" +
            "ame", ReplyAction="http://tempuri.org/ISessionReferenceImportService/ChangeImportTransactionReferenceNameRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/ISessionReferenceImportService/ChangeImportTransactionReferenceName" +
            "ServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        SessionReferenceTransactionStatus ChangeImportTransactionReferenceName(string transactionId, string newReferenceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionReferenceImportService/ChangeUNCPath", ReplyAction="http://tempuri.org/ISessionReferenceImportService/ChangeUNCPathResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/ISessionReferenceImportService/ChangeUNCPathServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        SessionReferenceTransactionStatus ChangeUNCPath(string transactionId, string uncPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionReferenceImportService/RequestImportTransactionItem", ReplyAction="http://tempuri.org/ISessionReferenceImportService/RequestImportTransactionItemResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/ISessionReferenceImportService/RequestImportTransactionItemServiceFa" +
            "ultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        SessionReference RequestImportTransactionItem(string transactionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/Connect", ReplyAction="http://tempuri.org/IAgentService/ConnectResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/ConnectServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        ConnectResult Connect(ConnectOptions options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/Disconnect", ReplyAction="http://tempuri.org/IAgentService/DisconnectResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/DisconnectServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        void Disconnect(ConnectResult connection);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/BeginTransferringItems", ReplyAction="http://tempuri.org/IAgentService/BeginTransferringItemsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/BeginTransferringItemsServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(InstanceDetails))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(InstanceDetailsFlags))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Filter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FilterItem[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FilterItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DailyTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(StartableTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Trigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SessionReference))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Schedule))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ScheduleOptionFlags))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Results))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OutputLogReference))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RunOnceTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WeeklyTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MonthlyTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CurrentScheduleSnapshot))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LastRunStatusCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ScheduleStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OutputLogPart))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AgentItemBrowseInfo))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AgentItemBrowseInfo[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AgentItemBrowseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TriggerType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DaysOfTheWeek))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MonthsOfTheYear))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WhichWeek))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Settings))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EmailProperties))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SchedulingOption))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LoggingLevel))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(InstanceStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceFaultCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SessionReferenceTransactionStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConnectOptions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConnectResult))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ItemTransferCategory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GenericTransfer))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GenericTransferItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LanguageItem[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LanguageItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServicePropertyCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CurrentScheduleAction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TaskOptions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AsyncOperationResult))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AsyncOperationStatus))]
        GenericTransfer BeginTransferringItems(ItemTransferCategory itemCategory, string filter1, object filter2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/ContinueTransferringItems", ReplyAction="http://tempuri.org/IAgentService/ContinueTransferringItemsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/ContinueTransferringItemsServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        GenericTransfer ContinueTransferringItems(string transferId, int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/FinishTransferringItems", ReplyAction="http://tempuri.org/IAgentService/FinishTransferringItemsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/FinishTransferringItemsServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        void FinishTransferringItems(string transferId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/DeleteItems", ReplyAction="http://tempuri.org/IAgentService/DeleteItemsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/DeleteItemsServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        bool DeleteItems(ItemTransferCategory itemCategory, GenericTransfer transfer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/DeleteAllItems", ReplyAction="http://tempuri.org/IAgentService/DeleteAllItemsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/DeleteAllItemsServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        bool DeleteAllItems(ItemTransferCategory itemCategory);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/EditSessionReference", ReplyAction="http://tempuri.org/IAgentService/EditSessionReferenceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/EditSessionReferenceServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        SessionReferenceTransactionStatus EditSessionReference(string referenceName, string property, string value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/GetSchedule", ReplyAction="http://tempuri.org/IAgentService/GetScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/GetScheduleServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        Schedule GetSchedule(string scheduleName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/GetInstanceDetails", ReplyAction="http://tempuri.org/IAgentService/GetInstanceDetailsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/GetInstanceDetailsServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        InstanceDetails GetInstanceDetails(string scheduleName, string instanceId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/GetInstanceResults", ReplyAction="http://tempuri.org/IAgentService/GetInstanceResultsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/GetInstanceResultsServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        Results GetInstanceResults(InstanceDetails details);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/GetSessionReference", ReplyAction="http://tempuri.org/IAgentService/GetSessionReferenceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/GetSessionReferenceServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        SessionReference GetSessionReference(string sessionReferenceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/AddSchedule", ReplyAction="http://tempuri.org/IAgentService/AddScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/AddScheduleServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        CurrentScheduleSnapshot AddSchedule(Schedule schedule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/EditSchedule", ReplyAction="http://tempuri.org/IAgentService/EditScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/EditScheduleServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        void EditSchedule(Schedule schedule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/SetSettings", ReplyAction="http://tempuri.org/IAgentService/SetSettingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/SetSettingsServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        void SetSettings(Settings settings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/GetProperty", ReplyAction="http://tempuri.org/IAgentService/GetPropertyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/GetPropertyServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(InstanceDetails))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(InstanceDetailsFlags))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Filter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FilterItem[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FilterItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DailyTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(StartableTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Trigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SessionReference))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Schedule))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ScheduleOptionFlags))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Results))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OutputLogReference))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RunOnceTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WeeklyTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MonthlyTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CurrentScheduleSnapshot))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LastRunStatusCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ScheduleStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OutputLogPart))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AgentItemBrowseInfo))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AgentItemBrowseInfo[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AgentItemBrowseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TriggerType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DaysOfTheWeek))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MonthsOfTheYear))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WhichWeek))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Settings))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EmailProperties))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SchedulingOption))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LoggingLevel))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(InstanceStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceFaultCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SessionReferenceTransactionStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConnectOptions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConnectResult))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ItemTransferCategory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GenericTransfer))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GenericTransferItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LanguageItem[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LanguageItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServicePropertyCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CurrentScheduleAction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TaskOptions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AsyncOperationResult))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AsyncOperationStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[]))]
        object GetProperty(ServicePropertyCode propertyCode, object param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/SetProperty", ReplyAction="http://tempuri.org/IAgentService/SetPropertyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/SetPropertyServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(InstanceDetails))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(InstanceDetailsFlags))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Filter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FilterItem[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FilterItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DailyTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(StartableTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Trigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SessionReference))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Schedule))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ScheduleOptionFlags))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Results))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OutputLogReference))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RunOnceTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WeeklyTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MonthlyTrigger))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CurrentScheduleSnapshot))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LastRunStatusCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ScheduleStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OutputLogPart))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AgentItemBrowseInfo))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AgentItemBrowseInfo[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AgentItemBrowseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TriggerType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DaysOfTheWeek))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MonthsOfTheYear))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WhichWeek))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Settings))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EmailProperties))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SchedulingOption))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LoggingLevel))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(InstanceStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceFaultCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SessionReferenceTransactionStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConnectOptions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConnectResult))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ItemTransferCategory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GenericTransfer))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GenericTransferItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LanguageItem[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LanguageItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServicePropertyCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CurrentScheduleAction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TaskOptions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AsyncOperationResult))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AsyncOperationStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[]))]
        void SetProperty(ServicePropertyCode propertyCode, object value, object reserved);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/SuggestItemName", ReplyAction="http://tempuri.org/IAgentService/SuggestItemNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/SuggestItemNameServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        string SuggestItemName(string reservationId, ItemTransferCategory itemCategory, string name, System.TimeSpan reserveTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/ReleaseItemName", ReplyAction="http://tempuri.org/IAgentService/ReleaseItemNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/ReleaseItemNameServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        void ReleaseItemName(string reservationId, ItemTransferCategory itemCategory, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/OpenBrowseStream", ReplyAction="http://tempuri.org/IAgentService/OpenBrowseStreamResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/OpenBrowseStreamServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        AgentItemBrowseInfo OpenBrowseStream(string path);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/PerformScheduleAction", ReplyAction="http://tempuri.org/IAgentService/PerformScheduleActionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/PerformScheduleActionServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        CurrentScheduleSnapshot PerformScheduleAction(string schedule, CurrentScheduleAction action);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/PerformTask", ReplyAction="http://tempuri.org/IAgentService/PerformTaskResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/PerformTaskServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        string PerformTask(TaskOptions options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/StartErrorAnalysis", ReplyAction="http://tempuri.org/IAgentService/StartErrorAnalysisResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/StartErrorAnalysisServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        AsyncOperationResult StartErrorAnalysis(Filter filter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/OpenSessionImportStream", ReplyAction="http://tempuri.org/IAgentService/OpenSessionImportStreamResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/OpenSessionImportStreamServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        string OpenSessionImportStream(string name, string password, int expectedSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/SetCurrentImportStream", ReplyAction="http://tempuri.org/IAgentService/SetCurrentImportStreamResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/SetCurrentImportStreamServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        void SetCurrentImportStream(string transferId, bool resetStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/ImportSession", ReplyAction="http://tempuri.org/IAgentService/ImportSessionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/ImportSessionServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        void ImportSession(System.IO.Stream stream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/CloseSessionImportStream", ReplyAction="http://tempuri.org/IAgentService/CloseSessionImportStreamResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/CloseSessionImportStreamServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        SessionReference CloseSessionImportStream(string transferId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/StartSessionValidation", ReplyAction="http://tempuri.org/IAgentService/StartSessionValidationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/StartSessionValidationServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        AsyncOperationResult StartSessionValidation(string sessionName, bool isTransactionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/FinishAsyncOperation", ReplyAction="http://tempuri.org/IAgentService/FinishAsyncOperationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/FinishAsyncOperationServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        void FinishAsyncOperation(string transferId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/CheckAsyncOperationStatus", ReplyAction="http://tempuri.org/IAgentService/CheckAsyncOperationStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/CheckAsyncOperationStatusServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        AsyncOperationResult CheckAsyncOperationStatus(string transferId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/RetrieveAsyncOperationResult", ReplyAction="http://tempuri.org/IAgentService/RetrieveAsyncOperationResultResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/RetrieveAsyncOperationResultServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        System.IO.Stream RetrieveAsyncOperationResult(string transferId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/GetTaskResults", ReplyAction="http://tempuri.org/IAgentService/GetTaskResultsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/GetTaskResultsServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        GenericTransfer GetTaskResults(string taskName, string instanceId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAgentService/TestEmail", ReplyAction="http://tempuri.org/IAgentService/TestEmailResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceFault), Action="http://tempuri.org/IAgentService/TestEmailServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services" +
            "")]
        void TestEmail(EmailProperties emailProperties);
    }
}
