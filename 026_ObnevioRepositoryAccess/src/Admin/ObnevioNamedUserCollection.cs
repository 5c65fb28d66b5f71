using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.RepositoryAccess.Admin
{
    /// <summary>
    /// Represents a read-only collection of named users.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1010")]
    [Serializable]
    public sealed class ObnevioNamedUserCollection : ReadOnlyCollection<ObnevioNamedUser>
    {
        internal ObnevioNamedUserCollection(IList<ObnevioNamedUser> lfNamedUsers)
            : base(lfNamedUsers) { }

        /// <summary>
        /// Copies the named users to another Array, starting at index 0 of the target array.
        /// </summary>
        /// <param name="array">The array to copy to.</param>
        public void CopyTo(ObnevioNamedUser[] array)
        {
            base.CopyTo(array, 0);
        }

        /// <summary>
        /// Copies a range of named users to another array, starting at the target array index.
        /// </summary>
        /// <param name="index">The first named user to copy.</param>
        /// <param name="array">The array to copy to.</param>
        /// <param name="arrayIndex">The first available index in the target array.</param>
        /// <param name="count">The number of named users to copy.</param>
        [SuppressMessage("Microsoft.Design", "CA1062")]
        public void CopyTo(int index, ObnevioNamedUser[] array, int arrayIndex, int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            // The check covers the range from index to index+count against Count. Because count
            // was already checked to be non-negative, a zero count with a valid index copies
            // nothing.
            if (index < 0 || index + count > Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            // The target range from arrayIndex to arrayIndex+count must fit inside the array. Very
            // large values could overflow the addition.
            if (arrayIndex < 0 || arrayIndex + count > array.Length)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }

            // Indices i, j and k advance together, copying the source elements from index onward
            // into the target from arrayIndex onward.
            for (int i = 0, j = index, k = arrayIndex; i < count; i++)
            {
                array[k++] = Items[j++];
            }
        }
    }

}
