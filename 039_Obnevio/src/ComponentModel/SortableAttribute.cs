using System;
using System.Diagnostics;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Represents a member with a "rank" for sorting.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class SortableAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SortableAttribute"/> class.
        /// </summary>
        /// <param name="rank">An <see cref="Int32"/> that describes the sorting order.</param>
        public SortableAttribute(int rank)
        {
            // Stored as given, with no range check; negative and duplicate ranks are allowed, and
            // ties are left to whoever sorts.
            this.rank = rank;
        }

        /// <summary>
        /// Gets the "rank" for sorting.
        /// </summary>
        public int Rank { [DebuggerStepThrough] get { return rank; } }

        private int rank;
    }
}
