using System;

#region Document Service
namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Each class is a power of four, so only even bits are used.
    /// </summary>
    [Flags, Serializable]
    public enum CommonAuditClasses
    {
        None = 0,
        Session = 1,
        AuditConfiguration = 4,
        Account = 16,
        Volume = 64,
        PrivilegedOperation = 256,
        Entry = 1024,
        Metadata = 4096,
        RecordsManagement = 16384,
        Search = 65536,
        Annotation = 262144,
        Page = 1048576,
        View = 4194304,
        Export = 16777216,
        FilePlan = 67108864,
        Custom = 268435456,
        EntryListing = 1073741824,

        /// <summary>
        /// 1431655765 is the sum of every power of four from 1 to 4^15, which sets all sixteen even
        /// bits. It therefore includes every class above and is meant only as a query filter.
        /// </summary>
        All = 1431655765, // only useful for getting audit entries
        // names the callers use for the same classes
        AuditedExportingOut = Export,
    }

    [Serializable]
    public enum CommonAuditEventType
    {
        Reserved = 0,
        LogIn = 1,
        LogOut = 2,
        TerminateSession = 3,
        ChangeAuditing = 4,
        WindowsAuthentication = 5,
        AssociateWindowsAndLfAccount = 6,
        CreateAccount = 7,
        DeleteAccount = 8,
        ModifyAccount = 9,
        ChangeGroupMembership = 10,
        ChangePassword = 11,
        CreateVolume = 12,
        MountVolume = 13,
        UnmountVolume = 14,
        ExportVolume = 15,
        AttachVolume = 16,
        RolloverVolume = 17,
        ModifyVolume = 18,
        WriteVolumeSD = 19,
        DeleteVolume = 20,
        CreateFolder = 21,
        CreateDocument = 22,
        CreateShortcut = 23,
        DeleteEntry = 24,
        MoveEntry = 25,
        CopyEntry = 26,
        MigrateEntry = 27,
        SetEntryField = 28,
        LinkEntry = 29,
        TagEntry = 30,
        WriteEDoc = 31,
        ExportDocument = 32,
        PrintDocument = 33,
        ViewDocument = 34,
        SetVersion = 35,
        DeleteVersion = 36,
        ModifyPage = 37,
        CreatePage = 38,
        DeletePages = 39,
        MovePages = 40,
        CopyPages = 41,
        CreateAnnotation = 42,
        DeleteAnnotation = 43,
        ModifyAnnotation = 44,
        WriteEntrySD = 45,
        CreateField = 46,
        DeleteField = 47,
        ModifyField = 48,
        WriteFieldSD = 49,
        CreateTemplate = 50,
        DeleteTemplate = 51,
        ModifyTemplate = 52,
        AssignTemplateToEntry = 53,
        AddFieldToTemplate = 54,
        RemoveFieldFromTemplate = 55,
        MoveFieldInTemplate = 56,
        WriteTemplateSD = 57,
        CreateTag = 58,
        DeleteTag = 59,
        ModifyTag = 60,
        CreateLinkType = 61,
        DeleteLinkType = 62,
        ModifyLinkType = 63,
        Search = 64,
        AddEditTransfer = 65,
        DeleteTransfer = 66,
        AddEditDispSched = 67,
        DeleteDispSched = 68,
        AddEditCoff = 69,
        DeleteCoff = 70,
        AddEditEventDefinition = 71,
        DeleteEventDefinition = 72,
        SetEventDate = 73,
        UnsetEventDate = 74,
        Cutoff = 75,
        Uncutoff = 76,
        Freeze = 77,
        Unfreeze = 78,
        CloseFolder = 79,
        ReopenFolder = 80,
        CreateFilePlan = 81,
        ChangeFilePlan = 82,
        ConfirmFinalDisposition = 83,
        ConfirmTransfer = 84,
        SetAlternateDispositionTrigger = 85,
        UnsetAlternateDispositionTrigger = 86,
        AddCoffEvent = 87,
        DeleteCoffEvent = 88,
        ReviewVitalRecord = 89,
        AddEditCalendarCycle = 90,
        DeleteCalendarCycle = 91,
        AddEditLocation = 92,
        DeleteLocation = 93,
        PurgeAuditLogs = 94,
        ExportBriefcase = 95,
        AssignTagToTrustee = 96,
        ChangeEntryOwner = 97,
        ChangeFilterExpression = 98,
        RecycleEntry = 99,
        RestoreEntry = 100,
        PurgeEntry = 101,
        SetRepositoryOption = 102,
        PersistentLockEntry = 103,
        PersistentUnlockEntry = 104,
        CustomAudit = 105,
        MoveAnnotation = 106,

        RegisterLdapProfile = 107,
        UnregisterLdapProfile = 108,
        ModifyLdapProfile = 109,

        RecyclePage = 110,
        RestorePage = 111,
        PurgePage = 112,
        DeleteEDoc = 113,

        RecycleEDoc = 114,
        RestoreEDoc = 115,
        PurgeEDoc = 116,

        WriteAltEDoc = 117,
        DeleteAltEDoc = 118,
        WriteSecDescTag = 119,
        GroupWatermarkTrustee = 120,

        RegisterEmailProfile = 121,
        UnRegisterEmailProfile = 122,
        ModifyEmailProfile = 123,

        ViewFolder = 124,
        EntryListed = 125,

        CreateClassLevel = 126,
        DeleteClassLevel = 127,
        ModifyClassLevel = 128,
        ChangeEntryClassLevel = 129,

        CreateDocumentSignature = 130,
        DeleteDocumentSignature = 131,

        AddCertificate = 132,
        DeleteCertificate = 133,
    }

    [Flags, Serializable]
    public enum CommonCreateEntryOptions
    {
        None = 0,
        AutoRename = 1,
        Overwrite = 2,
        EnableTokenSubstitution = 4,
        IncludeAcls = 8,
        FoldersOnly = 16,
        ForcePurge = 32,
        NoElecFile = 64,
        Recursive = 128,
        // names the callers use for the same or further flags
        DefaultOptions = None, AutonameIfExists = AutoRename, CopyAcl = IncludeAcls, CreateRecursive = Recursive, OverwriteExisting = Overwrite, OverwriteIfExists = Overwrite,
        UseExisting = 256, SkipExisting = 512, FailIfExists = 1024, CreateVariation = 2048, NoTemplate = 4096, MakeFileNameIfNecessary = 8192,
        MakeTitleIfNecessary = 16384, DeleteSourceWhenCaptureAsVirtualPdf = 32768, CopyFieldValues = 65536, ReturnNewId = 131072
    }

    /// <summary>
    /// Here None is 1, a real bit rather than zero. A bitwise test for None checks that bit and is
    /// not true for every value.
    /// </summary>
    [Flags, Serializable]
    public enum CommonEntryFlags
    {
        None = 1,
        IsVersioned = 2,
        IsCheckedOutByMe = 4,
        IsFolder = 8,
        IsDocument = 16,
        IsRecordSeries = 32,
        IsRoot = 64,
        IsRecordFolder = 128,
        IsShortcut = 256,
        IsElectDocument = 512,
        IsCheckedOut = 1024,
        // names the callers use for the same or further flags
        Folder = IsFolder, Shortcut = IsShortcut, CheckedOut = IsCheckedOut,
        EF_CHECKEDOUT = IsCheckedOut, EF_CHECKEDOUT_BY_ME = IsCheckedOutByMe, EF_VERSIONED = IsVersioned, EF_SHORTCUT = IsShortcut,
        Valid = 2048, EF_EXIST = Valid, Template = 4096, EF_TEMPLATE = Template, CheckedOutForEdit = 8192, Annotate = 16384,
        SavedSearch = 32768, SearchFolder = 65536, VolumeView = 131072,
        // the connectors' lazy root folder is CFr | CFg | CFl: a root, a folder, and one flag more
        CFr = IsRoot, CFg = IsFolder, CFl = 1048576,
        EF_BROKENSHORTCUT = 2097152, EF_CABFOLDER = 4194304, EF_CABRECORD = 8388608, EF_ENCRYPTED = 16777216
    }

    [Flags, Serializable]
    public enum CommonEntryRights
    {
        Browse = 1,
        Read = 2,
        WriteContent = 4,
        AddPage = 8,
        Rename = 16,
        RemovePage = 32,
        Freeze = 64,
        Annotate = 128,
        SeeThroughRedactions = 256,
        SeeAnnotations = 512,
        SetReviewDate = 1024,
        WriteMetadata = 2048,
        CreateFolder = 4096,
        CreateDocument = 8192,
        SetEventDate = 16384,
        Close = 32768,
        Delete = 65536,
        ReadPermissions = 131072,
        ChangePermissions = 262144,
        TakeOwnership = 524288,
        /// <summary>
        /// 1048575 is 2^20 - 1, which is every right from Browse to TakeOwnership combined.
        /// </summary>
        FullControl = 1048575,
        // names the callers use for the same flags: the entry rights the server gives hold no
        // check-out, version-control or export right of their own, so these are the rights they need
        None = 0, Edit = WriteContent, Modify = WriteContent, ModifyMetadata = WriteMetadata, ModifyNotes = Annotate,
        LFEntryRightCreateDocument = CreateDocument,
        CheckOut = WriteContent, VersionControl = WriteContent, EditVersionLabel = WriteMetadata, Export = Read
    }

    /// <summary>
    /// As with CommonEntryFlags, None is the set bit 1, not zero.
    /// </summary>
    [Flags, Serializable]
    public enum CommonEntrySecurityFlags
    {
        None = 1,
        IsVersioned = 2,
        IsCheckedOutByMe = 4,
        IsPlocked = 8,
        IsPlockedByMe = 16,
        IsCreator = 32,
        IsInLinkGroup = 64,
        IsElectDocument = 128,
        IsCheckedOut = 256,
        IsTempLocked = 512,
        IsTempLockedByMe = 1024,
        // names the callers use for the same or further flags
        IsCheckout = IsCheckedOut, IsCheckOut = IsCheckedOut, IsCheckOutByMe = IsCheckedOutByMe, IsCheckedOutAndOwnedByUser = IsCheckedOutByMe, IsCheckedOutAndUserDefined = IsCheckedOut,
        IsVersionControlled = IsVersioned, IsVersionControl = IsVersioned, IsLocked = IsPlocked, IsLockedByMe = IsPlockedByMe, IsLockedAndOwnedByUser = IsPlockedByMe,
        IsLockedAndUserDefined = 4096, IsDocLockedAndOwnedByUser = 8192, IsLink = 16384, IsRedactLog = 32768,
        UserIsRedactLogCreator = 65536, Write = 131072
    }

    [Serializable]
    public enum CommonEntryType
    {
        Document = 0,
        Folder = 1,
        Other = 2,
        // names the callers use for the same or further flags
        kCETDocument = Document, FolderShortcut = 3
    }

    [Flags, Serializable]
    public enum CommonFeatureRights
    {
        None = 0,
        Scan = 1,
        Export = 2,
        Print = 4,
        Search = 8,
        Delete = 16,
        Import = 32,
        AddTemplate = 64,
        AddVolume = 128,
        Move = 256,
        Process = 512,
        Edit = 1024,
        AssignTemplate = 2048,
        Migrate = 4096,
        GetInformation = 8192,
        /// <summary>
        /// ApplyWatermarks sits at bit 29, well above the other rights.
        /// </summary>
        ApplyWatermarks = 536870912,
        /// <summary>
        /// 6 is Export | Print.
        /// </summary>
        AllTagFeatureRights = 6,
        // names the save dialog uses for the same rights
        LFFeatureMoveFolderEntry = Move, LFFeatureCreateDocumentEntry = Import, LFFeatureSimpleSearch = Search,
        CanImportSaveIn = Import,
        /// <summary>
        /// int.MaxValue sets all 31 positive bits, so it covers every right, including ones added
        /// later below bit 31.
        /// </summary>
        All = 2147483647,
        // names the callers use for the same or further flags
        AnnotationRights = 16384, ExtractOfficeDocumentText = 32768, OpenOriginalFormatDocument = 65536
    }

    public enum CommonFieldFormat
    {
        None = 0,
        Custom = 1,
        ShortDate = 2,
        LongDate = 3,
        ShortDateTime = 4,
        LongDateTime = 5,
        ShortTime = 6,
        LongTime = 7,
        GeneralNumeric = 8,
        Currency = 9,
        Percent = 10,
        Scientific = 11
    }

    [Flags, Serializable]
    public enum CommonFieldRights
    {
        ReadValue = 1,
        SetValue = 2,
        SetValueOnce = 4,
        ModifyDefinition = 8,
        Delete = 65536,
        ReadPermissions = 131072,
        ChangePermissions = 262144,
        TakeOwnership = 524288,
        /// <summary>
        /// 131073 is ReadPermissions | ReadValue.
        /// </summary>
        Read = 131073,
        /// <summary>
        /// 6 is SetValue | SetValueOnce.
        /// </summary>
        Write = 6,
        /// <summary>
        /// 983055 is the four low rights (15) plus the four rights from Delete to TakeOwnership
        /// (983040).
        /// </summary>
        FullControl = 983055
    }


    /// <summary>
    /// A BitMask value representing what types of fields are returned relative to their security settings.
    /// </summary>
    [Flags]
    public enum CommonFieldSecurities
    {
        /// <summary>
        /// Show any fields whose security is set to <see cref="CommonFieldRights.SetValueOnce"/>,
        /// <see cref="CommonFieldRights.SetValue"/>, or <see cref="CommonFieldRights.ModifyDefinition"/>.
        /// </summary>
        None = 0,

        /// <summary>
        /// Show fields where the security drop-down is set to Read.
        /// </summary>
        Read = 1,

        /// <summary>
        /// Show fields where the security drop-down is set to Write.
        /// </summary>
        Create = 2,

        /// <summary>
        /// Show fields where the security drop-down is set to Modify.
        /// </summary>
        Edit = 4,

    }

    public enum CommonFieldType
    {
        Unknown = 0,
        String = 1,
        Date = 2,
        Time = 3,
        DateTime = 4,
        List = 5,
        Numeric = 6,
        Binary = 7,
        Short = 8,
        Long = 9,
        // names the callers use for the same or further flags
        Undefined = Unknown, Number = Numeric, Blob = Binary, ShortInteger = Short, LongInteger = Long,
        Integer = 10, Memo = 11, OLE = 12, Picture = 13, Reference = 14, Table = 15
    }

    [Flags]
    public enum CommonMetadataOptions
    {
        None = 0,
        Fields = 1,
        Template = 2,
        Tags = 4,
        // names the callers use for the same or further flags
        Field = Fields, Tag = Tags, kNoMetadata = None, kFieldValues = Fields, kEntryTags = Tags, kFieldTableRowNums = 8,
        FieldsChanged = 16, TemplateChanged = 32, TagValuesChanged = 64, MetadataDisabled = 128
    }

    [Flags, Serializable]
    public enum CommonPrivileges
    {
        None = 0,
        Trustee = 1,
        Volume = 2,
        Metadata = 4,
        EntryAccess = 8,
        ReadAccess = 16,
        RecordManager = 32,
        Connection = 64,
        ViewAudit = 128,
        BypassPropertyPasswords = 256,
        ConfigureAudit = 512,
        ConfigureSettings = 1024,
        ConfigureSearch = 2048,
        SetPrivileges = 4096,
        ViewActivityLog = 8192,
        PurgeEntries = 16384,
        BypassFilters = 32768,
        ExternalTable = 65536,
        BypassBrowse = 131072,
        SeeAllUserAreas = 262144,
        ModifyAllUserAreas = 524288,
        Stamp = 1048576,
        FilterExpressions = 2097152,
        Tag = 4194304,
        CreateField = 8388608,
        EntryLink = 16777216,
        RepositoryProperties = 33554432,
        Certificates = 67108864,
        SetEntryComment = 134217728,
        DeleteRevision = 268435456,
        /// <summary>
        /// Classify documents (security levels): the repository's classification-levels bit, which
        /// ModifyAllUserAreas shares.
        /// </summary>
        LFPrivilegeClassifyDocument = ModifyAllUserAreas,
        /// <summary>
        /// Change any entry whatever its security (the entry-access privilege): the document
        /// model lets it undo another user's check-out.
        /// </summary>
        Modify = EntryAccess,
        /// <summary>Manage security (classification) levels: same as LFPrivilegeClassifyDocument.</summary>
        ClassificationManagement = LFPrivilegeClassifyDocument,
        /// <summary>
        /// Manage version control of any document: a bit this repository's privileges do not
        /// hold, so no session has it (the entry's VersionControl right decides).
        /// </summary>
        VersionControl = 1073741824,
        Discussions = 536870912,
        /// <summary>
        /// 1073741823 is 2^30 - 1, which covers every privilege up to Discussions at bit 29.
        /// </summary>
        All = 1073741823
    }

    /// <summary>Privileges the document model asks for that have no bit of their own.</summary>
    public enum CommonPrivilegesEx
    {
        /// <summary>Applying a template to an entry needs no repository privilege (its field rights decide).</summary>
        ApplyTemplate = CommonPrivileges.None,
    }

    [Serializable]
    public enum CommonServerFeature
    {
        AdvancedAudit = 0,
        Signature = 1,
        // names the callers use for the same or further flags
        AdvancedAuditTrail = AdvancedAudit, AdvancedAT = AdvancedAudit, DigitalSignature = Signature, DigitalSignture = Signature,
        Auditing = AdvancedAudit
    }

    [Flags]
    public enum CommonTemplateRights
    {
        ReadDefinition = 1,
        Modify = 2,
        Delete = 65536,
        ReadPermissions = 131072,
        ChangePermissions = 262144,
        TakeOwnership = 524288,
        /// <summary>
        /// 131073 is ReadPermissions | ReadDefinition.
        /// </summary>
        Read = 131073,
        /// <summary>
        /// Write has the same value as Modify, so the two names are interchangeable, and converting
        /// 2 back to a name may give either one.
        /// </summary>
        Write = 2,
        /// <summary>
        /// 983043 is ReadDefinition | Modify (3) plus the four rights from Delete to TakeOwnership
        /// (983040).
        /// </summary>
        FullControl = 983043
    }

    [Serializable]
    public enum CommonTrusteeType
    {
        ObnevioUser = 1,
        ObnevioGroup = 2,
        WindowsAccount = 3,
        LdapAccount = 4
    }

    public enum CommonVerificationStatus
    {
        Unknown = 0,
        MISSING_SIGNATURES_TARGET = 1,
        UntrustedCounterSignature = 2,
        InvalidSignature = 3,
        UnTrustedSignature = 4,
        UnTrustedCertifcateChain = 5,
        Success = 6,
        // names the callers use for the same or further flags
        None = Unknown, ValidSignature = Success, InvalidCertificateChainOrExpired = UnTrustedCertifcateChain, Unsigned = 7,
        AllValid = 8, SomeValid = 9, SomeInvalid = 10, AllInavlid = 11, TamperedSignature = 12, ErrorVerifying = 13
    }

    [Flags]
    public enum CommonVersionChanges
    {
        None = 0,
        Fields = 1,
        Templates = 2,
        ElectFile = 4,
        Page = 8,
        Text = 16,
        Image = 32,
        Annotation = 64
    }

    /// <summary>
    /// Not a flags enum. The values are sequential and pick a single filter, so they must not be
    /// combined.
    /// </summary>
    public enum CommonVolumeReaderOptions
    {
        None = 0,
        ReadOnly = 1,
        WritableOnly = 2,
        FixedOnly = 3,
        RemovableOnly = 4,
        LogicalOnly = 5,
        PhysicalOnly = 6,
        SourceOnly = 7,
        AppendableOnly = 8,
        CreatableOnly = 9
    }

    [Flags]
    public enum CommonVolumeRights
    {
        ReadData = 1,
        WriteData = 2,
        AppendData = 4,
        CreateDocument = 8,
        Delete = 65536,
        ReadPermissions = 131072,
        ChangePermissions = 262144,
        TakeOwnership = 524288,
        /// <summary>
        /// 131073 is ReadPermissions | ReadData.
        /// </summary>
        Read = 131073,
        /// <summary>
        /// 14 is WriteData | AppendData | CreateDocument.
        /// </summary>
        Write = 14,
        /// <summary>
        /// 983055 is the four low rights (15) plus the four rights from Delete to TakeOwnership
        /// (983040).
        /// </summary>
        FullControl = 983055,
        // names the callers use for the same or further flags
        None = 0, AddEntries = CreateDocument, ModifyEntries = WriteData
    }

    [Serializable]
    public enum ExportDocFormat
    {
        ElectFile = 0,
        LFShortcut = 1,
        // names the callers use for the same or further flags
        ORIGINAL = ElectFile, OriginalFormat = ElectFile, Xlf = 2, DisplayFormat = 3,
        // a link to the document in Web Access
        Web = 4
    }

}

#endregion
