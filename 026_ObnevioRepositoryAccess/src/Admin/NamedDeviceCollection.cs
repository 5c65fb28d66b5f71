using Obnevio.RepositoryAccess.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Obnevio.RepositoryAccess.Admin
{
    /// <summary>
    /// Contains a read-only list of Obnevio named devices.  The named device collection cannot be edited directly.  
    /// Use a <see cref="NamedDeviceDatabase"/> object to update named devices.
    /// </summary>
    [Serializable]
    public sealed class NamedDeviceCollection : ReadOnlyCollection<NamedDevice>
    {
        internal NamedDeviceCollection(IList<NamedDevice> nameDevices)
            : base(nameDevices)
        {

        }

        /// <summary>
        /// Copies the elements of the collection to a new <see cref="T:Obnevio.RepositoryAccess.Admin.NamedDevice[]"/> array.
        /// </summary>
        /// <param name="array">The new array to copy to.</param>
        public void CopyTo(NamedDevice[] array)
        {
            CopyTo(array, 0);
        }

        /// <summary>
        /// Copies the specified range of elements of the collection 
        /// to a <see cref="T:Obnevio.RepositoryAccess.Admin.NamedDevice[]"/> array, 
        /// starting at the specified index position.
        /// </summary>
        /// <param name="index">The zero-based index position of the range of elements in the collection and to copy.</param>
        /// <param name="array">The array to which elements are copied.</param>
        /// <param name="arrayIndex">The zero-based index position in the destination array at which copying begins.</param>
        /// <param name="count">The number of elements in the range to copy.</param>
        public void CopyTo(int index, NamedDevice[] array, int arrayIndex, int count)
        {
            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count));
            if (array == null)
                throw new ArgumentNullException(nameof(array));
            // index + count must not exceed Count; for example, with Count 5, index 3 and count 3
            // are rejected.
            if (index < 0 || index + count > Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            // The destination range must fit in the array; for example, a 4-element array with
            // arrayIndex 2 can take at most count 2.
            if (arrayIndex < 0 || arrayIndex + count > array.Length)
                throw new ArgumentOutOfRangeException(nameof(arrayIndex));

            int i = 0;
            int srcIndex = index;
            int destIndex = arrayIndex;
            // All ranges are checked before this point, so no element is written unless the whole
            // copy fits.
            for (; i < count; i++)
                array[destIndex++] = Items[srcIndex++];
        }
    }
}
