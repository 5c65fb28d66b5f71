namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    /// <summary>
    /// State of a local copy of a repository document.
    /// </summary>
    public enum SyncState
    {
        Edited,
        Synching,
        Disconnected,
        Checked_Out_Not_Modified,
        Checked_Out_Modified_Sync_Pending,
        Checked_Out_Modified_Sync_Completed
    }
}
