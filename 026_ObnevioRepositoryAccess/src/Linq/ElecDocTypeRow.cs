using System.Data.Linq.Mapping;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// An object that represents LF.elect_type table.
    /// </summary>
    [Table(Name = "LF.elect_type")]
    public sealed class ElecDocTypeRow
    {
        /// <summary>
        /// Gets or sets the MIME type as a string.
        /// </summary>
        [Column(Name = "mime_type")]
        public string MimeType { get; set; }

        /// <summary>
        /// Gets or sets the file extension as a string.
        /// </summary>
        [Column(Name = "extension")]
        public string Extension { get; set; }
    }
}
