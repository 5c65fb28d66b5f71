// The connector the dialogs and the document model hold: it stands for another connector (a Web
// Access or a direct one) and hands every call on to it, so the holders can keep and compare one
// object while the connector behind it is created, replaced or logged in again. Written from its
// callers in 019, 048 and 027, which wrap App.CreateConnector's result in it.
using System;
using System.Collections.Generic;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.Connector
{
    public class ConnectorProxy : IOPConnector
    {
        private readonly IOPConnector inner;

        public ConnectorProxy(IOPConnector connector)
        {
            if (connector == null)
                throw new ArgumentNullException("connector");
            // A proxy of a proxy stands for the same connector.
            ConnectorProxy proxy = connector as ConnectorProxy;
            inner = proxy != null ? proxy.inner : connector;
        }

        /// <summary>
        /// Runs the connector operation of that name with the arguments (a long one, such as an
        /// export the caller shows progress of). When it fails because the connection is gone,
        /// reconnect is set instead of throwing where checkConnection is asked; the caller
        /// reconnects and runs it again.
        /// </summary>
        public object ExecuteOperation(string operation, object[] args, ref bool reconnect, bool checkConnection)
        {
            reconnect = false;
            Type[] types = Array.ConvertAll(args ?? new object[0], a => a == null ? typeof(object) : a.GetType());
            System.Reflection.MethodInfo method = typeof(IOPConnector).GetMethod(operation, types);
            if (method == null)
                throw new MissingMethodException(typeof(IOPConnector).Name, operation);
            try
            {
                return method.Invoke(inner, args);
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                if (checkConnection && !inner.IsConnectionAvailable())
                {
                    reconnect = true;
                    return null;
                }
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>The connector the calls go to.</summary>
        public IOPConnector Connector
        {
            get { return inner; }
        }

        public string Name
        {
            get { return inner.Name; }
        }

        public CommonEntryItem LazyRootFolder
        {
            get { return inner.LazyRootFolder; }
        }

        public bool Authenticated
        {
            get { return inner.Authenticated; }
        }

        public RepositoryAdapter RepositoryAdapter
        {
            get { return inner.RepositoryAdapter; }
        }

        public ObnevioCalendar Calendar
        {
            get { return inner.Calendar; }
        }

        public IFieldValidator FieldValidator
        {
            get { return inner.FieldValidator; }
        }

        public int ProgressPercent
        {
            get { return inner.ProgressPercent; }
            set { inner.ProgressPercent = value; }
        }

        public void Cancel()
        {
            inner.Cancel();
        }

        public void StartOperation()
        {
            inner.StartOperation();
        }

        public OPConnectorOptions GetOptions()
        {
            return inner.GetOptions();
        }

        public ConnectorInfo GetConnectorInfo()
        {
            return inner.GetConnectorInfo();
        }

        public bool IsReadOnly()
        {
            return inner.IsReadOnly();
        }

        public bool HasPrivilege(CommonPrivileges priv)
        {
            return inner.HasPrivilege(priv);
        }

        public bool HasServerFeature(CommonServerFeature feature)
        {
            return inner.HasServerFeature(feature);
        }

        public bool IsAudited(CommonAuditClasses audit)
        {
            return inner.IsAudited(audit);
        }

        public bool HasFeatureRight(CommonFeatureRights right)
        {
            return inner.HasFeatureRight(right);
        }

        public bool IsConnectionAvailable()
        {
            return inner.IsConnectionAvailable();
        }

        public void Login(String user, String password)
        {
            inner.Login(user, password);
        }

        public void Login(String samlOrSharingKey)
        {
            inner.Login(samlOrSharingKey);
        }

        public bool Reconnect()
        {
            return inner.Reconnect();
        }

        public void LogOut()
        {
            inner.LogOut();
        }

        public CommonEntry GetEntry(string path)
        {
            return inner.GetEntry(path);
        }

        public CommonEntry GetEntry(int id)
        {
            return inner.GetEntry(id);
        }

        public CommonDocumentVersion GetDocumentVersion(int id, int versionNumber)
        {
            return inner.GetDocumentVersion(id, versionNumber);
        }

        public CommonDocumentVersionDifferences GetVersionDiff(int id, int version1, int version2)
        {
            return inner.GetVersionDiff(id, version1, version2);
        }

        public CommonMetadataValue GetEntryMetadata(int id)
        {
            return inner.GetEntryMetadata(id);
        }

        public void SetEntryComment(int id, String comment)
        {
            inner.SetEntryComment(id, comment);
        }

        public void SetEntryMetadata(int id, CommonMetadataValue metadata)
        {
            inner.SetEntryMetadata(id, metadata);
        }

        public CommonTemplate GetTemplateByName(string templateName)
        {
            return inner.GetTemplateByName(templateName);
        }

        public ICollection<CommonField> GetFieldsByName(params string[] fieldsName)
        {
            return inner.GetFieldsByName(fieldsName);
        }

        public ICollection<ObnevioTag> GetTagsByName(string[] tagsName)
        {
            return inner.GetTagsByName(tagsName);
        }

        public CommonTemplate GetFullTemplate(int templateId)
        {
            return inner.GetFullTemplate(templateId);
        }

        public IDictionary<int, IList<string>> GetFormFieldsNeedUpdate(int templateId, int updatedFieldId, bool firstLoadOrTemplateChange, IDictionary<String, Object[]> fieldValues, Object[] fieldValue)
        {
            return inner.GetFormFieldsNeedUpdate(templateId, updatedFieldId, firstLoadOrTemplateChange, fieldValues, fieldValue);
        }

        public ICollection<CommonField> GetFields()
        {
            return inner.GetFields();
        }

        public ICollection<CommonTemplate> GetTemplates()
        {
            return inner.GetTemplates();
        }

        public ICollection<ObnevioTag> GetTags()
        {
            return inner.GetTags();
        }

        public CommonPLockData PersistentLock(int entryId, String comment)
        {
            return inner.PersistentLock(entryId, comment);
        }

        public ObnevioTag CreateNewTag(string tagName, string tagDescription)
        {
            return inner.CreateNewTag(tagName, tagDescription);
        }

        public void PersistentUnlock(int entryId, bool checkin)
        {
            inner.PersistentUnlock(entryId, checkin);
        }

        public void Lock(int entryId)
        {
            inner.Lock(entryId);
        }

        public void Unlock(int entryId)
        {
            inner.Unlock(entryId);
        }

        public void Checkout(int entryId)
        {
            inner.Checkout(entryId);
        }

        public void PutUnderVersionControl(int entryId, CommonNewVersionOptions options)
        {
            inner.PutUnderVersionControl(entryId, options);
        }

        public void Checkin(int entryId, CommonNewVersionOptions options)
        {
            inner.Checkin(entryId, options);
        }

        public void UndoCheckout(int entryId)
        {
            inner.UndoCheckout(entryId);
        }

        public void RevertToVersion(int entryId, int version)
        {
            inner.RevertToVersion(entryId, version);
        }

        public void DeleteVersion(int entryId, int version)
        {
            inner.DeleteVersion(entryId, version);
        }

        public CommonEntry CreateEntry(CommonEntry entry, CommonCreateEntryOptions options)
        {
            return inner.CreateEntry(entry, options);
        }

        public CommonEntry CopyEntry(String origPath, String destPath, String newName, CommonCreateEntryOptions options)
        {
            return inner.CopyEntry(origPath, destPath, newName, options);
        }

        public CommonEntry MoveEntryTo(String origPath, String destPath, String newName, CommonCreateEntryOptions options)
        {
            return inner.MoveEntryTo(origPath, destPath, newName, options);
        }

        public void DeleteEntry(int entryId)
        {
            inner.DeleteEntry(entryId);
        }

        public void CreateEntryLink(Int32 importedEntryId, Int32 existEntryId, Int32 linkId, Boolean isSource)
        {
            inner.CreateEntryLink(importedEntryId, existEntryId, linkId, isSource);
        }

        public CommonEntrySecurity GetEntrySecurity(int entryId)
        {
            return inner.GetEntrySecurity(entryId);
        }

        public void UpdateEntryClassificationLevel(int entryId, int clsLevel)
        {
            inner.UpdateEntryClassificationLevel(entryId, clsLevel);
        }

        public void UpdateDocumentVersion(Int32 entryId, int version, CommonVersionDetails details)
        {
            inner.UpdateDocumentVersion(entryId, version, details);
        }

        public void ImportEdoc(Int32 entryId, CommonElectFile efile)
        {
            inner.ImportEdoc(entryId, efile);
        }

        public void ImportDocument(int entryId, ImportFileType fileType, String filePath)
        {
            inner.ImportDocument(entryId, fileType, filePath);
        }

        public bool ImportPDF(Int32 entryId, String pdfFile, CommonPDFImportOptions pdfOpts, LFSOWrapper.PDFImportExceptionHandler exceptionCallback)
        {
            return inner.ImportPDF(entryId, pdfFile, pdfOpts, exceptionCallback);
        }

        public void TextEtraction(Int32 entryId, String electFilePath, String txtFilePath)
        {
            inner.TextEtraction(entryId, electFilePath, txtFilePath);
        }

        public void DoOCR(Int32 entryId, String tempFolder)
        {
            inner.DoOCR(entryId, tempFolder);
        }

        public void IndexDocument(int entryId)
        {
            inner.IndexDocument(entryId);
        }

        public string ExportEdoc(int entryId, string filePath)
        {
            return inner.ExportEdoc(entryId, filePath);
        }

        public String ExportEdoc(Int32 entryId, ExportDocFormat format, CommonAuditReason reason, String filePath)
        {
            return inner.ExportEdoc(entryId, format, reason, filePath);
        }

        public void ExportDocumentVersion(int entryId, int version, string filePath)
        {
            inner.ExportDocumentVersion(entryId, version, filePath);
        }

        public void ExportDocumentVersion(Int32 entryId, int version, CommonAuditReason reason, String filePath)
        {
            inner.ExportDocumentVersion(entryId, version, reason, filePath);
        }

        public void RefreshEntry(int entryId)
        {
            inner.RefreshEntry(entryId);
        }

        public void UnsetMonitoredFlag(Int32 entryId)
        {
            inner.UnsetMonitoredFlag(entryId);
        }

        public void DisposeEntry(Int32 entryId)
        {
            inner.DisposeEntry(entryId);
        }

        public String GetSuggestedName(String folderPath, String docName)
        {
            return inner.GetSuggestedName(folderPath, docName);
        }

        public String GetSuggestedNameById(Int32 folderId, String docName)
        {
            return inner.GetSuggestedNameById(folderId, docName);
        }

        public byte[] GetManifestData(Int32 entryId)
        {
            return inner.GetManifestData(entryId);
        }

        public void SignDocument(CommonDocSigArguments signature)
        {
            inner.SignDocument(signature);
        }

        public void SignDocumentEx(CommonDocSigArguments signature)
        {
            inner.SignDocumentEx(signature);
        }

        public CommonDocSigArguments GetManifest(CommonDocSigArguments sigArgs)
        {
            return inner.GetManifest(sigArgs);
        }

        public CommonSigDeleteResult[] DeleteSignatures(Int32 entryId, Int32[] sigIDs, Boolean invalidateCounterSigs)
        {
            return inner.DeleteSignatures(entryId, sigIDs, invalidateCounterSigs);
        }

        public CommonSigVerificationResult[] VerifySignatures(Int32 docId, Int32[] sigIDs, Boolean compareToLatestVersion)
        {
            return inner.VerifySignatures(docId, sigIDs, compareToLatestVersion);
        }

        public ICollection<CommonDocumentSignature> GetSignatures(Int32 entryId)
        {
            return inner.GetSignatures(entryId);
        }

        public ICollection<CommonVolume> GetWritableVolumes()
        {
            return inner.GetWritableVolumes();
        }

        public ICollection<CommonClassificationLevel> GetClassificationLevels()
        {
            return inner.GetClassificationLevels();
        }

        public ICollection<CommonAuditReason> GetAuditReasons()
        {
            return inner.GetAuditReasons();
        }

        public ICollection<CommonEntryItem> GetEntryListing(Int32 entryId, params String[] columns)
        {
            return inner.GetEntryListing(entryId, columns);
        }

        public ICollection<CommonEntryItem> GetSearchListing(String term, String[] columns)
        {
            return inner.GetSearchListing(term, columns);
        }

        public ICollection<CommonEntryItem> GetUserAreaListing(String userAreaName, String[] columns)
        {
            return inner.GetUserAreaListing(userAreaName, columns);
        }

        public CommonEntryItem GetSingleEntry(Int32 entryId, params String[] columns)
        {
            return inner.GetSingleEntry(entryId, columns);
        }

        public CommonTrusteeAttribute GetTrusteeAttributes()
        {
            return inner.GetTrusteeAttributes();
        }

        public CommonVersionHistory GetVersionHistory(Int32 entryId)
        {
            return inner.GetVersionHistory(entryId);
        }

        public ICollection<CommonEntryLink> GetEntryLinks(Int32 entryId)
        {
            return inner.GetEntryLinks(entryId);
        }

        public ICollection<CommonDocumentLinkGroup> GetGroupedVersions(Int32 entryId)
        {
            return inner.GetGroupedVersions(entryId);
        }
        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
