using System;
using System.Collections.Generic;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents an object that can contain Obnevio entry link specifics.
    /// </summary>
    public sealed class ObnevioEntryLink : ObnevioItem
    {
        /// <summary>
        /// Never null. The setter copies the input, so later changes to the caller's sequence do
        /// not affect this item. Passing null to the setter throws ArgumentNullException from the
        /// List constructor.
        /// </summary>
        private List<ObnevioEntryLinkInfo> linkedEntries = new List<ObnevioEntryLinkInfo>();

        /// <summary>
        /// Gets or sets the linked entries.
        /// </summary>
        public IEnumerable<ObnevioEntryLinkInfo> EntryLinks
        {
            get
            {
                return linkedEntries;
            }
            set
            {
                // The copy keeps the caller's order and duplicates, and no link validation is
                // done.
                linkedEntries = new List<ObnevioEntryLinkInfo>(value);
            }
        }

        public ObnevioEntryLink()
        {
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>True if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Linked entries take no part in equality. Two links with different EntryLinks are
            // equal whenever the base item compares equal.
            return (obj is ObnevioEntryLink) && base.Equals(obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current obj.</returns>
        public override int GetHashCode()
        {
            // Hashing defers to the base, so it stays consistent with Equals, which only narrows
            // base equality.
            return base.GetHashCode();
        }
    }
}
