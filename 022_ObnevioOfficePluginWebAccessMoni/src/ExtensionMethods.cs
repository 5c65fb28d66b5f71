/*
 * Tests whether an entry's security flags contain every bit of the given flag; a zero flag always
 * matches.
 */
using Obnevio.OfficePlugin.WebAccess.Monitor.OfficeIntegrationServiceWsdl;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    public static class ExtensionMethods
    {
        public static bool HasFlag(this OPEntrySecurity security, OPEntrySecurityFlags flag)
        {
            return (security.Flags & flag) == flag;
        }
    }
}
