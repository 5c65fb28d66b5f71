using System.Collections.Generic;

#pragma warning disable 1591

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Allows enumeration of a collection of EntryLinkInfo objects.
    /// </summary>
    public interface IEntryLinkCollection : IReadOnlyCollection<IEntryLinkInfo>, IReadOnlyList<IEntryLinkInfo>
    {
        void CopyTo(IEntryLinkInfo[] array);

        /// <summary>
        /// Copies count items starting at index into array at arrayIndex, in the same order as
        /// List&lt;T&gt;.CopyTo.
        /// </summary>
        void CopyTo(int index, IEntryLinkInfo[] array, int arrayIndex, int count);
    }
}

#pragma warning restore
