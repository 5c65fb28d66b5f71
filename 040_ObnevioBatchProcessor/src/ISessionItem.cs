namespace Obnevio.BatchProcessor;

/// <summary>
/// Defines properties that all Session item types must implement.  A Session object
/// is a tree of Session item objects.
/// </summary>
public interface ISessionItem
{
    /// <summary>
    /// Gets/Sets the unique key to identify the node in the session tree.
    /// </summary>
    string Key { get; set; }

    /// <summary>
    /// Returns the Session item type
    /// </summary>
    SessionItemType ItemType { get; }

    /// <summary>
    /// Session item's parent.  The parent determines the item placement in the Session tree.
    /// </summary>
    ISessionItem? Parent { get; set; }

    /// <summary>
    /// The item's name, or null for an item that has none.
    /// </summary>
    string Name { get; }
}

/// <summary>
/// Describes all possible session item types
/// </summary>
public enum SessionItemType
{
    /// <summary>
    /// Values follow declaration order from zero, so inserting a member renumbers every later one
    /// and changes any stored numeric value.
    /// </summary>
    Session,
    ClassManager,
    DocumentClass,
    Process,
    ProcessCollection,
    Fields,
    Identifications,
    Enhancements,
    /// <summary>
    /// Only DocumentProperties, Document and Page carry a display-name resource key in this enum.
    /// </summary>
    [SRDisplayName( "DocumentPropertiesDisplayName" )]
    DocumentProperties,
    Tags,
    DestinationProperties,
    SampleImage,
    SampleImages,
    DocumentRevision,
    Repository,
    Folder,
    [SRDisplayName( "Document_Name" )]
    Document,
    [SRDisplayName( "Page_Name" )]
    Page,
    UnidentifiedDocuments,
    MasterForm,
    PreProcessing,
    ProcessProfile,
    ProcessProfileClasses,
    PublicProcessProfiles,
    PersonalProcessProfiles,
    Unknown,
    // Items of a scanning session and of image identification.
    ScannedBatch,
    ScannedRevision,
    ScannedDocumentCategory,
    ScannedDocument,
    ScannedPage,
    IdentificationItem,
    ImageItem,
    // Items of the capture application: its unidentified folder and documents, electronic and
    // sample electronic documents, zone items, rules, variables and templates.
    UnidentifiedFolder,
    UnidentifiedDocument,
    QFUnidentifiedDocument,
    Electronic,
    SampleEDoc,
    PagedProcess,
    RevisionProcesses,
    Identification,
    Rule,
    CommonRuleset,
    Variable,
    TemplateClass,
    MetadataItem,
    BarcodeItem,
    // Names other versions of the callers give the same items: a process in a list, a profile
    // of processes, the personal and the public profile collections and their root.
    ProcessGroup = Process,
    ComponentProfile = ProcessProfile,
    LocalProcessProfile = PersonalProcessProfiles,
    RemoteProcessProfile = PublicProcessProfiles,
    ProcessProfilesRoot = ProcessProfileClasses,
    ProcessProxy = Process,
    ProcessList = ProcessCollection,
    PersonalProfiles = PersonalProcessProfiles,
    PublicProfiles = PublicProcessProfiles,
    None = Unknown
}

