using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Identifier of a column in the binary entry listing and report streams. The values are the
    /// wire codes, the same as <see cref="SystemColumn"/>; <see cref="Property"/> marks a field
    /// (template) column, whose name follows in the stream.
    /// </summary>
    internal enum ColumnID : byte
    {
        /// <summary>
        /// These byte values are the codes read from and written to the streams. Changing one
        /// breaks decoding, and every value must fit in a byte.
        /// </summary>
        None = 0x0,
        Id = 0x1,
        Name = 0x2,
        TemplateName = 0x4,
        VolumeName = 0x5,
        LinkTo = 0x6,
        Flags = 0x7,
        CreationDate = 0x8,
        LastModified = 0x9,
        PageCount = 0xA,
        HighestPage = 0xB,
        MimeType = 0xC,
        Extension = 0xD,
        AccessRights = 0xE,
        LinkType = 0xF,
        VolumeId = 0x1A,
        TemplateId = 0x1B,
        OcrPageCount = 0x1C,
        Version = 0x1F,
        IsLatestVersion = 0x20,
        HasChildFolders = 0x22,
        ParentId = 0x23,
        Path = 0x24,
        HitCount = 0x25,
        DisplayName = 0x26,
        EntryType = 0x27,
        IsIndexed = 0x28,
        CreatorSid = 0x2A,
        Color = 0x2B,
        Language = 0x2C,
        EntryLinks = 0x30,
        Tags = 0x31,
        Uuid = 0x33,
        ElecFileSize = 0x34,
        CreatorName = 0x35,
        PLockOwnerName = 0x36,
        PLockOwnerSid = 0x37,
        PLockComment = 0x38,
        IsNotIndexable = 0x39,
        Comment = 0x3A,
        LockOwnerName = 0x3B,
        LockOwnerSid = 0x3C,
        LockType = 0x3D,
        RecordFolderId = 0x3E,
        SeriesCode = 0x3F,
        CutoffCycle = 0x40,
        ReviewCycle = 0x41,
        LocationName = 0x42,
        RetentionSchedule = 0x43,
        CutoffCriterion = 0x44,
        EventDate = 0x45,
        CutoffDate = 0x46,
        CutoffEligDate = 0x47,
        LastReviewDate = 0x48,
        NextReviewDate = 0x49,
        IsFrozen = 0x4A,
        IsClosed = 0x4B,
        IsCutoff = 0x4C,
        IsVital = 0x4D,
        DispositionType = 0x4E,
        Location = 0x4F,
        DispositionAction = 0x50,
        OwnerSid = 0x51,
        OwnerName = 0x52,
        FilingDate = 0x53,
        FinalDispositionDate = 0x54,
        FilterExpression = 0x55,
        DoesInheritFilter = 0x56,
        ETag = 0x57,
        ModifierName = 0x58,
        ModifierSid = 0x59,
        FeatureRights = 0x5A,
        TotalDocSize = 0x5C,
        RelevanceRanking = 0x5D,
        IsVersioned = 0x5E,
        IsCheckedOut = 0x5F,
        CheckedOutByName = 0x60,
        CheckedOutBySid = 0x61,
        LatestRevision = 0x62,
        ClassificationLevel = 0x63,
        ClassificationLevelName = 0x64,
        IsAutoversionChildren = 0x65,
        EdocLastModified = 0x66,
        DocSignatureCount = 0x67,
        IsDispositioned = 0x68,
        HasEdoc = 0x69,
        HasText = 0x6A,
        HasImage = 0x6B,
        HasThumbnail = 0x6C,
        HasLocation = 0x6D,
        HasSignature = 0x6E,
        TemplateColor = 0x6F,
        CheckedOutByName2 = 0x70,
        CheckedOutBySid2 = 0x71,
        UAreaEntryModified = 0x72,
        UAreaEntryComment = 0x73,
        UAreaEntryPos = 0x74,
        UAreaEntryData = 0x75,
        ReviewInterval = 0x76,
        ReviewIntervalUnit = 0x77,
        RecycledBy = 0x78,
        RecycleDate = 0x79,
        Geography = 0x7A,
        GeographyText = 0x7B,
        PLockDate = 0x7C,
        InRecordSeries = 0x7D,
        InClosedFolder = 0x7E,
        IsMigrating = 0x7F,
        HasAltEdoc = 0x80,
        FlagsEx = 0x81,
        IsPersistentLocked = 0x82,
        IsDocMarkup = 0x83,
        IsRedactLog = 0x84,
        /// <summary>
        /// These aliases share values with earlier members. When several names share a value,
        /// Enum.ToString and parsing may give either name, so compare by value.
        /// </summary>
        CreatedDate = CreationDate,
        LastModifiedDate = LastModified,
        EntryLink = EntryLinks,
        FinalDispostionDate = FinalDispositionDate,
        ForcedChildrenVersion = IsAutoversionChildren,
        InheritFilter = DoesInheritFilter,
        IsLatestVer = IsLatestVersion,
        /// <summary>
        /// 0xFF is the highest byte value. It is the only code after which a field name follows in
        /// the stream.
        /// </summary>
        Property = 0xFF,
    }

    /// <summary>
    /// One cell of a listing row: its column, field name (for a field column), type and value
    /// (null when the stream marks the cell as empty).
    /// </summary>
    internal struct ColumnValue
    {
        public ColumnID id;
        public string name;
        public int valueCount;
        public ColumnDataType type;
        public object value;

        public override string ToString()
        {
            // A null value gives an empty string. The invariant culture makes numbers and dates
            // format the same way in every locale.
            return value == null ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
