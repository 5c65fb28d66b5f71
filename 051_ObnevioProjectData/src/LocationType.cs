namespace Obnevio.Project.Data
{
    /// <summary>
    /// The stored numbers may be persisted, so existing values must not be renumbered.
    /// </summary>
    public enum LocationType
    {
        None = 0,
        ServerDatabase = 1,
        ServerDatabaseInstance = 2,
        Filepath = 3,
        FolderPath = 4,
        // names used by the data-source UI (Obnevio.Project.Data.UI) and the adapters of Obnevio.Project.Data.Runtime
        Local = 5,
        Server = ServerDatabase,
        Filesystem = Filepath,
        MicrosoftOffice = Filepath
    }
}
