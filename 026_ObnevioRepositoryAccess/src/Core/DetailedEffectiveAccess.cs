using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The effective rights of a trustee on an entry, with why they may be less than the ACL gives:
    /// a tag the trustee lacks, an active folder filter, or read-only access. A null flag means
    /// the server did not say.
    /// </summary>
    [Serializable]
    public sealed class DetailedEffectiveAccess
    {
        public EntryRights Rights { get; set; }

        public bool? MissingTags { get; set; }

        public bool? ActiveFolderFilter { get; set; }

        public bool? ReadOnly { get; set; }
    }
}
