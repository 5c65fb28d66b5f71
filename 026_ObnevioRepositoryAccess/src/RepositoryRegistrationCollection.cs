using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Obnevio.RepositoryAccess
{
    /// <summary>Represents a list of repository registrations.</summary>
    [SerializableAttribute()]
    public sealed class RepositoryRegistrationCollection : ReadOnlyCollection<RepositoryRegistration>
    {
        /// <summary>
        /// The list is wrapped, not copied, so later changes to it show through this collection.
        /// </summary>
        internal RepositoryRegistrationCollection(IList<RepositoryRegistration> repositories)
            : base(repositories)
        {
        }

        /// <summary>Copies the entire <c>RepositoryRegistration</c> collection to a one-dimensional array.</summary>
        /// <param name="array">The one-dimensional array of <c>RepositoryRegistration</c> objects that is the destination of the elements copied from the collection.</param>
        public void CopyTo(RepositoryRegistration[] array)
        {
            base.CopyTo(array, 0);
        }

        /// <summary>Copies a range of elements from the collection to a one-dimensional array.</summary>
        /// <param name="index">The zero-based index in the collection at which copying begins.</param>
        /// <param name="array">The one-dimensional array of <c>RepositoryRegistration</c> objects that is the destination of the
        /// elements copied from the collection.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <param name="count">The number of elements to copy.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// The value of <paramref name="index"/> is less than zero, 
        /// or the value of <paramref name="arrayIndex"/> is less than zero, 
        /// or the value of <paramref name="count"/> is less than zero.
        /// </exception>
        /// <exception cref="T:System.ArgumentNullException">
        /// The value of <paramref name="array"/> is <c>null</c>.
        /// </exception>
        public void CopyTo(Int32 index, RepositoryRegistration[] array, Int32 arrayIndex, Int32 count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            // Index plus count past Count is reported as an index error; with count 0, index may
            // equal Count.
            if (index < 0 || (index + count) > this.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (arrayIndex < 0 || (arrayIndex + count) > array.Length)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }

            // Copies count items from index into array starting at arrayIndex, for example index
            // 2, arrayIndex 0, count 3 fills array[0..2] from items 2 to 4.
            for (Int32 i = 0, j = index, k = arrayIndex; i < count; i++)
            {
                array[k++] = this.Items[j++];
            }
        }

        /// <summary>Gets all the repository registrations in the collection that match the specified name.</summary>
        /// <param name="name">The name of the repository registrations to locate.</param>
        /// <returns>The repository registrations that match the specified name.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// A repository registration with the specified name does not exist in the collection.
        /// </exception>
        public RepositoryRegistration this[String name]
        {
            get
            {
                foreach (RepositoryRegistration reg in Items)
                {
                    // Names compare without regard to case, and the first match in list order is
                    // returned even when several share a name.
                    if (String.Equals(reg.Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return reg;
                    }
                }
                // A missing name throws rather than returning null.
                throw new ArgumentOutOfRangeException("name", "Repository does not exist in collection.");
            }
        }
    }
}
