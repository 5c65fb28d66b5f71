namespace Obnevio.LicenseManager.LMO
{
  /// <summary>
  /// Base of the audit events read from the License Manager service.
  /// </summary>
  public class AuditEvent
  {
    ///<summary>
    /// Initilize from service entity
    ///</summary>
    internal AuditEvent(LicenseManagerService.AuditEvent auditEvent)
    {
    }
  }
}
