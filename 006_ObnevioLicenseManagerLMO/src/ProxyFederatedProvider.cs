namespace Obnevio.LicenseManager.LMO
{
  /// <summary>
  /// The link of a SAML provider to the provider it proxies.
  /// </summary>
  public class ProxyFederatedProvider
  {
    ///<summary>
    /// Initilize from service entity
    ///</summary>
    internal ProxyFederatedProvider(LicenseManagerService.ProxyFederatedProvider proxyFederatedProvider)
    {
    }
  }
}
