namespace Obnevio.RepositoryAccess
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a ranked search hit.
    /// </summary>
    [Serializable]
    public sealed class RankedSearchHit
    {
        /// <summary>
        /// Gets or sets the Repository ID of the entry.
        /// </summary>
        public int EntryId { get; set; }

        /// <summary>
        /// Gets or sets the name of the entry.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type of entry.
        /// </summary>
        public EntryType EntryType { get; set; }

        /// <summary>
        /// Gets or sets the repository ID of the template definition used by the entry.
        /// </summary>
        public int TemplateId { get; set; }

        /// <summary>
        /// Gets or sets the repository ID of the destination entry of the shortcut.
        /// </summary>
        public int LinkTo { get; set; }

        /// <summary>
        /// Gets or sets the entry flags, if any, associated with the entry.
        /// </summary>
        public int EntryFlags { get; set; }

        /// <summary>
        /// Gets or sets the ID of the volume containing the entry.
        /// </summary>
        public int VolumeId { get; set; }

        /// <summary>
        /// Gets or sets the filename extension for an eDocument's original source file, if any.
        /// For other entry types, this property will be <b>null</b>.
        /// The value, if any, will not include the leading period.
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Gets or sets the color of the template used by the entry.
        /// For entries without templating, this property will be <b>null</b>.
        /// </summary>
        public int? TemplateColor { get; set; }

        /// <summary>
        /// Gets or sets the number of pages in the eDocument's Obnevio rendition or editable page
        /// text.
        /// If the eDocument has not been imported into the repository, or if the eDocument
        /// has been marked for removal, this property will return 0.
        /// Use <see cref="Entry.PageCount"/> to determine whether an eDocument has a rendition.
        /// </summary>
        public int PageCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the subject eDocument has indexed full text.
        /// If this property is <b>true</b> and <see cref="ContextHitCount"/> is 0,
        /// the eDocument was returned because of a match in the platform index, such
        /// as a metadata value in an indexed field.
        /// </summary>
        public bool HasText { get; set; }

        /// <summary>
        /// Gets or sets the UTC datetime of the last time the entry's text or properties were modified.
        /// </summary>
        public DateTime LastModifiedTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the number of context hits in the entry's full text.
        /// See <see cref="ContextHitListing"/>.
        /// </summary>
        public int ContextHitCount { get; set; }

        /// <summary>
        /// Gets or sets the first <see cref="ContextHit"/> of the entry's full text pages, if any;
        /// otherwise, <b>null</b>.
        /// </summary>
        public ContextHit FirstContextHit { get; set; }

        /// <summary>
        /// Gets or sets the ranking score; lower values are better.
        /// </summary>
        public float Score { get; set; }

        /// <summary>
        /// Gets or sets the ranking summary text.
        /// </summary>
        public string SummaryText { get; set; }

        /// <summary>
        /// Gets or sets the highlight areas within <see cref="SummaryText"/>.
        /// The tuple indicates the positions of highlight words with the summary text.
        /// Tuple.Item1 is position; Tuple.Item2 is length.
        /// </summary>
        public List<Tuple<int, int>> SummaryHighlights { get; set; }
    }
}
