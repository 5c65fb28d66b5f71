/*
 * Maps each SyncState value to its display text from the localized resources, for showing a
 * document's state to the user.
 */
using Obnevio.OfficePlugin.WebAccess.Monitor.Properties;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    public static class SyncState_Extension
    {
        public static string ToLocalizedString(this SyncState syncState)
        {
            switch (syncState)
            {
                case SyncState.Synching:
                    return Resources.SyncState_Synching;
                case SyncState.Disconnected:
                    return Resources.SyncState_Disconnected;
                case SyncState.Checked_Out_Not_Modified:
                    return Resources.SyncState_Checked_Out_Not_Modified;
                case SyncState.Checked_Out_Modified_Sync_Completed:
                    return Resources.SyncState_Checked_Out_Modified_Sync_Completed;
                case SyncState.Checked_Out_Modified_Sync_Pending:
                    return Resources.SyncState_Checked_Out_Modified_Sync_Pending;
                // Any other value yields an empty string rather than throwing.
                default: return string.Empty;
            }
        }
    }
}
