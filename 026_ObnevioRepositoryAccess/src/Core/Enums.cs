using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>How a new entry's name is handled when the name is taken, and other creation options.</summary>
    [Flags]
    public enum EntryNameOption
    {
        None = 0,
        Fail = 0,
        AutoRename = 0x1,
        Overwrite = 0x2,
        OpenIfExists = 0x4,
        FoldersOnly = 0x8,
        IncludeAcls = 0x10,
        ForcePurge = 0x20,
        EnableTokenSubstitution = 0x40,
        /// <summary>Same as <see cref="AutoRename"/>: a taken name is made unique.</summary>
        MakeUnique = AutoRename,
        /// <summary>Same as <see cref="OpenIfExists"/>: an existing entry of the name is used.</summary>
        UseExisting = OpenIfExists,
        CreateVariation = AutoRename,
        OverwriteExisting = Overwrite,
        SkipExisting = OpenIfExists,
    }

    /// <summary>How deep an operation goes below an entry.</summary>
    public enum EntryDepth
    {
        Zero = 0,
        One = 1,
        Infinite = 2,
        Children = 3,
        Descendants = 4,
        Subtree = 5,
    }

    /// <summary>Kind of an entry (values as the server's entry type codes).</summary>
    public enum EntryType
    {
        Unknown = 0,
        Folder = 1,
        Document = 2,
        Shortcut = 3,
        RecordSeries = 4,
        AudioFile = 5,
        ImageFile = 6,
        MSDoc = 7,
        /// <summary>A shortcut whose target is a folder.</summary>
        ShortcutToFolder = 8,
        /// <summary>Same as <see cref="Shortcut"/>.</summary>
        Link = Shortcut,
        SearchFolder = 9,
        QueryToolSavedSearchFolder = 10,
        CabinetFolderView = 11,
        /// <summary>Not a kind of entry: matches an entry of any kind.</summary>
        Any = -1,
    }

    /// <summary>Which entry kinds a listing shows.</summary>
    public enum EntryTypeFilter
    {
        ShowAll = 0,
        AllTypes = 0,
        Folders = 1,
        Documents = 2,
        Shortcuts = 3,
        FolderShortcuts = 4,
        DocumentShortcuts = 5,
        NotFolders = 6,
        NotDocuments = 7,
        /// <summary>Folders and documents alike.</summary>
        Both = ShowAll,
    }

    /// <summary>Rights on an entry (bits of the entry access mask).</summary>
    [Flags]
    public enum EntryRights
    {
        None = 0,
        Browse = 0x1,
        Read = 0x2,
        WriteContent = 0x4,
        WriteMetadata = 0x8,
        CreateFolder = 0x10,
        CreateDocument = 0x20,
        Delete = 0x40,
        Rename = 0x80,
        AddPage = 0x100,
        RemovePage = 0x200,
        Annotate = 0x400,
        SeeAnnotations = 0x800,
        SeeThroughRedactions = 0x1000,
        SetEventDate = 0x2000,
        SetReviewDate = 0x4000,
        Close = 0x8000,
        Freeze = 0x10000,
        ReadPermissions = 0x20000,
        ChangePermissions = 0x40000,
        TakeOwnership = 0x80000,
        All = 0xFFFFF,
    }

    /// <summary>Bits of an entry's $Flags column.</summary>
    [Flags]
    public enum EntryFlags
    {
        None = 0,
        /// <summary>The entry is a link to another entry.</summary>
        LinkEntry = 0x10,
    }

    /// <summary>Rights on a field (bits of the field access mask).</summary>
    [Flags]
    public enum FieldRights
    {
        None = 0,
        ReadValue = 0x1,
        SetValue = 0x2,
        SetValueOnce = 0x4,
        ModifyDefinition = 0x8,
        Delete = 0x10,
        ReadPermissions = 0x20,
        ChangePermissions = 0x40,
        TakeOwnership = 0x80,
        /// <summary>Same as <see cref="SetValueOnce"/>: a value may be keyed in on a new entry.</summary>
        KeyIn = SetValueOnce,
        /// <summary>Same as <see cref="SetValue"/>: an existing value may be changed.</summary>
        Modify = SetValue,
        /// <summary>Names the add-ins' connector uses for the rights to change, key in and delete a value.</summary>
        ExecWrite = SetValue,
        ExecAdd = SetValueOnce,
        ExecDelete = Delete,
    }

    /// <summary>Feature rights of a trustee.</summary>
    [Flags]
    public enum FeatureRights
    {
        None = 0,
        Export = 0x1,
        Print = 0x2,
        Email = 0x4,
        Scan = 0x8,
        ImportBriefcase = 0x10,
        ExportBriefcase = 0x20,
        All = 0x3F,
    }

    /// <summary>Classes of audited events (bits).</summary>
    [Flags]
    public enum AuditClasses
    {
        None = 0,
        LogOn = 0x1,
        Read = 0x2,
        Write = 0x4,
        Delete = 0x8,
        Security = 0x10,
        Admin = 0x20,
        All = 0x3F,
    }

    /// <summary>Type of a field; the value is the field's one-letter type code.</summary>
    public enum FieldType
    {
        String = 'S',
        List = 'L',
        Blob = 'B',
        Date = 'D',
        DateTime = 'A',
        Time = 'T',
        Number = 'N',
        ShortInteger = 'H',
        LongInteger = 'I',
        Alpha = 'a',
        Long = 'l',
        Double = 'd',
        /// <summary>Same as <see cref="ShortInteger"/>.</summary>
        Short = ShortInteger,
        /// <summary>An OLE date, which holds a date and a time: same as <see cref="DateTime"/>.</summary>
        OleDate = DateTime,
    }

    /// <summary>Display format of a field value.</summary>
    public enum FieldFormat
    {
        None = 0,
        GeneralNumber = 1,
        Currency = 2,
        Percent = 3,
        Scientific = 4,
        ShortDate = 5,
        LongDate = 6,
        ShortTime = 7,
        LongTime = 8,
        ShortDateTime = 9,
        LongDateTime = 10,
        Custom = 11,
    }

    /// <summary>Which fields a field enumeration returns.</summary>
    public enum FieldCollectionType
    {
        All = 0,
        Assigned = 1,
        Unassigned = 2,
    }

    /// <summary>What merging fields does when their definitions conflict.</summary>
    public enum FieldMergeResolutionStrategy
    {
        Fail = 0,
        UseFirstField = 1,
        MakeMultivalue = 2,
    }

    /// <summary>Options of a field merge.</summary>
    [Flags]
    public enum FieldMergeOptions
    {
        None = 0,
        AutoRename = 1,
        RemoveFromTemplates = 2,
    }

    /// <summary>Kind of annotation (the server's annotation type codes).</summary>
    public enum AnnotationType
    {
        Highlight = 1,
        Redaction = 2,
        Strikeout = 3,
        Underline = 4,
        Note = 5,
        Callout = 6,
        TextBox = 7,
        Rectangle = 8,
        Line = 9,
        FreeHand = 10,
        Stamp = 11,
        Bitmap = 12,
        Attachment = 13,
        Polyline = 14,
        /// <summary>Same as <see cref="FreeHand"/>.</summary>
        Freehand = FreeHand,
        /// <summary>Same as <see cref="TextBox"/>.</summary>
        Textbox = TextBox,
        /// <summary>Same as <see cref="TextBox"/>: a box of editable text.</summary>
        TextEdit = TextBox,
        Text = 15,
        History = 16,
        Ellipse = 17,
        Audio = 18,
        Video = 19,
    }

    /// <summary>Who sees an annotation.</summary>
    public enum AnnotationVisibility
    {
        Standard = 0,
        AllUsers = 1,
        CreatorAndOwner = 2,
    }

    /// <summary>Access control type of an annotation.</summary>
    public enum AnnotationAccessControlType
    {
        Inherit = 0,
        Allow = 1,
        Deny = 2,
    }

    /// <summary>Change made by an annotation reason command.</summary>
    public enum AnnotationReasonCommandType
    {
        Add = 0,
        Update = 1,
        Delete = 2,
    }

    /// <summary>Border style of a rectangle annotation.</summary>
    public enum BoxStyle
    {
        Solid = 0,
        Dashed = 1,
        Dotted = 2,
        /// <summary>The plain rectangle, the style a rectangle annotation has by default (0).</summary>
        Rectangle = Solid,
        Ellipse = 3,
        /// <summary>Same as <see cref="Ellipse"/>.</summary>
        Oval = Ellipse,
        RoundedRectangle = 4,
    }

    /// <summary>Fill of a closed annotation shape.</summary>
    public enum FillStyle
    {
        Transparent = 0,
        Solid = 1,
        /// <summary>Same as <see cref="Transparent"/>.</summary>
        NoFill = Transparent,
    }

    /// <summary>Where a search hit was found.</summary>
    public enum HitType
    {
        Text = 0,
        Note = 1,
        Callout = 2,
        TextBox = 3,
        Field = 4,
        /// <summary>A hit in the text of the page: same as <see cref="Text"/>.</summary>
        Search = Text,
    }

    /// <summary>Fuzzy search mode.</summary>
    public enum FuzzyType
    {
        None = 0,
        Auto = 1,
        NumberOfLetters = 2,
        Percentage = 3,
    }

    /// <summary>Data type of a column in a binary listing or report.</summary>
    public enum ColumnDataType : byte
    {
        Null = 0,
        Bool = 1,
        Int8 = 2,
        Int = 3,
        Decimal = 4,
        Double = 5,
        String = 6,
        Date = 7,
        Time = 8,
        DateTime = 9,
        Uuid = 10,
        Blob = 11,
        Hresult = 12,
    }

    /// <summary>Kind of an entry listing.</summary>
    public enum EntryListingType
    {
        Folder = 0,
        SearchResults = 1,
        SingleEntry = 2,
        UserArea = 3,
    }

    /// <summary>How a forward-only cursor advances.</summary>
    public enum ForwardCursorAdvancementRule
    {
        MoveNext = 0,
        StrictlyIncremental = 1,
        RequestedRow = 2,
    }

    /// <summary>Which entries an entry access rule covers.</summary>
    public enum EntryAccessScope
    {
        Invalid = -1,
        ThisEntry = 0,
        All = 1,
        Immediate = 2,
        ImmediateChildren = 3,
        ImmediateDocuments = 4,
        Folders = 5,
        FoldersOnly = 6,
        DocumentsOnly = 7,
        NotThisEntry = 8,
    }

    /// <summary>Options of a document check-in.</summary>
    [Flags]
    public enum CheckInOptions
    {
        None = 0,
        KeepCheckedOut = 1,
    }

    /// <summary>What a copy does when a folder of the same name exists.</summary>
    public enum FolderConflictStrategy
    {
        Fail = 0,
        Merge = 1,
        MakeUnique = 2,
        New = 3,
        /// <summary>Same as <see cref="MakeUnique"/> ("U"): a new folder of a unique name.</summary>
        CreateNewFolder = MakeUnique,
        /// <summary>Same as <see cref="Merge"/> ("M").</summary>
        UseExistingFolder = Merge,
        /// <summary>Same as <see cref="Merge"/>: the existing folder is kept and used.</summary>
        DoNotOverwrite = Merge,
        /// <summary>Same as <see cref="Fail"/> ("F").</summary>
        FailToCreateFolder = Fail,
    }

    /// <summary>What a copy does when a document of the same name exists.</summary>
    public enum DocumentConflictStrategy
    {
        Fail = 0,
        Overwrite = 1,
        MakeUnique = 2,
        Skip = 3,
        /// <summary>Same as <see cref="MakeUnique"/> ("U").</summary>
        CreateNewDocument = MakeUnique,
        /// <summary>Same as <see cref="MakeUnique"/> ("U").</summary>
        Rename = MakeUnique,
        /// <summary>Same as <see cref="Overwrite"/> ("O").</summary>
        OverwriteDocument = Overwrite,
        /// <summary>Same as <see cref="Skip"/> ("S").</summary>
        SkipDocument = Skip,
        /// <summary>Same as <see cref="Fail"/> ("F").</summary>
        FailToCreateDocument = Fail,
    }

    /// <summary>Briefcase format version.</summary>
    public enum BriefcaseFormat
    {
        Default = 0,
        Version_7_0 = 70,
        Version_7_2 = 72,
        Version_8_0 = 80,
    }

    /// <summary>What a briefcase import asks of its caller next.</summary>
    public enum BriefcaseRequestType
    {
        Wait = 0,
        WriteData = 1,
        Seek = 2,
        TellPosition = 3,
        Password = 4,
        MatchTemplates = 5,
        Download = 6,
        Finished = 7,
        Canceled = 8,
        /// <summary>Same as <see cref="WriteData"/>: the caller provides the data asked for.</summary>
        ProvideData = WriteData,
        /// <summary>Same as <see cref="TellPosition"/>.</summary>
        Tell = TellPosition,
        /// <summary>Same as <see cref="MatchTemplates"/>: match, then call FinishedMatchingTemplates.</summary>
        FinishedMatchingTemplates = MatchTemplates,
        /// <summary>Same as <see cref="Finished"/>: the import is done.</summary>
        EndOfData = Finished,
        ConnectionTimedOut = 9,
        /// <summary>No request.</summary>
        None = -1,
    }

    /// <summary>Options of an entry added to a briefcase.</summary>
    [Flags]
    public enum BriefcaseSourceOptions
    {
        None = 0,
        IncludeSubfolders = 1,
    }

    /// <summary>How a briefcase template is matched on import.</summary>
    public enum BriefcaseTemplateMatchStrategy
    {
        Match = 0,
        Create = 1,
        IgnoreEntry = 2,
        IgnoreAllFieldData = 3,
        /// <summary>Same as <see cref="Match"/>: the entries use the matched template.</summary>
        Merge = Match,
        /// <summary>Same as <see cref="Create"/>: a new template is made.</summary>
        Rename = Create,
        /// <summary>Same as <see cref="Create"/>: the template is made with its fields.</summary>
        CreateTemplateFields = Create,
        /// <summary>Same as <see cref="IgnoreAllFieldData"/>: the entries come in without the template's data.</summary>
        Ignore = IgnoreAllFieldData,
    }

    /// <summary>How a briefcase field is matched on import.</summary>
    public enum BriefcaseFieldMatchStrategy
    {
        FollowTemplate = 0,
        Match = 1,
        Create = 2,
        IgnoreField = 3,
        /// <summary>Same as <see cref="Match"/>: the values go into the matched field.</summary>
        Merge = Match,
        /// <summary>Same as <see cref="Create"/>: a new field is made.</summary>
        Rename = Create,
        /// <summary>Same as <see cref="Create"/>: the value comes in with its field definition.</summary>
        ValuePlusVector = Create,
        /// <summary>Same as <see cref="IgnoreField"/>.</summary>
        Ignore = IgnoreField,
    }

    /// <summary>Options of catalog creation.</summary>
    [Flags]
    public enum CatalogCreationOptions
    {
        None = 0,
        UseSSL = 1,
        UpgradeCatalog = 2,
    }

    /// <summary>Options of catalog attach.</summary>
    [Flags]
    public enum CatalogAttachOptions
    {
        None = 0,
        UseSSL = 1,
    }

    /// <summary>State of the connection to the search catalog.</summary>
    public enum CatalogConnectionState
    {
        Disconnected = 0,
        Connected = 1,
        Error = 2,
    }

    /// <summary>Status of the repository's search catalog.</summary>
    public enum CatalogStatus
    {
        None = 0,
        Ready = 1,
        Building = 2,
        Error = 3,
    }

    /// <summary>Options for changing a repository's database.</summary>
    [Flags]
    public enum ChangeDatabaseOption
    {
        None = 0,
        Upgrade = 1,
    }

    /// <summary>How a field relates to another through form logic rules.</summary>
    public enum FormLogicRuleRelationship
    {
        Parent = 0,
        Child = 1,
    }

    /// <summary>Type of a directory entry (LFDS).</summary>
    public enum DirectoryEntryType
    {
        Unknown = 0,
        User = 1,
        Group = 2,
        Container = 3,
    }

    /// <summary>Type of a server drive.</summary>
    public enum DriveType
    {
        Unknown = 0,
        NoRootDirectory = 1,
        Removable = 2,
        Fixed = 3,
        Network = 4,
        CDRom = 5,
        Ram = 6,
    }
}
