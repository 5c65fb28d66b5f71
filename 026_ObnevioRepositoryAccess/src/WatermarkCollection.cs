using System;

using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents a collection of watermarks
    /// </summary>
    /// <seealso cref="Watermark"/>
    /// <seealso cref="Watermark.GetWatermarks"/>
    [Serializable]
    public sealed class WatermarkCollection : ReadOnlyCollection<string>
    {
        #region Constructors (1)

        /// <summary>
        /// The list is wrapped rather than copied, as ReadOnlyCollection does, so later changes to
        /// the caller's list show through this collection.
        /// </summary>
        internal WatermarkCollection(IList<string> watermarkNames) :
            base(watermarkNames)
        { }

        #endregion Constructors

        #region Methods (3)

        /// <summary>
        /// Copies the entire collection to a compatible one-dimensional
        /// <see cref="String"/> array, starting at the beginning of the target
        /// array.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional Array that is the destination of the elements
        /// copied from collection. The Array must have zero-based indexing.
        /// </param>
        public void CopyTo(string[] array)
        {
            CopyTo(array, 0);
        }

        /// <summary>
        /// Copies a range of elements from the collection to a compatible
        /// one-dimensional <see cref="String"/> array, starting at the
        /// specified index of the target array.
        /// </summary>
        /// <param name="index">
        /// The zero-based index in collection at which copying begins.
        /// </param>
        /// <param name="array">
        /// The one-dimensional Array that is the destination of the
        /// elements copied from collection. The Array must have
        /// zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">
        /// The zero-based index in array at which copying begins.
        /// </param>
        /// <param name="count">
        /// The number of elements to copy.
        /// </param>
        public void CopyTo(int index, string[] array, int arrayIndex, int count)
        {
            // The count check runs first so that a negative count cannot pass the index + count
            // range tests below.
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            // index + count can reach Count exactly, so copying zero elements from the end is
            // allowed.
            if (index < 0 || index + count > this.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (arrayIndex < 0 || arrayIndex + count > array.Length)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }

            for (int i = 0, a = index, b = arrayIndex; i < count; i++)
            {
                // Items is the wrapped list, so this reads straight from the source list without
                // any copying in between.
                array[b++] = Items[a++];
            }
        }

        #endregion Methods
    }
}
