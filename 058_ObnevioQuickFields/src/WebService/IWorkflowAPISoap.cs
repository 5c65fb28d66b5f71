namespace Obnevio.QuickFields.WebService
{
    using System.Runtime.Serialization;
    using System;
    using System.ServiceModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="InstanceCreationFlags", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Workflow.ComponentModel" +
        ".DataContracts.Creation")]
    [System.FlagsAttribute()]
    public enum InstanceCreationFlags : long {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FromMessageQueue = 1,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FromUser = 2,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FromInvokeWorkflow = 4,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DebuggingEnabled = 8,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WebService.IWorkflowAPIBase")]
    public interface IWorkflowAPIBase {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowAPIBase/CreateInstance", ReplyAction="http://tempuri.org/IWorkflowAPIBase/CreateInstanceResponse")]
        Obnevio.QuickFields.WebService.InstanceCreationResultData CreateInstance(Obnevio.QuickFields.WebService.InstanceCreationData parameters);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowAPIBase/CreateWorkflowInstance", ReplyAction="http://tempuri.org/IWorkflowAPIBase/CreateWorkflowInstanceResponse")]
        Obnevio.QuickFields.WebService.InstanceCreationResultData CreateWorkflowInstance(string workflowName, Obnevio.QuickFields.WebService.InstanceCreationData parameters);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowAPIBase/QueueWorkflowInstance", ReplyAction="http://tempuri.org/IWorkflowAPIBase/QueueWorkflowInstanceResponse")]
        Obnevio.QuickFields.WebService.InstanceCreationResultData QueueWorkflowInstance(string workflowName, Obnevio.QuickFields.WebService.InstanceCreationData parameters);
    }
}
