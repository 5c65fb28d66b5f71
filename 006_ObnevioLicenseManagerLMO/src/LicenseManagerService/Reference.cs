// Data contracts of the License Manager web service, as its service reference generates them; only
// the records and members that the LMO classes read are here.
namespace Obnevio.LicenseManager.LMO.LicenseManagerService
{
    using System.Runtime.Serialization;

    [DataContract(Name = "AuditEvent")]
    public partial class AuditEvent
    {
    }

    [DataContract(Name = "IdentityProvider")]
    public partial class IdentityProvider
    {
    }

    [DataContract(Name = "ProxyFederatedProvider")]
    public partial class ProxyFederatedProvider
    {
    }

    [DataContract(Name = "ProxyFederatedProviderEvent")]
    public partial class ProxyFederatedProviderEvent
    {
        [DataMember]
        public AuditEvent AuditEvent { get; set; }

        [DataMember]
        public IdentityProvider SamlProvider { get; set; }

        [DataMember]
        public IdentityProvider ProxiedProvider { get; set; }

        [DataMember]
        public ProxyFederatedProvider ProxyFederatedProvider { get; set; }
    }
}
