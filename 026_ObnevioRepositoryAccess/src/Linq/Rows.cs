using System;
using System.Data.Linq.Mapping;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// No column in these row types is marked IsPrimaryKey, so LINQ to SQL can read them but throws
    /// on any insert, update or delete through the data context. Queries use the property names,
    /// and the SQL uses each Column Name, so a property can be renamed but a Name cannot.
    /// </summary>
    [Table(Name = "LF.entry")]
    public sealed class EntryRow
    {
        [Column(Name = "entry_id")]
        public int EntryId { get; set; }

        [Column(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Int, not int?, so a row whose parent_id is NULL cannot be read into this type. The same
        /// holds for every non-nullable column below.
        /// </summary>
        [Column(Name = "parent_id")]
        public int ParentId { get; set; }

        [Column(Name = "etype")]
        public int EntryType { get; set; }

        /// <summary>
        /// The column pset_id is exposed as TemplateId. It joins to TemplateRow.TemplateId, which
        /// maps a column of the same name in LF.pset.
        /// </summary>
        [Column(Name = "pset_id")]
        public int TemplateId { get; set; }

        /// <summary>
        /// Joins to VolumeRow.VolumeId (vol_id in LF.volume).
        /// </summary>
        [Column(Name = "vol_id")]
        public int VolumeId { get; set; }

        [Column(Name = "create_date")]
        public DateTime CreationDate { get; set; }

        [Column(Name = "modify_date")]
        public DateTime LastModified { get; set; }

        [Column(Name = "creator")]
        public string Creator { get; set; }

        [Column(Name = "page_count")]
        public int PageCount { get; set; }

        [Column(Name = "edoc_ext")]
        public string Extension { get; set; }

        /// <summary>
        /// Non-nullable like ParentId, so the column must hold a number even for entries that link
        /// to nothing.
        /// </summary>
        [Column(Name = "link_to")]
        public int LinkTo { get; set; }
    }

    [Table(Name = "LF.page")]
    public sealed class PageRow
    {
        [Column(Name = "entry_id")]
        public int EntryId { get; set; }

        /// <summary>
        /// PageId is a long while EntryId is an int. This matches the long pageId the annotation
        /// constructors take.
        /// </summary>
        [Column(Name = "page_id")]
        public long PageId { get; set; }

        [Column(Name = "page_num")]
        public int PageNumber { get; set; }

        [Column(Name = "has_text")]
        public bool HasText { get; set; }

        [Column(Name = "has_image")]
        public bool HasImage { get; set; }

        [Column(Name = "has_thumbnail")]
        public bool HasThumbnail { get; set; }

        /// <summary>
        /// The column is has_location but the property is HasWordLocations. Search by the column
        /// name when tracing SQL.
        /// </summary>
        [Column(Name = "has_location")]
        public bool HasWordLocations { get; set; }

        [Column(Name = "native_language")]
        public string Language { get; set; }
    }

    [Table(Name = "LF.recycle_bin")]
    public sealed class RecycledEntryRow
    {
        [Column(Name = "entry_id")]
        public int EntryId { get; set; }

        [Column(Name = "name")]
        public string Name { get; set; }

        [Column(Name = "orig_path")]
        public string OriginalPath { get; set; }

        [Column(Name = "etype")]
        public int EntryType { get; set; }

        [Column(Name = "deleted_by")]
        public string DeletedBy { get; set; }

        [Column(Name = "delete_date")]
        public DateTime DeletedDate { get; set; }
    }

    [Table(Name = "LF.volume")]
    public sealed class VolumeRow
    {
        [Column(Name = "vol_id")]
        public int VolumeId { get; set; }

        [Column(Name = "vol_name")]
        public string Name { get; set; }

        [Column(Name = "fixpath")]
        public string FixedPath { get; set; }

        [Column(Name = "removable")]
        public bool IsRemovable { get; set; }

        [Column(Name = "logical")]
        public bool IsLogical { get; set; }
    }

    [Table(Name = "LF.pset")]
    public sealed class TemplateRow
    {
        [Column(Name = "pset_id")]
        public int TemplateId { get; set; }

        [Column(Name = "pset_name")]
        public string Name { get; set; }

        [Column(Name = "pset_desc")]
        public string Description { get; set; }

        [Column(Name = "color")]
        public int Color { get; set; }
    }

    [Table(Name = "LF.prop_def")]
    public sealed class FieldRow
    {
        [Column(Name = "prop_id")]
        public int FieldId { get; set; }

        [Column(Name = "prop_name")]
        public string Name { get; set; }

        [Column(Name = "prop_type")]
        public string FieldType { get; set; }

        [Column(Name = "prop_size")]
        public int Length { get; set; }

        [Column(Name = "is_multi_value")]
        public bool IsMultiValue { get; set; }
    }

    [Table(Name = "LF.prop_value")]
    public sealed class FieldValueRow
    {
        [Column(Name = "entry_id")]
        public int EntryId { get; set; }

        [Column(Name = "prop_id")]
        public int FieldId { get; set; }

        [Column(Name = "pos")]
        public int Position { get; set; }

        [Column(Name = "str_val")]
        public string StringValue { get; set; }

        /// <summary>
        /// NumberValue and DateValue are nullable, unlike the other value columns, so a row that
        /// holds no number or no date can still be read.
        /// </summary>
        [Column(Name = "num_val")]
        public decimal? NumberValue { get; set; }

        [Column(Name = "date_val")]
        public DateTime? DateValue { get; set; }
    }

    [Table(Name = "LF.link_def")]
    public sealed class EntryLinkTypeRow
    {
        [Column(Name = "link_type_id")]
        public int LinkTypeId { get; set; }

        [Column(Name = "source_label")]
        public string SourceLabel { get; set; }

        [Column(Name = "target_label")]
        public string TargetLabel { get; set; }

        [Column(Name = "link_desc")]
        public string Description { get; set; }
    }

    [Table(Name = "LF.entry_link")]
    public sealed class EntryLinkRow
    {
        [Column(Name = "link_id")]
        public int LinkId { get; set; }

        [Column(Name = "link_type_id")]
        public int LinkTypeId { get; set; }

        [Column(Name = "source_id")]
        public int SourceId { get; set; }

        [Column(Name = "target_id")]
        public int TargetId { get; set; }

        [Column(Name = "link_comment")]
        public string Comment { get; set; }
    }

    [Table(Name = "LF.tag_def")]
    public sealed class TagRow
    {
        [Column(Name = "tag_id")]
        public int TagId { get; set; }

        [Column(Name = "tag_name")]
        public string Name { get; set; }

        [Column(Name = "tag_desc")]
        public string Description { get; set; }

        [Column(Name = "is_secure")]
        public bool IsSecure { get; set; }
    }

    [Table(Name = "LF.entry_tag")]
    public sealed class EntryTagRow
    {
        [Column(Name = "entry_id")]
        public int EntryId { get; set; }

        [Column(Name = "tag_id")]
        public int TagId { get; set; }

        [Column(Name = "tag_comment")]
        public string Comment { get; set; }
    }

    [Table(Name = "LF.annotation")]
    public sealed class AnnotationRow
    {
        [Column(Name = "entry_id")]
        public int EntryId { get; set; }

        /// <summary>
        /// This table has no page_id column. To match an annotation to a PageRow, compare both
        /// EntryId and PageNumber.
        /// </summary>
        [Column(Name = "page_num")]
        public int PageNumber { get; set; }

        [Column(Name = "ann_id")]
        public int AnnotationId { get; set; }

        [Column(Name = "ann_type")]
        public int AnnotationType { get; set; }

        [Column(Name = "creator")]
        public string Creator { get; set; }

        [Column(Name = "create_date")]
        public DateTime Created { get; set; }
    }

    /// <summary>
    /// Maps LF.trustee. The trustee_* columns appear here as AccountId and Name.
    /// </summary>
    [Table(Name = "LF.trustee")]
    public sealed class LfAccountRow
    {
        [Column(Name = "trustee_id")]
        public int AccountId { get; set; }

        [Column(Name = "trustee_name")]
        public string Name { get; set; }

        /// <summary>
        /// The SID is kept as the string from the column. Nothing in this type parses or checks its
        /// format.
        /// </summary>
        [Column(Name = "sid")]
        public string SecurityIdentifier { get; set; }

        [Column(Name = "is_group")]
        public bool IsGroup { get; set; }

        [Column(Name = "is_disabled")]
        public bool IsDisabled { get; set; }
    }
}
