using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security.Principal;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess.Admin
{
    /// <summary>
    /// Represents a strongly typed collection of server administrator accounts that can be individually accessed by index.
    /// </summary>
    public sealed class ServerAdminCollection : ReadOnlyCollection<LFIdentityReference>
	{
        /// <summary>
        /// The list is wrapped, not copied, so later adds, removes and refreshes on the database
        /// show through this collection.
        /// </summary>
        internal ServerAdminCollection(IList<LFIdentityReference> serverAdmins) : base(serverAdmins)
        {
        }

        /// <summary>
        /// Copies the elements of this ServerAdminCollection to an Array, starting at the beginning of the target array.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from the ServerAdminCollection Collection. The Array must have zero-based indexing.</param>
        public void CopyTo(LFIdentityReference[] array) { base.CopyTo(array, 0); }

        /// <summary>
        /// Copies the elements of this ServerAdminCollection to an Array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="index">The starting index in this ServerAdminCollection</param>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from the ServerAdminCollection Collection. The Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The destination array index.</param>
        /// <param name="count">The number of elements to copy.</param>
        /// <exception cref="ArgumentOutOfRangeException">count is less than 0</exception>
		/// <exception cref="ArgumentNullException">array is a null reference (Nothing in Visual Basic)</exception>
		/// <exception cref="ArgumentOutOfRangeException">index is less than zero or index plus count is greater than this ServerAdminCollection.Count</exception>
		/// <exception cref="ArgumentOutOfRangeException">arrayIndex is less than zero or arrayIndex plus count is greater than array.Length</exception>
        public void CopyTo(int index, LFIdentityReference[] array, int arrayIndex, int count)
        {
            // Count is checked first, so a negative count is reported even when the array is also
            // null.
            if (count < 0)
                throw new ArgumentOutOfRangeException("count");
            if (array == null)
                throw new ArgumentNullException("array");
            // Both range checks use the sum with count; for example index 3, count 2 on five items
            // copies items 3 and 4, and index 4 would fail.
            if (index < 0 || index + count > this.Count)
                throw new ArgumentOutOfRangeException("index");
            if (arrayIndex < 0 || arrayIndex + count > array.Length)
                throw new ArgumentOutOfRangeException("arrayIndex");

            // A zero count passes every check and copies nothing.
            for (int i = 0, src = index, dst = arrayIndex; i < count; i++)
                array[dst++] = Items[src++];
        }
	}
}
