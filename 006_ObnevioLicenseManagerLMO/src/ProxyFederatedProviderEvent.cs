using System.Linq;
using Obnevio.LicenseManager.LMO.LicenseManagerService;

namespace Obnevio.LicenseManager.LMO
	{
  /// <summary>
  /// This class represents an audit event and its properties for a proxy federated provider.
  /// </summary>
  public class ProxyFederatedProviderEvent : AuditEvent
  {
    /// <summary>
    /// Gets or sets the saml provider.
    /// </summary>
    /// <value>
    /// The saml provider.
    /// </value>
    public IdentityProvider SamlProvider
      {
      get;
      set;
      }

    /// <summary>
    /// Gets or sets the proxied provider.
    /// </summary>
    /// <value>
    /// The proxied provider.
    /// </value>
    public IdentityProvider ProxiedProvider
      {
      get;
      set;
      }

    /// <summary>
    /// Gets or sets the proxy federated provider.
    /// </summary>
    /// <value>
    /// The proxy federated provider.
    /// </value>
    public ProxyFederatedProvider ProxyFederatedProvider
      {
      get;
      set;
      }

      ///<summary>
      /// Initilize from service entity
      ///</summary>
      internal ProxyFederatedProviderEvent(
      LicenseManagerService.ProxyFederatedProviderEvent pfpEvent
      ) : base(pfpEvent.AuditEvent)
    {
      // A null Database is passed so both providers are built only from the service record; the
      // typed local selects the constructor overload taking a Database.
      Database noDatabase = null;
      this.SamlProvider = new IdentityProvider(noDatabase, pfpEvent.SamlProvider);
      this.ProxiedProvider = new IdentityProvider(noDatabase, pfpEvent.ProxiedProvider);
      // The link record is copied last, after both providers; each constructor receives its part
      // of the service event, so a missing part in the service response reaches that constructor
      // as null.
      this.ProxyFederatedProvider = new ProxyFederatedProvider(pfpEvent.ProxyFederatedProvider);
    }

    }
  }
