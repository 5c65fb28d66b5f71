namespace Obnevio.QuickFields.WebService
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// What the workflow service needs to start an instance: the workflow, who starts it, from where, its
    /// starting entry and parameters (WorkflowRunner posts it as XML to {service}/api/instances).
    /// </summary>
    [DataContract(Name="InstanceCreationData", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Workflow.ComponentModel.DataContracts.Creation")]
    public partial class InstanceCreationData
    {
        [DataMember]
        public string WorkflowName { get; set; }

        [DataMember]
        public InstanceUserData Initiator { get; set; }

        [DataMember]
        public InstanceCreationFlags InstanceCreationFlags { get; set; }

        [DataMember]
        public string Origin { get; set; }

        [DataMember]
        public string Originator { get; set; }

        [DataMember]
        public InstanceEntryData StartingEntry { get; set; }

        [DataMember]
        public InstanceParameterCollection ParameterCollection { get; set; }
    }

    [DataContract(Name="InstanceUserData", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Workflow.ComponentModel.DataContracts.Creation")]
    public partial class InstanceUserData
    {
        [DataMember]
        public string InitiatorName { get; set; }

        [DataMember]
        public string InitiatorDisplayName { get; set; }

        [DataMember]
        public string IntiatorSID { get; set; }
    }

    [DataContract(Name="InstanceEntryData", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Workflow.ComponentModel.DataContracts.Creation")]
    public partial class InstanceEntryData
    {
        [DataMember]
        public int EntryId { get; set; }

        [DataMember]
        public Guid EntryGUID { get; set; }

        [DataMember]
        public string FullPath { get; set; }

        [DataMember]
        public string Repository { get; set; }
    }

    /// <summary>
    /// One workflow parameter: a single text or the list of values its tokens resolved to.
    /// </summary>
    [DataContract(Name="InstanceParameterData", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Workflow.ComponentModel.DataContracts.Creation")]
    [KnownType(typeof(string[]))]
    public partial class InstanceParameterData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public object Value { get; set; }
    }

    [CollectionDataContract(Name="InstanceParameterCollection", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Workflow.ComponentModel.DataContracts.Creation", ItemName="InstanceParameterData")]
    public partial class InstanceParameterCollection : List<InstanceParameterData>
    {
    }

    /// <summary>
    /// The service's answer to a creation request: the new instance's id.
    /// </summary>
    [DataContract(Name="InstanceCreationResultData", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Workflow.ComponentModel.DataContracts.Creation")]
    public partial class InstanceCreationResultData
    {
        [DataMember]
        public string InstanceId { get; set; }
    }
}
