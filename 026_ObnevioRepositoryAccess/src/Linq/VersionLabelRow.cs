using System.Data.Linq.Mapping;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// An object that represents LF.Version_label table.
    /// </summary>
    [Table(Name = "LF.Version_label")]
    public sealed class VersionLabelRow
    {
        /// <summary>
        /// Gets or sets the entry ID that this version label is assigned to as an integer.
        /// </summary>
        [Column(Name = "entry_id")]
        public int EntryId { get; set; }

        /// <summary>
        /// Gets or sets the version ID of this version as an integer.
        /// </summary>
        [Column(Name = "version")]
        public int Version { get; set; }

        /// <summary>
        /// Gets or sets the label name as a string.
        /// </summary>
        [Column(Name = "label")]
        public string Label { get; set; }
    }
}
