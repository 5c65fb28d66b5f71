namespace Obnevio.LicenseManager.LMO
{
  /// <summary>
  /// An identity provider of the License Manager directory.
  /// </summary>
  public class IdentityProvider
  {
    ///<summary>
    /// Initilize from service entity; the database may be null.
    ///</summary>
    internal IdentityProvider(Database database, LicenseManagerService.IdentityProvider identityProvider)
    {
    }
  }
}
