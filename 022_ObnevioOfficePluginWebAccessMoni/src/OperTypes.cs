namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    /// <summary>
    /// Operation a <see cref="NamedPipeCommand"/> asks the running monitor to perform.
    /// </summary>
    public enum OperTypes
    {
        DownloadAndCheckOut,
        ManualDownloadAndCheckOut,
        CheckInAndDeleteLocalCopy,
        SaveToObnevioAndKeepCheckedOut,
        UndoCheckOutAndDeleteLocalCopy,
        Diff
    }
}
