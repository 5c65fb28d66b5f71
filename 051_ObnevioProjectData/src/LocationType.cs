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
        // names used by the data-source UI (053) and the Runtime adapters (052)
        Local = 5,
        Server = ServerDatabase,
        Filesystem = Filepath,
        MicrosoftOffice = Filepath
    }
}
