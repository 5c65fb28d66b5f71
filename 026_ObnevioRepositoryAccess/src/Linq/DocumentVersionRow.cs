using System;
using System.Data.Linq.Mapping;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// An object that represents LF.Version_entry table.
    /// </summary>
    [Table(Name = "LF.Version_entry")]
    public sealed class DocumentVersionRow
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
        /// Gets or sets the account name of the creator of this version as a string.
        /// </summary>
        [Column(Name = "modified_by")]
        public string Creator { get; set; }

        /// <summary>
        /// Gets or sets the user-provided comment for this version as a string.
        /// </summary>
        [Column(Name = "version_comment")]
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the time that this version was created as a DateTime.
        /// </summary>
        [Column(Name = "checked_in")]
        public DateTime Created { get; set; }

        /// <summary>
        /// Gets or sets the well-known language identifier for the language that this version is written in as a string.
        /// </summary>
        [Column(Name = "native_language")]
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the name of the template applied to this version as a string.
        /// </summary>
        [Column(Name = "pset_name")]
        public string TemplateName { get; set; }

        /// <summary>
        /// Gets or sets the extension on the document as a string.
        /// </summary>
        [Column(Name = "extension")]
        public string Extension { get; set; }

        /// <summary>
        /// Gets or sets the MIME type as a string.
        /// </summary>
        [Column(Name = "mime_type")]
        public string MimeType { get; set; }
    }
}
