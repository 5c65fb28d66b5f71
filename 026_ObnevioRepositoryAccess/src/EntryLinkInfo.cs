/*
 * Holds one entry link's ids, paths, link type and description; every setter except Description's
 * is internal, so only this assembly can fill those values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace Obnevio.RepositoryAccess
{
    /// <summary>An entry link.</summary>
    [Serializable]
    public sealed class EntryLinkInfo : IEntryLinkInfo
    {
        /// <inheritdoc />
        [SuppressMessage("Microsoft.Usage", "CA2223:MembersShouldDifferByMoreThanReturnType", Justification = "Consistent with other RepositoryAccess types, but there's no possibility of getting the wrong thing")]
        public int Id { get; internal set; }

        /// <inheritdoc />
        public int SourceId { get; internal set; }

        /// <inheritdoc />
        public string SourcePath { get; internal set; }

        /// <inheritdoc />
        public int TargetId { get; internal set; }

        /// <inheritdoc />
        public string TargetPath { get; internal set; }

        /// <inheritdoc />
        public int EntryLinkTypeId { get; internal set; }

        /// <summary>
        /// Backing field for Description; EntryLink assigns it directly when building links,
        /// bypassing the setter's null check.
        /// </summary>
        internal string description_;
        /// <inheritdoc />
        public string Description
        {
            get
            {
                return description_;
            }
            set
            {
                // Null is refused, but an empty string is accepted, and EntryLink's create and
                // update requests then leave out the comment element entirely.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                description_ = value;
            }
        }
    }
}
