/*
 * Carries the user SID and connector version, both empty by default.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public class CommonConnectorInfo
    {
        public string UserSID { get; set; } = string.Empty;

        public string ConnectorVersion { get; set; } = string.Empty;
    }
}
