using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata;
using Obnevio.WebAccess.ClientLib;
using System;
using System.Collections.Generic;
using System.Data;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Delegate used to notify callers of progress made in an operation.
    /// </summary>
    /// <param name="progress">The new progress, in the range of 0 to {totalProgress} or <see cref="OPConnector.ProgressMaximum" />, if {totalProgress} is 0..</param>
    /// <param name="totalProgress">The total progress. May change.  Use 0 for indeterminate.</param>
    public delegate void ProgressUpdateHandler(int progress, int totalProgress, string statusMessage);

    /// <summary>
    /// Called from ImportPDF with the connector, entry id, PDF path and options of the failing
    /// import, so a handler can inspect or retry that same import. The bool result lets the handler
    /// report back to ImportPDF; the meaning of true or false is left to the implementation.
    /// </summary>
    public delegate bool PDFImportExceptionHandler(Exception e, IOPConnector connector, int entryId, String pdfFile, CommonPDFImportOptions pdfOpts);

    /// <summary>
    /// Import file types supported by the Obnevio API.
    /// </summary>
    public enum ImportFileType
    {
        /// <summary>
        /// A briefcase
        /// </summary>
        IMPORT_FILE_TYPE_BRIEFCASE = 1,

        /// <summary>
        /// An electronic document.
        /// </summary>
        IMPORT_FILE_TYPE_ELECTRONIC = 2,

        /// <summary>
        /// A message.
        /// </summary>
        IMPORT_FILE_TYPE_MESSAGE = 3,

        /// <summary>
        /// A PDF file.
        /// </summary>
        IMPORT_FILE_TYPE_PDF = 4,

        /// <summary>
        /// A file that must be converted to a non-PDF format (e.g. DWG).
        /// </summary>
        IMPORT_FILE_TYPE_CONVERTABLE = 5,

        /// <summary>
        /// An image file.
        /// </summary>
        IMPORT_FILE_TYPE_IMAGE = 6,

        /// <summary>
        /// A text file
        /// </summary>
        IMPORT_FILE_TYPE_TXT = 7,
        // names the importers use for the same kinds
        ImportAsLFB = IMPORT_FILE_TYPE_BRIEFCASE,
        ImportAsNormal = IMPORT_FILE_TYPE_ELECTRONIC, Normal = IMPORT_FILE_TYPE_ELECTRONIC,
        ImportAsMSG = IMPORT_FILE_TYPE_MESSAGE,
        ImportAsPDF = IMPORT_FILE_TYPE_PDF,
        ImportAsOfficeDocument = IMPORT_FILE_TYPE_CONVERTABLE, Excel = IMPORT_FILE_TYPE_CONVERTABLE,
        ImportAsImage = IMPORT_FILE_TYPE_IMAGE, Image = IMPORT_FILE_TYPE_IMAGE,
        TxtFile = IMPORT_FILE_TYPE_TXT,
        /// <summary>An attachment kept as an electronic file.</summary>
        ImportAsAttachment = 8
    };

    /// <summary>
    /// Every member has an explicit number, so reordering members keeps their values. Renumbering
    /// one changes any int already stored or compared against it.
    /// </summary>
    internal enum MetadataType
    {
        /// <summary>
        /// Explicitly 0, which is also the default value of an uninitialised MetadataType.
        /// </summary>
        Template = 0,
        Field = 1,
        Tag = 2,
        LinkType = 3,
        Volume = 4,
    };


    /// <summary>
    /// One of the methods of performing a QuickSearch.
    /// </summary>
    [Flags]
    public enum QuickSearchOptions
    {
        /// <summary>
        /// Not valid
        /// </summary>
        None = 0,
        /// <summary>
        /// Search the content of documents.
        /// </summary>
        Text = (1 << 0),
        /// <summary>
        /// Search the names of entries.
        /// </summary>
        Name = (1 << 1),
        /// <summary>
        /// Search the metadata fields of documents.
        /// </summary>
        Fields = (1 << 2),
        /// <summary>
        /// Search the annotations of documents.
        /// </summary>
        Annotations = (1 << 3),
        /// <summary>
        /// Same as Name and Annotations (the names the save dialog uses).
        /// </summary>
        EntryName = Name,
        Annotation = Annotations,
        /// <summary>
        /// Search everything.
        /// </summary>
        All = int.MaxValue,
    }

    /// <summary>
    /// The processing values overlap rather than being separate bits. MSGOPT_PROC_AUTO is 3, which
    /// is MSGOPT_PROC_NONE (1) plus MSGOPT_PROC_DLG (2), so testing for NONE or DLG with HasFlag or
    /// a bitwise AND also matches AUTO. To read the processing mode, AND with MSGOPT_PROC_MASK (15)
    /// and compare for equality. Read the attachment mode the same way with MSGOPT_ATCH_MASK (240).
    /// MSGOPT_ATCH_BOTH is 48. Bits 2, 3, 6 and 7 are inside the masks but unnamed, so a masked
    /// value may match none of the named members. The enum has no zero member, so
    /// default(OutlookFlags) matches no named value.
    /// </summary>
    [Flags]
    internal enum OutlookFlags
    {
        /// <summary>
        /// No special attachment processing. The entries can be anything.
        /// </summary>
        MSGOPT_PROC_NONE = (1 << 0),
        /// <summary>
        /// Prompt for special attachment processing.
        /// </summary>
        MSGOPT_PROC_DLG = (1 << 1),
        /// <summary>
        /// Use default attachment processing to link the sibling attachments.
        /// </summary>
        MSGOPT_PROC_AUTO = (1 << 0) | (1 << 1),
        /// <summary>
        /// A mask to get the message processing behavior.
        /// </summary>
        MSGOPT_PROC_MASK = (1 << 0) | (1 << 1) | (1 << 2) | (1 << 3),
        /// <summary>
        /// Leave the attachments in the message file.
        /// </summary>
        MSGOPT_ATCH_LEAVE = (1 << 4),
        /// <summary>
        /// Remove the attachments from the message and save them in separate files.
        /// </summary>
        MSGOPT_ATCH_FILE = (1 << 5),
        /// <summary>
        /// Include both options MSGOPT_ATCH_LEAVE and MSGOPT_ATCH_FILE.
        /// </summary>
        MSGOPT_ATCH_BOTH = (1 << 4) | (1 << 5),
        /// <summary>
        /// A mask of the attachment options.
        /// </summary>
        MSGOPT_ATCH_MASK = (1 << 4) | (1 << 5) | (1 << 6) | (1 << 7),
        /// <summary>
        /// Apply metadata fields and attachment system and user fields values to entries.
        /// </summary>
        MSGOPT_APPLYFIELDS = (1 << 8),
        /// <summary>
        /// Use the file list to import the specified files instead of extracting files from the message.
        /// </summary>
        MSGOPT_FILELIST = (1 << 9),
    }

    /// <remarks>
    /// Many methods on this interface can throw a PlugInException.  The following
    /// exceptions may be thrown from any method on this interface.
    /// <list type="bullet">
    /// <item>
    /// <term><see cref="Obnevio.OfficePlugin.Base.Exceptions.AuthenticationException" /></term>
    /// <description> - Thrown if <see cref="IOPConnector.Login(string)"/>, <see cref="IOPConnector.Login(String,String)"/> has not been called </description>
    /// </item>
    /// <item>
    /// <term><see cref="Obnevio.OfficePlugin.Base.Exceptions.ReadOnlyException"/></term>
    /// <description> Thrown when a database transaction is attempted but the repository has been identified as read-only.</description>
    /// </item>
    /// <item>
    /// <term><see cref="Obnevio.OfficePlugin.Base.Exceptions.NoAccessException"/></term>
    /// <description> - Standard LF security exceptions relating to privileges, features, and API calls.</description>
    /// </item>
    /// </list>
    /// </remarks>
    public interface IOPConnector : IDisposable
    {
        /// <summary>
        /// Gets the name of this connector (profile).
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Typed as CommonEntryItem, the listing type returned by GetEntryListing and
        /// GetSingleEntry, rather than the fuller CommonEntry returned by GetEntry.
        /// </summary>
        CommonEntryItem LazyRootFolder { get; }

        /// <summary>
        /// Gets whether this connector is authenticated. Returns true unless Authenticate or Login has not been called or has failed.
        /// </summary>
        bool Authenticated { get; }

        /// <summary>
        /// Gets the repository adapter of the current connection.
        /// </summary>
        RepositoryAdapter RepositoryAdapter { get; }

        /// <summary>
        /// Gets the <see cref="ObnevioCalendar" /> used to manipulate calendar objects.
        /// </summary>
        ObnevioCalendar Calendar { get; }

        /// <summary>
        /// Gets the <see cref="IFieldValidator" /> that can be used to validate metadata fields.
        /// </summary>
        IFieldValidator FieldValidator { get; }

        /// <summary>
        /// Cancel an in-progress operation. This method usually does not block but merely requests that the operation stop at the next available opportunity. Most methods have no cancellation presence, so this has no affect. If no operation is in progress, this method has no affect.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Gets and sets the current progress as a percentage with a range of 0 to 100.
        /// This does not have a corresponding event so setting this property does not
        /// call <see cref="ProgressUpdate" />.
        /// </summary>
        int ProgressPercent { set; get; }

        void StartOperation();
        /// <summary>
        /// Gets a copy of the options.
        /// </summary>
        OPConnectorOptions GetOptions();

        /// <summary>
        /// Gets an informational struct with details about a database.
        /// </summary>
        ConnectorInfo GetConnectorInfo();

        /// <summary>
        /// Returns true if the database is operated in a read-only mode and does not allow add, modify, or delete data transactions.
        /// </summary>
        /// <returns>True if the repository is read-only, otherwise false</returns>
        bool IsReadOnly();

        /// <summary>
        /// Returns true if the user is be may execute some function or method based on their login privileges.
        /// </summary>
        bool HasPrivilege(CommonPrivileges priv);

        /// <summary>
        /// Returns true if the repository server has some feature enabled and licensed.
        /// </summary>
        bool HasServerFeature(CommonServerFeature feature);

        /// <summary>
        /// Returns true if the given type of auditable event is enabled for the current user.
        /// </summary>
        bool IsAudited(CommonAuditClasses audit);

        /// <summary>
        /// Returns true if the repository allows this operation according to its right (such as create, delete, etc.)
        /// </summary>
        bool HasFeatureRight(CommonFeatureRights right);

        /// <summary>
        /// Returns true if any existing connection is available. If not, the connection to the Obnevio server might have expired or be timed out (the server might be down or network problems exist).
        /// </summary>
        /// <returns>True if a connection exists to the configured repository.</returns>
        bool IsConnectionAvailable();

        /// <summary>
        /// Logs into the Obnevio or Repsites repository with the indicated username and password
        /// </summary>
        void Login(String user, String password);

        /// <summary>
        /// Logs into the repository using a SAML assertion or a Sharing key.
        /// </summary>
        /// <param name="samlOrSharingKey">A SAML assertion or sharing key.</param>
        void Login(String samlOrSharingKey);

        /// <summary>
        /// Logs into the Obnevio or Repsites repository with the indicated username and password. In contrast
        /// to Login() if this method fails no UserInfo is marked as bad, so subsequent calls will retry
        /// authentication. Use LAPIRepository.ForgetUser() to mark a login as bad, and future Login() calls will
        /// fail for that UserInfo.
        /// </summary>
        /// <returns>Whether the operation was successful</returns>
        /// <remarks>
        /// Normally you should use Logon(), whose semantics better match general API usage. However, you might
        /// use this method to indicate whether a user is authenticatable without actually logging in.
        /// </remarks>
        bool Reconnect();

        /// <summary>
        /// Forgets the user's credentials.
        /// </summary>
        void LogOut();

        /// <summary>
        /// Gets the entry located at the specified path.
        /// </summary>
        CommonEntry GetEntry(string path);

        /// <summary>
        /// Gets the entry with the given entryId.
        /// </summary>
        CommonEntry GetEntry(int id);

        /// <summary>
        /// Gets the information about the version of the document specified by {@code id}
        /// </summary>
        /// <param name="id">The id of the document whose version info to retrieve</param>
        /// <param name="versionNumber">The version of that document whose information to retrieve</param>
        /// <returns>A CommonDocumentVersion object containing miscellaneous information about a particular version of a document</returns>
        CommonDocumentVersion GetDocumentVersion(int id, int versionNumber);

        /// <summary>
        /// Gets information about the differences between the versions of the document specified by {@code id}.
        /// </summary>
        /// <param name="id">The id of the document to retrieve version difference information about</param>
        /// <param name="version1">The first version number</param>
        /// <param name="version2">The second version number</param>
        /// <returns>
        /// A CommonDocumentVersionDifferences object containing information about the annotations,
        /// Fields, and Pages differences between {@code version1} and {@code version2} of the document specified by {@code id}
        /// </returns>
        CommonDocumentVersionDifferences GetVersionDiff(int id, int version1, int version2);

        /// <summary>
        /// Gets the metadata associated with the specified entry.
        /// </summary>
        CommonMetadataValue GetEntryMetadata(int id);

        /// <summary>
        /// Sets the comment of the specified entry.
        /// </summary>
        void SetEntryComment(int id, String comment);

        /// <summary>
        /// Sets the metadata of the specified entry.
        /// </summary>
        void SetEntryMetadata(int id, CommonMetadataValue metadata);

        /// <summary>
        /// Get the template with the given name.
        /// </summary>
        /// <returns>The template, or null if it does not exist.</returns>
        /// <exception cref="Obnevio.OfficePlugin.Base.Exceptions.NotFoundException" />
        CommonTemplate GetTemplateByName(string templateName);

        /// <summary>
        /// Get the field with the given name.
        /// </summary>
        /// <returns>The field, or null if it does not exist</returns>
        /// <exception cref="Obnevio.OfficePlugin.Base.Exceptions.NotFoundException" />
        ICollection<CommonField> GetFieldsByName(params string[] fieldsName);

        /// <summary>
        /// Get the tag with the given names.
        /// </summary>
        /// <param name="tagsName">The name of the tag.</param>
        /// <returns>The tag, or null if it does not exist.</returns>
        /// <exception cref="Obnevio.OfficePlugin.Base.Exceptions.NotFoundException" />
        ICollection<ObnevioTag> GetTagsByName(string[] tagsName);

        /// <summary>
        /// Gets the Full version of the specified template.
        /// </summary>
        CommonTemplate GetFullTemplate(int templateId);

        /// <summary>
        /// Gets field IDs, within the indicated template, which dependent on the updated field value.
        /// </summary>
        IDictionary<int, IList<string>> GetFormFieldsNeedUpdate(int templateId, int updatedFieldId,
                        bool firstLoadOrTemplateChange, IDictionary<String, Object[]> fieldValues, Object[] fieldValue);

        /// <summary>
        /// Gets the Minimal list of fields.
        /// </summary>
        ICollection<CommonField> GetFields();

        /// <summary>
        /// Gets the Minimal list of templates.
        /// </summary>
        ICollection<CommonTemplate> GetTemplates();

        /// <summary>
        /// Gets the Minimal list of tags.
        /// </summary>
        ICollection<ObnevioTag> GetTags();

        /// <summary>
        /// Lock and checkout the document based on the given comment.
        /// </summary>
        /// <param name="entryId">An integer id of the entry</param>
        /// <param name="comment">A short description of why the document is being locked and checked out.</param>
        /// <returns>The data of the lock.</returns>
        CommonPLockData PersistentLock(int entryId, String comment);

        /// <summary>
        /// Returns the same ObnevioTag type that GetTags and GetTagsByName list, so the result can
        /// be used wherever those are.
        /// </summary>
        ObnevioTag CreateNewTag(string tagName, string tagDescription);

        /// <summary>
        /// Unlock the global persistent lock(s) for you on the entry specified.
        /// </summary>
        /// <param name="entryId">An integer id of the entry to unlock.</param>
        /// <param name="checkin">A bool specifying whether or not to check the document into version control during the unlock.</param>
        void PersistentUnlock(int entryId, bool checkin);

        /// <summary>
        /// Uses the Obnevio Query object to lock the document.
        /// </summary>
        void Lock(int entryId);

        /// <summary>
        /// Uses the Obnevio Query object to unlock the document.
        /// </summary>
        void Unlock(int entryId);

        /// <summary>
        /// Checks the entry out with a lock.
        /// </summary>
        void Checkout(int entryId);

        /// <summary>
        /// Puts the specified entry under version control.
        /// </summary>
        void PutUnderVersionControl(int entryId, CommonNewVersionOptions options);

        /// <summary>
        /// Checks the entry into version control.
        /// </summary>
        void Checkin(int entryId, CommonNewVersionOptions options);

        /// <summary>
        /// Undoes the checkout on the specified entry and releases the lock.
        /// </summary>
        void UndoCheckout(int entryId);

        /// <summary>
        /// Reverts the specified entry to the specified version number.
        /// </summary>
        void RevertToVersion(int entryId, int version);

        /// <summary>
        /// Deletes the specified version of the specified entry. If the selected version is the only
        /// version available, will delete the entire document. Additionally, if the selected version
        /// is the most recent version, will delete all older versions without a comment.
        /// </summary>
        void DeleteVersion(int entryId, int version);

        /// <summary>
        /// Creates a new entry.
        /// </summary>
        CommonEntry CreateEntry(CommonEntry entry, CommonCreateEntryOptions options);

        /// <summary>
        /// Copies the specified entry to the specified destination.
        /// </summary>
        CommonEntry CopyEntry(String origPath, String destPath, String newName, CommonCreateEntryOptions options);

        /// <summary>
        /// Moves an entry to another folder and renames it.
        /// </summary>
        CommonEntry MoveEntryTo(String origPath, String destPath, String newName, CommonCreateEntryOptions options);

        /// <summary>
        /// Deletes the specified entry. This method will throw a {@code LFException} if the entry is checked out
        /// or is locked with a session lock.
        /// </summary>
        /// <param name="entryId">The id of the entry to delete.</param>
        /// <exception>{@code LFException}</exception>
        void DeleteEntry(int entryId);

        /// <summary>
        /// Creates an entry link from an imported entry to an existing entry.
        /// </summary>
        void CreateEntryLink(Int32 importedEntryId, Int32 existEntryId, Int32 linkId, Boolean isSource);

        /// <summary>
        /// Gets the entry security for a specific entry.
        /// </summary>
        CommonEntrySecurity GetEntrySecurity(int entryId);

        /// <summary>
        /// Updates the classification level of an entry
        /// </summary>
        void UpdateEntryClassificationLevel(int entryId, int clsLevel);

        /// <summary>
        /// Updates certain properties of a document version.
        /// </summary>
        void UpdateDocumentVersion(Int32 entryId, int version, CommonVersionDetails details);

        /// <summary>
        /// Imports an electronic file to the specified entry.
        /// </summary>
        void ImportEdoc(Int32 entryId, CommonElectFile efile);

        /// <summary>
        /// Imports a file to the specified entry. The file must be of the import file type specified.
        /// </summary>
        /// <param name="entryId">the id of the entry to import the file to</param>
        /// <param name="fileType">the import file type</param>
        /// <param name="filePath">The path to the file to import.</param>
        void ImportDocument(int entryId, ImportFileType fileType, String filePath);

        /// <summary>
        /// Imports a PDF and all relevant attributes to the specified entry.
        /// </summary>
        bool ImportPDF(Int32 entryId, String pdfFile, CommonPDFImportOptions pdfOpts, PDFImportExceptionHandler exceptionCallback);

        /// <summary>
        /// Extracts text from a PDF.
        /// </summary>
        void TextEtraction(Int32 entryId, String electFilePath, String txtFilePath);

        /// <summary>
        /// performs optical character recognition (OCR) operation on the specified entry.
        /// The specified entry could be a document, page, or image.
        /// </summary>
        void DoOCR(Int32 entryId, String tempFolder);

        /// <summary>
        /// Performs text indexing of the specified document.
        /// </summary>
        /// <param name="entryId">The id of the entry to index</param>
        void IndexDocument(int entryId);

        /// <summary>
        /// Exports the specified entry to the specified path.
        /// </summary>
        string ExportEdoc(int entryId, string filePath);

        /// <summary>
        /// Exports the specified entry to the specified path.
        /// </summary>
        String ExportEdoc(Int32 entryId, ExportDocFormat format, CommonAuditReason reason, String filePath);

        /// <summary>
        /// Exports the specified version of the specified document to the specified path.
        /// </summary>
        void ExportDocumentVersion(int entryId, int version, string filePath);

        /// <summary>
        /// Exports the specified version of the specified document to the specified path.
        /// </summary>
        void ExportDocumentVersion(Int32 entryId, int version, CommonAuditReason reason, String filePath);

        /// <summary>
        /// Refreshes the Obnevio DBSource object thus updating the entries cached permission
        /// information. Some changes to the database do not automatically update the permission
        /// cache (such as removing the checkout flag or changing the status of monitored).
        /// </summary>
        void RefreshEntry(int entryId);

        /// <summary>
        /// Unsets the monitored flag on a monitored entry.
        /// </summary>
        void UnsetMonitoredFlag(Int32 entryId);

        /// <summary>
        /// Releases a lock on an entry. The change notifications are sent before the entry is disposed.
        /// </summary>
        void DisposeEntry(Int32 entryId);

        /// <summary>
        /// This is a port of a legacy method in ADMIN.src, obnevioimport.cpp:SuggestName.
        /// </summary>
        String GetSuggestedName(String folderPath, String docName);

        /// <summary>
        /// Counterpart of GetSuggestedName that takes the folder's entry id instead of its path.
        /// docName has the same role in both.
        /// </summary>
        String GetSuggestedNameById(Int32 folderId, String docName);

        /// <summary>
        /// Returns the manifest as raw bytes for the given entry. The signature does not say
        /// whether an entry without a manifest gives null or an empty array.
        /// </summary>
        byte[] GetManifestData(Int32 entryId);

        /// <summary>
        /// Uses the Obnevio Query object to sign the document.
        /// </summary>
        void SignDocument(CommonDocSigArguments signature);

        /// <summary>
        /// Uses the Obnevio Query object to sign the document.
        /// </summary>
        void SignDocumentEx(CommonDocSigArguments signature);

        /// <summary>
        /// Takes and returns CommonDocSigArguments, so callers should use the returned object
        /// rather than assume the argument was filled in place.
        /// </summary>
        CommonDocSigArguments GetManifest(CommonDocSigArguments sigArgs);

        /// <summary>
        /// invalidateCounterSigs is a plain flag passed per call. The results come back as an
        /// array, so callers read the outcome from it rather than from the absence of an exception
        /// alone.
        /// </summary>
        CommonSigDeleteResult[] DeleteSignatures(Int32 entryId, Int32[] sigIDs, Boolean invalidateCounterSigs);

        /// <summary>
        /// The id parameter is named docId here, unlike entryId in the neighbouring signature
        /// members. compareToLatestVersion is passed per call, and results come back as an array as
        /// with DeleteSignatures.
        /// </summary>
        CommonSigVerificationResult[] VerifySignatures(Int32 docId, Int32[] sigIDs, Boolean compareToLatestVersion);

        /// <summary>
        /// Returns a collection of signatures on the entry, the set whose ids DeleteSignatures and
        /// VerifySignatures take in sigIDs.
        /// </summary>
        ICollection<CommonDocumentSignature> GetSignatures(Int32 entryId);


        /// <summary>
        /// Gets a list of writable volumes on the database.
        /// </summary>
        ICollection<CommonVolume> GetWritableVolumes();

        /// <summary>
        /// Gets a list of classification levels on the database.
        /// </summary>
        ICollection<CommonClassificationLevel> GetClassificationLevels();

        /// <summary>
        /// Gets a list of audit reasons on the database.
        /// </summary>
        ICollection<CommonAuditReason> GetAuditReasons();

        /// <summary>
        /// Gets a simple listing of entries.
        /// </summary>
        ICollection<CommonEntryItem> GetEntryListing(Int32 entryId, params String[] columns);

        /// <summary>
        /// Gets a quick search listing.
        /// </summary>
        ICollection<CommonEntryItem> GetSearchListing(String term, String[] columns);

        /// <summary>
        /// Gets a listing of the entries in the specified user area.
        /// </summary>
        ICollection<CommonEntryItem> GetUserAreaListing(String userAreaName, String[] columns);

        /// <summary>
        /// Gets a simple entry. See {@code GetEntryListing} for more details.
        /// </summary>
        CommonEntryItem GetSingleEntry(Int32 entryId, params String[] columns);

        /// <summary>
        /// Gets the list of user groups supported by the database.
        /// </summary>
        CommonTrusteeAttribute GetTrusteeAttributes();

        /// <summary>
        /// Whole history of one entry as a single object, as opposed to GetDocumentVersion, which
        /// returns one version by number.
        /// </summary>
        CommonVersionHistory GetVersionHistory(Int32 entryId);

        /// <summary>
        /// Links touching the given entry, of the kind CreateEntryLink adds between an imported and
        /// an existing entry.
        /// </summary>
        ICollection<CommonEntryLink> GetEntryLinks(Int32 entryId);

        /// <summary>
        /// Versions of the entry grouped into CommonDocumentLinkGroup items rather than returned as
        /// a flat list as in GetVersionHistory.
        /// </summary>
        ICollection<CommonDocumentLinkGroup> GetGroupedVersions(Int32 entryId);
    }
}
