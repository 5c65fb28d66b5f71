namespace Obnevio.LicenseManager.LMO
{
  /// <summary>
  /// A License Manager directory database that LMO objects belong to.
  /// </summary>
  public class Database
  {
  }
}
