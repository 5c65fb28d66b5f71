#pragma warning disable 1591

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// An entry link connects two entries. Each entry link has a source entry,
    /// a target entry, a link type to differentiate between the purpose of different entry
    /// links, and an optional description of the entry link.
    /// <para />
    /// IEntryLinkInfo provides information about an entry link, and allows its description to be modified.
    /// </summary>
    public interface IEntryLinkInfo
    {
        /// <summary>
        /// Through this interface only Description can be set. The link's ID, source, target and
        /// type are read-only.
        /// </summary>
        string Description { get; set; }

        int EntryLinkTypeId { get; }

        int Id { get; }

        int SourceId { get; }

        string SourcePath { get; }

        int TargetId { get; }

        string TargetPath { get; }
    }

    /// <summary>
    /// IEntryLinkFactory provides methods for working with entry links that do not require an entry link info to be instantiated in memory.
    /// For information on entry links and their uses, please see the View Additional Information section of the Obnevio Client Reference guide.
    /// Use this interface to improve performance if you do not need to work with an instantiated entry link info in memory.
    /// </summary>
    public interface IEntryLinkFactory
    {
        /// <summary>
        /// Both ends are IEntryInfo here, so no concrete EntryInfo is required, unlike
        /// IEntryInfo.CreateLinkTo.
        /// </summary>
        IEntryLinkInfo Create(IEntryInfo source, IEntryInfo target, int linkTypeId, string description, ISession session);

        void Delete(IEntryLinkInfo linkInfo, ISession session);

        /// <summary>
        /// This overload names the link by source ID, target ID and a type ID instead of passing
        /// the link object.
        /// </summary>
        void Delete(int sourceId, int targetId, int entryTypeId, ISession session);

        IEntryLinkCollection GetEntryLinks(int entryId, bool ensurePathsLoaded, ISession session);

        IEntryLinkCollection GetEntryLinks(int entryId, ISession session);

        IEntryLinkCollection GetEntryLinks(string entryPath, bool ensurePathsLoaded, ISession session);

        IEntryLinkCollection GetEntryLinks(string entryPath, ISession session);

        System.Collections.Generic.Dictionary<string, string> GetProperties(int entryLinkId, System.Collections.Generic.IList<string> propertyNames, ISession session);

        System.Collections.Generic.Dictionary<string, string> GetProperties(int entryLinkId, ISession session);

        /// <summary>
        /// Additions and removals go in one call. toSet is a dictionary, so each property name
        /// appears at most once in it.
        /// </summary>
        void SetProperties(int entryLinkId, System.Collections.Generic.IDictionary<string, string> toSet, System.Collections.Generic.IList<string> toRemove, ISession session);

        void Update(IEntryLinkInfo linkInfo, ISession session);
    }
}

#pragma warning restore 1591
