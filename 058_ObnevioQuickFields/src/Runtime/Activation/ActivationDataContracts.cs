namespace Obnevio.QuickFields.Runtime.Activation
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The fault the activation service returns when it refuses a request.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ActivationFaultException", Namespace="http://schemas.datacontract.org/2004/07/LFProductActivationWcfService")]
    public partial class ActivationFaultException : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ActivationFaultCodes FaultCode { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message { get; set; }
    }

    /// <summary>
    /// The product class of an activation key and the product versions it may activate.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="KeyClassAndVersions", Namespace="http://schemas.datacontract.org/2004/07/LFProductActivationWcfService")]
    public partial class KeyClassAndVersions : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductClass { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] ProductVersions { get; set; }
    }
}
