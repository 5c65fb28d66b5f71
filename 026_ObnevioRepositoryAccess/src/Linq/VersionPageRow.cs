using System.Data.Linq.Mapping;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// An object that represents LF.Version_page table.
    /// </summary>
    [Table(Name = "LF.Version_page")]
    public sealed class VersionPageRow
    {
        /// <summary>
        /// Gets or sets the entry ID that owns this version as an integer.
        /// </summary>
        [Column(Name = "entry_id")]
        public int EntryId { get; set; }

        /// <summary>
        /// Gets or sets the version ID as an integer.
        /// </summary>
        [Column(Name = "version")]
        public int Version { get; set; }

        /// <summary>
        /// Gets or sets the one-based page number as an integer.
        /// </summary>
        [Column(Name = "page_num")]
        public int PageNumber { get; set; }

        /// <summary>
        /// Gets or sets whether this page has language-aware rich text as a boolean.
        /// </summary>
        [Column(Name = "has_text")]
        public bool HasText { get; set; }

        /// <summary>
        /// Gets or sets whether this page has a rendered image as a boolean.
        /// </summary>
        [Column(Name = "has_image")]
        public bool HasImage { get; set; }

        /// <summary>
        /// Gets or sets whether this page has a thumbnail as a boolean.
        /// </summary>
        [Column(Name = "has_thumbnail")]
        public bool HasThumbnail { get; set; }

        /// <summary>
        /// Gets or sets whether this page has OCR word locations as a boolean.
        /// </summary>
        [Column(Name = "has_location")]
        public bool HasWordLocations { get; set; }

        /// <summary>
        /// Gets or sets the language of the document in this page as a string.
        /// </summary>
        [Column(Name = "native_language")]
        public string Language { get; set; }
    }
}
