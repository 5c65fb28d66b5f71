using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Obnevio.RepositoryAccess
{
    /// <summary>A collection of entry links.</summary>
    [Serializable]
    public sealed class EntryLinkCollection : ReadOnlyCollection<IEntryLinkInfo>, IEntryLinkCollection
    {
        /// <summary>
        /// The list is wrapped, not copied, so later changes to it show through; the only caller
        /// builds a fresh list.
        /// </summary>
        internal EntryLinkCollection(IList<IEntryLinkInfo> entryLinks) : base(entryLinks)
        {
        }

        /// <summary>
        /// Copies every link into the destination array.
        /// </summary>
        /// <param name="array">The destination array.</param>
        public void CopyTo(IEntryLinkInfo[] array)
        {
            base.CopyTo(array, 0);
        }

        /// <summary>
        /// Copies the specified portion in the current instance to a one-dimensional array, starting writing at the specified index in the destination array.
        /// </summary>
        /// <param name="index">The index pointing to the first element to be copied in the current instance.</param>
        /// <param name="array">The one-dimensional array of the specified type that represents the destination of the elements copied from the current instance.</param>
        /// <param name="arrayIndex">The index in the destination array at which copying begins.</param>
        /// <param name="count">The number of elements to copy.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="count"/> is less than 0.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="array"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than 0 or greater than the 1 less than the count of this instance, or <paramref name="count"/> is not within the portion of the array after <paramref name="index"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="arrayIndex"/> is less than 0 or greater than the 1 less than the length of <paramref name="array"/>, or <paramref name="count"/> is not within the portion of <paramref name="array"/> after <paramref name="arrayIndex"/>.</exception>
        public void CopyTo(int index, IEntryLinkInfo[] array, int arrayIndex, int count)
        {
            // Count is checked first, because a negative count would let the range checks below
            // pass for bad indexes.
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            // With count 0, index may equal Count; for example 3 items, index 3, count 0 copies
            // nothing and does not throw.
            if (index < 0 || (index + count) > Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (arrayIndex < 0 || (arrayIndex + count) > array.Length)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            // Copy into the array directly so we don't add any unnecessary overhead from a segmented custom collection
            for (var i = 0; i < count; i++)
            {
                // Both indexes advance together; index 1, arrayIndex 2, count 2 copies items 1 and
                // 2 into slots 2 and 3.
                array[arrayIndex++] = this.Items[index++];
            }
        }
    }
}
