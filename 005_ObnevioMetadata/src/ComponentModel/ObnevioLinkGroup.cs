using System;
using System.Collections.Generic;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents an object that can contain Obnevio link group specifics.
    /// </summary>
    public sealed class ObnevioLinkGroup : ObnevioItem
    {
        /// <summary>
        /// Gets or sets a value indicating whether or not the link group has been loaded.
        /// </summary>
        public bool LinkGroupLoaded { get; set; }

        /// <summary>
        /// Gets a value indicating whether or not this instance is under a link group.
        /// </summary>
        public bool UnderLinkGroup { get; private set; }

        /// <summary>
        /// Never null. The setter replaces it with a copy, and passing null to the setter throws.
        /// </summary>
        private List<ObnevioLinkGroupInfo> linkedVersions = new List<ObnevioLinkGroupInfo>();

        /// <summary>
        /// Gets or sets the link group count.
        /// </summary>
        public int LinkGroupCount { get; set; }

        /// <summary>
        /// Gets or sets the latest version number for this entry.
        /// </summary>
        public int LatestVersionNumber { get; set; }

        /// <summary>
        /// UnderLinkGroup is fixed at construction because it is part of equality, and changing it
        /// would break hashing in sets and dictionaries.
        /// </summary>
        public ObnevioLinkGroup(bool underLinkGroup)
        {
            this.UnderLinkGroup = underLinkGroup;
        }
        /// <summary>
        /// Gets or sets the linked versions.
        /// </summary>
        public IEnumerable<ObnevioLinkGroupInfo> LinkedVersions
        {
            get
            {
                return linkedVersions;
            }
            set
            {
                linkedVersions = new List<ObnevioLinkGroupInfo>(value);
            }
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>True if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            ObnevioLinkGroup other = obj as ObnevioLinkGroup;
            // LinkGroupLoaded, the counts, the version number and LinkedVersions are excluded, so
            // reloading a group does not change its identity.
            return other != null &&
                base.Equals(obj) &&
                this.UnderLinkGroup == other.UnderLinkGroup;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current obj.</returns>
        public override int GetHashCode()
        {
            // The base hash alone is valid, because equal objects must already be base-equal.
            // Items that differ only in UnderLinkGroup share a hash.
            return base.GetHashCode();
        }
    }
}
