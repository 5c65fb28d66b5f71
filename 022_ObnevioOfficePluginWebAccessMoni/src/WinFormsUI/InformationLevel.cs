namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    /// <summary>
    /// Kind of a toast notification.
    /// </summary>
    public enum InformationLevel
    {
        Info,
        Warn
    }
}
