using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary> Represents a collection of <see cref="Obnevio.RepositoryAccess.Records.TransferInfo"/> objects. </summary>
    [Serializable]
    public sealed class TransferCollection : ReadOnlyCollection<TransferInfo>, ITransferCollection
    {
        internal TransferCollection(IList<TransferInfo> transfers) : base(transfers)
        {
        }

        /// <summary>
        /// Copies all the elements of this <see cref="Obnevio.RepositoryAccess.Records.TransferCollection" /> to the specified array.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="array"/> is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The number of elements in the source <see cref="Obnevio.RepositoryAccess.Records.TransferCollection"/> is
        /// greater than the number of elements that the destination <paramref name="array"/> can contain.
        /// </exception>
        public void CopyTo(TransferInfo[] array)
        {
            CopyTo(array, 0);
        }

        /// <summary>
        /// Copies a range of elements from this <see cref="Obnevio.RepositoryAccess.Records.TransferCollection" /> to the specified array.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="array"/> is null.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para><paramref name="index"/> is not a valid index in the source <see cref="Obnevio.RepositoryAccess.Records.TransferCollection"/>,
        /// or</para>
        /// <para> <paramref name="count"/> is less than 0,</para>
        /// <para> or </para>
        /// <paramref name="arrayIndex"/> is not a valid index in <paramref name="array"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="count"/> is greater than the number of elements that can be added to <paramref name="array" /> starting
        /// at <paramref name="arrayIndex"/>.
        /// </exception>
        public void CopyTo(int index, TransferInfo[] array, int arrayIndex, int count)
        {
            // Every check is done before any element is copied, so a failing call leaves the
            // target array untouched.
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            // Checks the whole source range; for example, with 5 items, index 3 and count 3 fail
            // because 3 + 3 > 5.
            if (index < 0 || index + count > Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            // For example, a 4-slot array with arrayIndex 2 holds at most 2 elements.
            if (arrayIndex < 0 || arrayIndex + count > array.Length)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }

            int i;
            int from;
            int to;
            for (i = 0, from = index, to = arrayIndex; i < count; i++)
            {
                array[to++] = this.Items[from++];
            }
        }
    }
}
