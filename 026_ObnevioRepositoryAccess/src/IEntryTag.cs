namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The IEntryTag interface provides information about an entry tag that is assigned to an entry.
    /// </summary>
    /// 
    #pragma warning disable 1591
    public interface IEntryTag
    {
        string Comment { get; }

        string Description { get; }

        int EntryId { get; }

        bool IsSecure { get; }

        /// <summary>
        /// This is the ID IEntryInfo.UnassignTag takes.
        /// </summary>
        int TagId { get; }
    }
    #pragma warning restore 1591
}
