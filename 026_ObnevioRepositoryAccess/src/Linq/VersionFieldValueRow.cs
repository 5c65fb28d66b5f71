using System;
using System.Data.Linq.Mapping;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// An object that represents LF.Version_prop_value table.
    /// </summary>
    [Table(Name = "LF.Version_prop_value")]
    public sealed class VersionFieldValueRow
    {
        /// <summary>
        /// Gets or sets the entry ID of the document this field value belongs to as an integer.
        /// </summary>
        [Column(Name = "entry_id")]
        public int EntryId { get; set; }

        /// <summary>
        /// Gets or sets the version ID as an integer.
        /// </summary>
        [Column(Name = "version")]
        public int Version { get; set; }

        /// <summary>
        /// Gets or sets the ID of this field value's associated field as an integer.
        /// </summary>
        [Column(Name = "prop_id")]
        public int FieldId { get; set; }

        /// <summary>
        /// Gets or sets the name of the field as a string.
        /// </summary>
        [Column(Name = "prop_name")]
        public string FieldName { get; set; }

        /// <summary>
        /// Gets or sets the type of the field as a string.
        /// </summary>
        [Column(Name = "prop_type")]
        public string FieldType { get; set; }

        /// <summary>
        /// Gets or sets the zero-based index of which value of a data array this value is contained within, or zero.
        /// </summary>
        [Column(Name = "position")]
        public int Position { get; set; }

        /// <summary>
        /// Gets or sets the value as a string.
        /// </summary>
        [Column(Name = "string_value")]
        public string String { get; set; }

        /// <summary>
        /// Gets or sets the value as a number.
        /// </summary>
        [Column(Name = "number_value")]
        public double? Number { get; set; }

        /// <summary>
        /// Gets or sets the value as a DateTime.
        /// </summary>
        [Column(Name = "date_value")]
        public DateTime? DateTime { get; set; }

        /// <summary>
        /// Gets or sets the value as a byte array.
        /// </summary>
        [Column(Name = "binary_value")]
        public byte[] Blob { get; set; }
    }
}
