// Client-side data contracts of the agent's service, in the form of Reference.cs: the types the console
// sends and receives that Reference.cs does not hold.
using System;
using System.Runtime.Serialization;

namespace Obnevio.QuickFields.Agent.Server
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public partial class ServiceFault : IExtensibleDataObject
    {
        /// <summary>
        /// The serializer matches a type on the wire by its contract name and namespace, and a
        /// member by its field name. Renaming a class, a field or a namespace therefore breaks the
        /// exchange with the agent. With no Order given, members go out in alphabetical order.
        /// Members the agent sends that a class lacks are kept in ExtensionData and sent back
        /// unchanged.
        /// </summary>
        [DataMember] public string error;
        [DataMember] public string trace;
        [DataMember] public ServiceFaultCode faultCode;
        /// <summary>
        /// A fault can carry another fault, so a fault arrives as a chain.
        /// </summary>
        [DataMember] public ServiceFault innerError;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public partial class ConnectResult : IExtensibleDataObject
    {
        [DataMember] public string sessionid;
        [DataMember] public string reservationId;
        [DataMember] public ServiceFault startupFault;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public partial class ConnectOptions : IExtensibleDataObject
    {
        [DataMember] public string originalSessionId;
        [DataMember] public string originalReservation;
        [DataMember] public string cultureInfo;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public partial class TaskOptions : IExtensibleDataObject
    {
        [DataMember] public string instanceId;
        [DataMember] public bool mustBeNewInstance;
        [DataMember] public string sessionReferenceName;
        [DataMember] public ScheduleOptionFlags scheduleOptionsFlags;
        [DataMember] public string taskName;
        [DataMember] public string taskDescription;
        [DataMember] public int schedulePriority;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public partial class GenericTransfer : IExtensibleDataObject
    {
        /// <summary>
        /// One transfer holds at most five items, each with its own index.
        /// </summary>
        [DataMember] public GenericTransferItem item1;
        [DataMember] public GenericTransferItem item2;
        [DataMember] public GenericTransferItem item3;
        [DataMember] public GenericTransferItem item4;
        [DataMember] public GenericTransferItem item5;
        [DataMember] public bool transferCompleted;
        [DataMember] public int estimatedItemCount;
        [DataMember] public string transferId;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    [KnownType(typeof(Schedule)), KnownType(typeof(SessionReference)), KnownType(typeof(Results)), KnownType(typeof(OutputLogReference))]
    [KnownType(typeof(Settings)), KnownType(typeof(CurrentScheduleSnapshot)), KnownType(typeof(InstanceDetails)), KnownType(typeof(InstanceStatus))]
    public partial class GenericTransferItem : IExtensibleDataObject
    {
        /// <summary>
        /// Only the known types listed on this class can be read back into item. A new type sent
        /// here needs its own KnownType, or deserialization fails.
        /// </summary>
        [DataMember] public object item;
        [DataMember] public int index;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public partial class LanguageItem : IExtensibleDataObject
    {
        [DataMember] public string languageDisplayName;
        [DataMember] public string languageCode;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public partial class SessionReference : IExtensibleDataObject
    {
        [DataMember] public string name;
        [DataMember] public string sessionFilePath;
        [DataMember] public string sessionName;
        [DataMember] public string sessionDescription;
        [DataMember] public string sessionId;
        [DataMember] public bool importedSession;
        [DataMember] public string sessionPasswordCipher;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public partial class InstanceDetails : IExtensibleDataObject
    {
        [DataMember] public string scheduleName;
        [DataMember] public string instanceId;
        [DataMember] public DateTime startTime;
        [DataMember] public InstanceDetailsFlags flags;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public partial class OutputLogReference : IExtensibleDataObject
    {
        [DataMember] public string scheduleId;
        [DataMember] public string instanceId;
        [DataMember] public string[] propertyIds;
        [DataMember] public string[] propertyValues;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public partial class Filter
    {
        /// <summary>
        /// Filter and FilterItem keep no extension data: members they lack are dropped on reading
        /// and are not sent back.
        /// </summary>
        [DataMember] public FilterItem[] filterItems;
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public partial class FilterItem
    {
        [DataMember] public string name;
        [DataMember] public string value;
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent")]
    public partial class Settings : IExtensibleDataObject
    {
        [DataMember] public int maxNumberOfAgents;
        [DataMember] public int numberOfAgents;
        [DataMember] public int inactivity;
        [DataMember] public LoggingLevel logging;
        [DataMember] public int retention;
        [DataMember] public string cultureSetting;
        [DataMember] public bool remoteConnectionsAllowed;
        [DataMember] public bool remoteConfiguration;
        [DataMember] public int remoteServicePort;
        [DataMember] public bool windowsAuthentication;
        [DataMember] public EmailProperties emailProperties;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent")]
    public partial class EmailProperties : IExtensibleDataObject
    {
        [DataMember] public string serverName;
        [DataMember] public int port;
        [DataMember] public bool useSSL;
        [DataMember] public bool useDefaultAuthentication;
        [DataMember] public string userName;
        [DataMember] public string password;
        [DataMember] public string from;
        [DataMember] public string to;
        [DataMember] public string subject;
        [DataMember] public SchedulingOption schedule;
        public ExtensionDataObject ExtensionData { get; set; }
    }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent")]
    public partial class SchedulingOption : IExtensibleDataObject
    {
        [DataMember] public bool enabled;
        [DataMember] public TimeSpan startTime;
        [DataMember] public short daysOfWeek;
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
