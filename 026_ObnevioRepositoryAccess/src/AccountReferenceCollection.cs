/*
 * A read-only list of account references that wraps the list passed to its internal constructor,
 * so later changes to that list show through; two CopyTo overloads copy all items or a range into
 * an array.
 */
namespace Obnevio.RepositoryAccess
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using Obnevio.RepositoryAccess.Properties;

#pragma warning disable CA1710

    public sealed class AccountReferenceCollection : ReadOnlyCollection<IAccountReference>, IAccountReferenceCollection
    {
        //
        // Constructors/destructors
        //

        internal AccountReferenceCollection(IList<IAccountReference> accounts)
            : base(accounts)
        {
        }

        public void CopyTo(IAccountReference[] array)
        {
            CopyTo(array, 0);
        }

        /// <summary>
        /// Checks count, array and both ranges before copying anything, so a failing call leaves
        /// the array untouched; for example with 5 items, index 3 and count 3 would need items up
        /// to position 6 and throw for index.
        /// </summary>
        public void CopyTo(Int32 index, IAccountReference[] array, Int32 arrayIndex, Int32 count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if ((index < 0) || (index + count > this.Count))
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if ((arrayIndex < 0) || ((arrayIndex + count) > array.Length))
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            for (Int32 i = 0, i1 = index, i2 = arrayIndex; i < count; i++)
            {
                array[i2++] = this.Items[i1++];
            }
        }
    }
}
