using System;
using System.Collections.Generic;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib.WebAccess;

namespace Obnevio.WebAccess.ClientLib
{
    /// <summary>
    /// A client of one repository: session, entries, metadata, versions, import and export,
    /// signatures and rights. WebAccessClientLib implements it over the Web Access service.
    /// </summary>
    public interface ICommonClientLib
    {
        string Name { get; }

        int ProgressPercent { get; set; }

        void StartOperation();

        void Cancel();

        CommonEntryItem LazyRootFolder { get; }

        bool IsSupported { get; }

        bool IsDefault { get; }

        bool Authenticated { get; }

        bool LogInfoExisted { get; }

        CommonRepository RepositoryAdapter { get; }

        CommonConnectorInfo GetConnectorInfo();

        CommonConnectorOptions GetOptions();

        bool Reconnect();

        bool IsConnectionAvailable();

        string[] GetRepositories();

        void Login(string user, string password);

        CommonEntry GetEntry(string path);

        CommonEntry TryGetEntry(string path);

        /// <summary>
        /// Entries are looked up by path or by numeric id, and each form has a Try variant.
        /// </summary>
        CommonEntry GetEntry(int id);

        CommonEntry TryGetEntry(int id);

        /// <summary>
        /// A move, like a copy, takes a new name along with the destination, so the entry can be
        /// renamed in the same call.
        /// </summary>
        CommonEntry MoveEntryTo(string origPath, string destPath, string newName, CommonCreateEntryOptions options);

        CommonEntry CopyEntry(string origPath, string destPath, string newName, CommonCreateEntryOptions options);

        CommonDocumentVersion GetDocumentVersion(int id, int version);

        CommonDocumentVersionDifferences GetVersionDiff(int id, int version1, int version2);

        CommonMetadataValue GetEntryMetadata(int id);

        void SetEntryMetadata(int id, CommonMetadataValue metadata);

        void SetEntryComment(int id, string comment);

        CommonTemplate GetTemplateByName(string templateName);

        ICollection<CommonField> GetFieldsByName(string[] fieldsName);

        ICollection<ObnevioTag> GetTagsByName(string[] tagsName);

        CommonTemplate GetFullTemplate(int templateId);

        IDictionary<int, IList<string>> GetFormFieldsNeedUpdate(int templateId, int updatedFieldId, IDictionary<string, object[]> fieldValues, object[] fieldValue);

        ICollection<CommonField> GetFields();

        ICollection<CommonTemplate> GetTemplates();

        ICollection<ObnevioTag> GetTags();

        CommonEntrySecurity GetEntrySecurity(int entryId);

        /// <summary>
        /// Pairs with PersistentUnlock; Lock and Unlock are a separate pair that take no comment
        /// and return nothing.
        /// </summary>
        CommonPLockData PersistentLock(int entryId, string comment);

        ObnevioTag CreateNewTag(string tagName, string tagDescription);

        void PersistentUnlock(int entryId);

        string GetSuggestedName(string folderPath, string docName);

        string GetSuggestedNameById(int folderId, string docName);

        void Lock(int entryId);

        void RefreshEntry(int entryId);

        void Unlock(int entryId);

        /// <summary>
        /// A checkout ends with Checkin, which takes new version options, or with UndoCheckout.
        /// </summary>
        void Checkout(int entryId);

        void UndoCheckout(int entryId);

        void RevertToVersion(int entryId, int version);

        void Checkin(int entryId, CommonNewVersionOptions options);

        void DeleteVersion(int entryId, int version);

        void PutUnderVersionControl(int entryId, CommonNewVersionOptions options);

        CommonEntry CreateEntry(CommonEntry entry, CommonCreateEntryOptions options);

        void DeleteEntry(int entryId);

        void CreateEntryLink(int importedEntryId, int existEntryId, int linkId, bool isSource);

        void UpdateEntry(CommonEntry entry);

        void UpdateEntryClassificationLevel(int entryId, int clsLevel);

        void UpdateDocumentVersion(int entryId, int version, CommonVersionDetails details);

        void ImportEdoc(int entryId, CommonElectFile efile);

        /// <summary>
        /// importToken identifies this import; the same token is what CancelImportFile takes.
        /// </summary>
        void ImportFile(string importToken, string filePath, string fileName);

        /// <summary>
        /// Takes the last status and returns a newer one, so a caller can poll by feeding each
        /// result back in.
        /// </summary>
        OPFileImportStatus RefreshImportFileStatus(OPFileImportStatus status);

