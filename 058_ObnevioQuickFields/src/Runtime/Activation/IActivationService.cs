namespace Obnevio.QuickFields.Runtime.Activation
{
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Runtime.Activation.IActivationService")]
    public interface IActivationService
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IActivationService/Activate", ReplyAction="http://tempuri.org/IActivationService/ActivateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultException), Action="http://tempuri.org/IActivationService/ActivateActivationFaultExceptionFault", Name="ActivationFaultException", Namespace="http://schemas.datacontract.org/2004/07/LFProductActivationWcfService")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultCodes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.KeyClassAndVersions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object[] Activate(string activationKey, string hostFingerprint, string macAddress, string culture);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IActivationService/Activate2", ReplyAction="http://tempuri.org/IActivationService/Activate2Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultException), Action="http://tempuri.org/IActivationService/Activate2ActivationFaultExceptionFault", Name="ActivationFaultException", Namespace="http://schemas.datacontract.org/2004/07/LFProductActivationWcfService")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultCodes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.KeyClassAndVersions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object[] Activate2(string activationKey, string productClass, string productVersion, string hostFingerprint, string macAddress, string culture);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IActivationService/LookupProductClassAndVersions", ReplyAction="http://tempuri.org/IActivationService/LookupProductClassAndVersionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultException), Action="http://tempuri.org/IActivationService/LookupProductClassAndVersionsActivationFaultExce" +
            "ptionFault", Name="ActivationFaultException", Namespace="http://schemas.datacontract.org/2004/07/LFProductActivationWcfService")]
        Obnevio.QuickFields.Runtime.Activation.KeyClassAndVersions LookupProductClassAndVersions(string activationKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IActivationService/Reactivate", ReplyAction="http://tempuri.org/IActivationService/ReactivateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultException), Action="http://tempuri.org/IActivationService/ReactivateActivationFaultExceptionFault", Name="ActivationFaultException", Namespace="http://schemas.datacontract.org/2004/07/LFProductActivationWcfService")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultCodes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.KeyClassAndVersions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object[] Reactivate(string encryptedKey, string hostFingerprint, string macAddress, string culture);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IActivationService/Deactivate", ReplyAction="http://tempuri.org/IActivationService/DeactivateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultException), Action="http://tempuri.org/IActivationService/DeactivateActivationFaultExceptionFault", Name="ActivationFaultException", Namespace="http://schemas.datacontract.org/2004/07/LFProductActivationWcfService")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultCodes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.KeyClassAndVersions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object[] Deactivate(string activationKey, string hostFingerprint, string macAddress, string culture);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IActivationService/DeactivateWithEncryptedKey", ReplyAction="http://tempuri.org/IActivationService/DeactivateWithEncryptedKeyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultException), Action="http://tempuri.org/IActivationService/DeactivateWithEncryptedKeyActivationFaultExce" +
            "ptionFault", Name="ActivationFaultException", Namespace="http://schemas.datacontract.org/2004/07/LFProductActivationWcfService")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.ActivationFaultCodes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Obnevio.QuickFields.Runtime.Activation.KeyClassAndVersions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object[] DeactivateWithEncryptedKey(string activationKey, string hostFingerprint, string macAddress, string culture);
    }
}
