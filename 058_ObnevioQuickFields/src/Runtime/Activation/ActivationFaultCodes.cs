namespace Obnevio.QuickFields.Runtime.Activation
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ActivationFaultCodes", Namespace="http://schemas.datacontract.org/2004/07/LFProductActivationWcfService")]
    public enum ActivationFaultCodes : int
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KEY_INVALID = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KEY_NOT_INITIALIZED = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KEY_EXPIRED = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KEY_REVOKED = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MAX_ACTIVATION_REACHED = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DATABASE_ERROR = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TOO_MANY_FAILED_VALIDATIONS = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IP_BANNED = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DEACTIVATION_NOT_ALLOWED = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LSAP_EXPIRED = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRODUCT_KEY_MISMATCH = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        REACTIVATION_FAILED = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NO_ACTIVE_ACTIVATIONS = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NO_FINGERPRINT_MATCHES = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LICENSE_GENERATION_ERROR = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ACTIVATION_FAILED_ERROR = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_MAC_ADDRESS = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNKNOWN_ERROR = 17,
    }
}
