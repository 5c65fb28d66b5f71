using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Used to return a collection of SecurityIdentifiers. Use ReadOnlyCollection
    /// since we cannot have a collection that isn't serializable.
    /// </summary>
    [Serializable]
    public class SecurityIdentifierCollection : ReadOnlyCollection<System.Security.Principal.SecurityIdentifier>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sids"></param>
        internal SecurityIdentifierCollection( System.Security.Principal.SecurityIdentifier[] sids )
            : base( sids )
        {
        }

        /// <summary>
        /// Copies the security identifiers to the array.
        /// </summary>
        /// <param name="array"></param>
        public void CopyTo( System.Security.Principal.SecurityIdentifier[] array )
        {
            // Copies the whole collection into the array starting at element zero; the array must
            // have room for Count elements.
            base.CopyTo( array, 0 );
        }

        /// <summary>
        /// Copies the specified number of elements starting from the specified index to the array
        /// starting at the specified array index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        /// <param name="count"></param>
        public void CopyTo( int index, System.Security.Principal.SecurityIdentifier[] array, int arrayIndex, int count )
        {
            // A count of zero passes every check and copies nothing.
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException( "count" );
            }

            if (array == null)
            {
                throw new ArgumentNullException( "array" );
            }

            // Checks the source range, so index plus count may equal Count but not go past it. For
            // example, with 5 items, index 3 and count 2 is accepted and index 4 and count 2
            // throws.
            if (index < 0 || index + count > this.Count)
            {
                throw new ArgumentOutOfRangeException( "index" );
            }

            // Checks the destination range the same way, so nothing is written unless all count
            // slots fit.
            if (arrayIndex < 0 || arrayIndex + count > array.Length)
            {
                throw new ArgumentOutOfRangeException( "arrayIndex" );
            }

            int j = 0;
            int srcIndex = index;
            int dstIndex = arrayIndex;
            // The items are copied in order, one at a time, and the source and destination indexes
            // advance together.
            for (; j < count; ++j)
            {
                array[dstIndex++] = this.Items[srcIndex++];
            }
        }
    }
}
