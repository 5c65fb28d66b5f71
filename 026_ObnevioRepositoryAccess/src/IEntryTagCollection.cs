using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Allows enumeration of a collection of EntryTag objects.
    /// </summary>
    /// 
    #pragma warning disable 1591
    public interface IEntryTagCollection : IReadOnlyCollection<IEntryTag>, IReadOnlyList<IEntryTag>
    {
        void CopyTo(IEntryTag[] array);

        /// <summary>
        /// Copies count tags starting at index into array at arrayIndex.
        /// </summary>
        void CopyTo(int index, IEntryTag[] array, int arrayIndex, int count);
    }
    #pragma warning restore 1591
}
