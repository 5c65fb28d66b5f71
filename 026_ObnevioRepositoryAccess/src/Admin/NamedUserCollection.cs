using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Obnevio.RepositoryAccess.Admin
{
    /// <summary>
    /// Represents a read-only collection of ObnevioNamedUser.
    /// </summary>
    [Serializable]
    public sealed class NamedUserCollection : ReadOnlyCollection<ObnevioNamedUser>
    {
        internal NamedUserCollection(IList<ObnevioNamedUser> namedUsers) : base(namedUsers) {}

        /// <summary>
        /// Copies the entire NamedUserCollection to a one-dimensional array.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from NamedUserCollection. 
        /// The array must have zero-based indexing.</param>
        public void CopyTo(ObnevioNamedUser[] array)
        {
            base.CopyTo(array, 0);
        }

        /// <summary>
        /// Copies a range of elements from the NamedUserCollection to an one-dimensional array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="index">The zero-based index in the source NamedUserCollection at which copying begins</param>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from NamedUserCollection. 
        /// The array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <param name="count">The number to copy</param>
        public void CopyTo(int index, ObnevioNamedUser[] array, int arrayIndex, int count)
        {
            // Checks run in this order, so a negative count is reported before a null array or a
            // bad index.
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            // The requested source range, index through index+count-1, must lie inside the
            // collection.
            if (index < 0 || index + count > Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            // The destination must have room for count elements starting at arrayIndex.
            if (arrayIndex < 0 || arrayIndex + count > array.Length)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }

            // A count of zero copies nothing but still passes through every check above. Items is
            // the wrapped list, so each read avoids the indexer on the collection itself.
            for (int i = 0, j = index, l = arrayIndex; i < count; i++)
            {
                array[l++] = this.Items[j++];
            }
        }
    }
}