        void CancelImportFile(string importToken);

        void ImportDocument(int entryId, CommonImportFileType fileType, string filePath);

        /// <summary>
        /// exceptionCallback gets this client with the same entry, file and options, so a handler
        /// has all it needs to try the import again before giving its answer.
        /// </summary>
        bool ImportPDF(int entryId, string pdfFile, CommonPDFImportOptions pdfOpts, PDFImportExceptionHandler exceptionCallback);

        void TextExtraction(int entryId, string electFilePath, string txtFilePath);

        void IndexDocument(int entryId);

        string ExportEdoc(int entryId, string filePath);

        /// <summary>
        /// This overload adds an export format and an audit reason; the two-argument overload takes
        /// neither.
        /// </summary>
        string ExportEdoc(int entryId, ExportDocFormat format, CommonAuditReason reason, string filePath);

        void DisposeEntry(int entryId);

        void UnsetMonitoredFlag(int entryId);

        ICollection<CommonVolume> GetWritableVolumes();

        ICollection<CommonClassificationLevel> GetClassificationLevels();

        ICollection<CommonAuditReason> GetAuditReasons();

        ICollection<CommonEntryItem> GetSearchListing(string term, string[] columns);

        CommonTrusteeAttribute GetTrusteeAttributes();

        ICollection<CommonEntryItem> GetEntryListing(int entryId, string[] columns);

        CommonEntryItem GetSingleEntry(int entryId, string[] columns);

        void LogOut();

        bool HasPrivilege(CommonPrivileges priv);

        bool IsReadOnly();

        bool HasServerFeature(CommonServerFeature feature);

        bool IsAudited(CommonAuditClasses audit);

        bool HasFeatureRight(CommonFeatureRights right);

        void ExportDocumentVersion(int entryId, int version, string filePath);

        /// <summary>
        /// As with ExportEdoc, the longer overload carries an audit reason for the export.
        /// </summary>
        void ExportDocumentVersion(int entryId, int version, CommonAuditReason reason, string filePath);

        CommonVersionHistory GetVersionHistory(int entryId);

        ICollection<CommonEntryLink> GetEntryLinks(int entryId);

        ICollection<CommonDocumentLinkGroup> GetGroupedVersions(int entryId);

        CommonDocSigArguments GetManifest(CommonDocSigArguments sigArgs);

        byte[] GetManifestData(int entryId);

        void SignDocument(CommonDocSigArguments signature);

        void SignDocumentEx(CommonDocSigArguments signature);

        CommonSigDeleteResult[] DeleteSignatures(int entryId, int[] sigIDs, bool invalidateCounterSigs);

        CommonSigVerificationResult[] VerifySignatures(int docId, int[] sigIDs, bool compareToLatestVersion);

        ICollection<CommonDocumentSignature> GetSignatures(int entryId);

        string GetSessionCount();

        void SetSesstionCount();

        void SaveSetting(string key, string v);

        CommonEntry CreateFolderRecursive(string folderPath);

        /// <summary>
        /// Each field name maps to an array, so one field can be given several values.
        /// </summary>
        CommonMetadataValue AssignTemplateFieldsMetaValue(string templateName, Dictionary<string, string[]> fields);
    }

    /// <summary>
    /// Called when a PDF import fails; its answer becomes ImportPDF's result.
    /// </summary>
    public delegate bool PDFImportExceptionHandler(Exception e, ICommonClientLib connector, int entryId, string pdfFile, CommonPDFImportOptions pdfOpts);

    /// <summary>
    /// Kinds of files that ImportDocument takes.
    /// </summary>
    public enum CommonImportFileType
    {
        /// <summary>
        /// Numbering starts at 1, so 0, the default of an unset value of this type, is none of
        /// these kinds. The numbers are explicit, so reordering members keeps each value.
        /// </summary>
        IMPORT_FILE_TYPE_BRIEFCASE = 1,
        IMPORT_FILE_TYPE_ELECTRONIC = 2,
        IMPORT_FILE_TYPE_MESSAGE = 3,
        IMPORT_FILE_TYPE_PDF = 4,
        IMPORT_FILE_TYPE_CONVERTABLE = 5,
        IMPORT_FILE_TYPE_IMAGE = 6,
        IMPORT_FILE_TYPE_TXT = 7
    }
}
