// The connector the dialogs and the document model hold: it stands for another connector (a Web
// Access or a direct one) and hands every call on to it, so the holders can keep and compare one
// object while the connector behind it is created, replaced or logged in again. Its callers in
// Obnevio.OfficePlugin.UI, Obnevio.OfficePlugin.Common and the Outlook add-in wrap App.CreateConnector's
// result in it. A connector that is not signed in is signed in on its first use, with the sign-in dialog
// of its kind (this assembly's dialogs, which is why the proxy is built in this assembly).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.OfficePlugin.UI;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.Connector
{
    public class ConnectorProxy : IOPConnector
    {
        private IOPConnector inner;

        public ConnectorProxy(IOPConnector connector)
        {
            if (connector == null)
                throw new ArgumentNullException("connector");
            // A proxy of a proxy stands for the same connector.
            ConnectorProxy proxy = connector as ConnectorProxy;
            // Only the inner connector of the given proxy is kept, so proxies never nest. That
            // proxy's inner is read once here; a connector it takes on later, after a cloud
            // sign-in, is not seen by this one.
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
            // Cleared first, so it is true only when this call found the connection gone.
            reconnect = false;
            // The overload is looked up by the runtime types of the arguments, and a null argument
            // counts as object.
            Type[] types = Array.ConvertAll(args ?? new object[0], a => a == null ? typeof(object) : a.GetType());
            System.Reflection.MethodInfo method = typeof(IOPConnector).GetMethod(operation, types);
            if (method == null)
                throw new MissingMethodException(typeof(IOPConnector).Name, operation);
            try
            {
                // Goes to the connector directly, not through SignedIn, so this call never opens a
                // sign-in.
                return method.Invoke(inner, args);
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                if (checkConnection && !inner.IsConnectionAvailable())
                {
                    // The result is null here; the caller must check reconnect before using it.
                    reconnect = true;
                    return null;
                }
                // Rethrows the connector's own exception with its stack trace, not the reflection
                // wrapper.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                // Never reached, because Throw() always throws; C# still needs the catch to end in
                // a throw or return.
                throw;
            }
        }

        /// <summary>
        /// The connector, signed in first when it is not; a cancelled sign-in ends the operation as
        /// cancelled (BogusException, which the callers drop without a message).
        /// </summary>
        private IOPConnector SignedIn
        {
            get
            {
                // Checked on every call, so a connector that was logged out is signed in again on
                // its next use. If SignIn reports success, the connector is returned without
                // checking Authenticated again.
                if (!inner.Authenticated && !SignIn())
                    throw new BogusException(Resources.Warning_Operation_Cancelled);
                return inner;
            }
        }

        /// <summary>
        /// The stored sign-in first, then the dialog of the connector's kind: a Web Access repository
        /// reached with a sharing key signs in again with it, else in the web client; a cloud
        /// repository in the cloud sign-in, whose connector then stands behind the proxy; any other
        /// with the user's stored sign-in (LogInDialog.BeforeLogin), else in the sign-in dialog.
        /// </summary>
        private bool SignIn()
        {
            RepositoryAdapter repository = inner.RepositoryAdapter;
            // A sharing key is tried silently first. If it fails, the warning is logged and the
            // user signs in through the web client dialog.
            if (repository.IsWeb && !string.IsNullOrEmpty(repository.SharingKey))
            {
                try
                {
                    inner.Login(repository.SharingKey);
                    return true;
                }
                catch (Exception ex)
                {
                    EventLogger.LogWarning(ex.Message);
                }
                using (WebClientLoginDialog dialog = new WebClientLoginDialog(inner))
                    return dialog.ShowDialog() == DialogResult.OK;
            }
            if (repository.IsCloud)
            {
                // The connector is not passed to this dialog; it builds and signs in a new one
                // from the account and user name.
                using (CloudLoginDialog dialog = new CloudLoginDialog(repository.CloudAccountId, repository.DefaultUserName, string.Empty, null))
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return false;
                    // The signed-in cloud connector replaces the one behind the proxy, and holders
                    // of the proxy use it from the next call on.
                    inner = dialog.Connector;
                    return true;
                }
            }
            using (LogInDialog dialog = new LogInDialog(inner))
                return dialog.BeforeLogin() || dialog.ShowDialog() == DialogResult.OK;
        }

        /// <summary>The connector the calls go to.</summary>
        public IOPConnector Connector
        {
            get { return inner; }
        }

        /// <summary>
        /// This member and the ones below that go to inner rather than SignedIn never sign in. They
        /// can be read before a sign-in, and Cancel and ProgressPercent can be used while an
        /// operation runs, with no sign-in dialog.
        /// </summary>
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
            // A property read that can open a sign-in dialog, or throw BogusException when it is
            // cancelled.
            get { return SignedIn.Calendar; }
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
            return SignedIn.GetOptions();
        }

        public ConnectorInfo GetConnectorInfo()
        {
            return SignedIn.GetConnectorInfo();
        }

        public bool IsReadOnly()
        {
            return SignedIn.IsReadOnly();
        }

        public bool HasPrivilege(CommonPrivileges priv)
        {
            return SignedIn.HasPrivilege(priv);
        }

        public bool HasServerFeature(CommonServerFeature feature)
        {
            return SignedIn.HasServerFeature(feature);
        }

        public bool IsAudited(CommonAuditClasses audit)
        {
            return SignedIn.IsAudited(audit);
        }

        public bool HasFeatureRight(CommonFeatureRights right)
        {
            return SignedIn.HasFeatureRight(right);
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
            return SignedIn.GetEntry(path);
        }

        public CommonEntry GetEntry(int id)
        {
            return SignedIn.GetEntry(id);
        }

        public CommonDocumentVersion GetDocumentVersion(int id, int versionNumber)
        {
            return SignedIn.GetDocumentVersion(id, versionNumber);
        }

        public CommonDocumentVersionDifferences GetVersionDiff(int id, int version1, int version2)
        {
            return SignedIn.GetVersionDiff(id, version1, version2);
        }

        public CommonMetadataValue GetEntryMetadata(int id)
        {
            return SignedIn.GetEntryMetadata(id);
        }

        public void SetEntryComment(int id, String comment)
        {
            SignedIn.SetEntryComment(id, comment);
        }

        public void SetEntryMetadata(int id, CommonMetadataValue metadata)
        {
            SignedIn.SetEntryMetadata(id, metadata);
        }

        public CommonTemplate GetTemplateByName(string templateName)
        {
            return SignedIn.GetTemplateByName(templateName);
        }

        public ICollection<CommonField> GetFieldsByName(params string[] fieldsName)
        {
            return SignedIn.GetFieldsByName(fieldsName);
        }

        public ICollection<ObnevioTag> GetTagsByName(string[] tagsName)
        {
            return SignedIn.GetTagsByName(tagsName);
        }

        public CommonTemplate GetFullTemplate(int templateId)
        {
            return SignedIn.GetFullTemplate(templateId);
        }

        public IDictionary<int, IList<string>> GetFormFieldsNeedUpdate(int templateId, int updatedFieldId, bool firstLoadOrTemplateChange, IDictionary<String, Object[]> fieldValues, Object[] fieldValue)
        {
            return SignedIn.GetFormFieldsNeedUpdate(templateId, updatedFieldId, firstLoadOrTemplateChange, fieldValues, fieldValue);
        }

        public ICollection<CommonField> GetFields()
        {
            return SignedIn.GetFields();
        }

        public ICollection<CommonTemplate> GetTemplates()
        {
            return SignedIn.GetTemplates();
        }

        public ICollection<ObnevioTag> GetTags()
        {
            return SignedIn.GetTags();
        }

        public CommonPLockData PersistentLock(int entryId, String comment)
        {
            return SignedIn.PersistentLock(entryId, comment);
        }

        public ObnevioTag CreateNewTag(string tagName, string tagDescription)
        {
            return SignedIn.CreateNewTag(tagName, tagDescription);
        }

        public void PersistentUnlock(int entryId, bool checkin)
        {
            SignedIn.PersistentUnlock(entryId, checkin);
        }

        public void Lock(int entryId)
        {
            SignedIn.Lock(entryId);
        }

        public void Unlock(int entryId)
        {
            SignedIn.Unlock(entryId);
        }

        public void Checkout(int entryId)
        {
            SignedIn.Checkout(entryId);
        }

        public void PutUnderVersionControl(int entryId, CommonNewVersionOptions options)
        {
            SignedIn.PutUnderVersionControl(entryId, options);
        }

        public void Checkin(int entryId, CommonNewVersionOptions options)
        {
            SignedIn.Checkin(entryId, options);
        }

        public void UndoCheckout(int entryId)
        {
            SignedIn.UndoCheckout(entryId);
        }

        public void RevertToVersion(int entryId, int version)
        {
            SignedIn.RevertToVersion(entryId, version);
        }

        public void DeleteVersion(int entryId, int version)
        {
            SignedIn.DeleteVersion(entryId, version);
        }

        public CommonEntry CreateEntry(CommonEntry entry, CommonCreateEntryOptions options)
        {
            return SignedIn.CreateEntry(entry, options);
        }

        public CommonEntry CopyEntry(String origPath, String destPath, String newName, CommonCreateEntryOptions options)
        {
            return SignedIn.CopyEntry(origPath, destPath, newName, options);
        }

        public CommonEntry MoveEntryTo(String origPath, String destPath, String newName, CommonCreateEntryOptions options)
        {
            return SignedIn.MoveEntryTo(origPath, destPath, newName, options);
        }

        public void DeleteEntry(int entryId)
        {
            SignedIn.DeleteEntry(entryId);
        }

        public void CreateEntryLink(Int32 importedEntryId, Int32 existEntryId, Int32 linkId, Boolean isSource)
        {
            SignedIn.CreateEntryLink(importedEntryId, existEntryId, linkId, isSource);
        }

        public CommonEntrySecurity GetEntrySecurity(int entryId)
        {
            return SignedIn.GetEntrySecurity(entryId);
        }

        public void UpdateEntryClassificationLevel(int entryId, int clsLevel)
        {
            SignedIn.UpdateEntryClassificationLevel(entryId, clsLevel);
        }

        public void UpdateDocumentVersion(Int32 entryId, int version, CommonVersionDetails details)
        {
            SignedIn.UpdateDocumentVersion(entryId, version, details);
        }

        public void ImportEdoc(Int32 entryId, CommonElectFile efile)
        {
            SignedIn.ImportEdoc(entryId, efile);
        }

        public void ImportDocument(int entryId, ImportFileType fileType, String filePath)
        {
            SignedIn.ImportDocument(entryId, fileType, filePath);
        }

        public bool ImportPDF(Int32 entryId, String pdfFile, CommonPDFImportOptions pdfOpts, LFSOWrapper.PDFImportExceptionHandler exceptionCallback)
        {
            return SignedIn.ImportPDF(entryId, pdfFile, pdfOpts, exceptionCallback);
        }

        public void TextEtraction(Int32 entryId, String electFilePath, String txtFilePath)
        {
            SignedIn.TextEtraction(entryId, electFilePath, txtFilePath);
        }

        public void DoOCR(Int32 entryId, String tempFolder)
        {
            SignedIn.DoOCR(entryId, tempFolder);
        }

        public void IndexDocument(int entryId)
        {
            SignedIn.IndexDocument(entryId);
        }

        public string ExportEdoc(int entryId, string filePath)
        {
            return SignedIn.ExportEdoc(entryId, filePath);
        }

        public String ExportEdoc(Int32 entryId, ExportDocFormat format, CommonAuditReason reason, String filePath)
        {
            return SignedIn.ExportEdoc(entryId, format, reason, filePath);
        }

        public void ExportDocumentVersion(int entryId, int version, string filePath)
        {
            SignedIn.ExportDocumentVersion(entryId, version, filePath);
        }

        public void ExportDocumentVersion(Int32 entryId, int version, CommonAuditReason reason, String filePath)
        {
            SignedIn.ExportDocumentVersion(entryId, version, reason, filePath);
        }

        public void RefreshEntry(int entryId)
        {
            SignedIn.RefreshEntry(entryId);
        }

        public void UnsetMonitoredFlag(Int32 entryId)
        {
            SignedIn.UnsetMonitoredFlag(entryId);
        }

        public void DisposeEntry(Int32 entryId)
        {
            SignedIn.DisposeEntry(entryId);
        }

        public String GetSuggestedName(String folderPath, String docName)
        {
            return SignedIn.GetSuggestedName(folderPath, docName);
        }

        public String GetSuggestedNameById(Int32 folderId, String docName)
        {
            return SignedIn.GetSuggestedNameById(folderId, docName);
        }

        public byte[] GetManifestData(Int32 entryId)
        {
            return SignedIn.GetManifestData(entryId);
        }

        public void SignDocument(CommonDocSigArguments signature)
        {
            SignedIn.SignDocument(signature);
        }

        public void SignDocumentEx(CommonDocSigArguments signature)
        {
            SignedIn.SignDocumentEx(signature);
        }

        public CommonDocSigArguments GetManifest(CommonDocSigArguments sigArgs)
        {
            return SignedIn.GetManifest(sigArgs);
        }

        public CommonSigDeleteResult[] DeleteSignatures(Int32 entryId, Int32[] sigIDs, Boolean invalidateCounterSigs)
        {
            return SignedIn.DeleteSignatures(entryId, sigIDs, invalidateCounterSigs);
        }

        public CommonSigVerificationResult[] VerifySignatures(Int32 docId, Int32[] sigIDs, Boolean compareToLatestVersion)
        {
            return SignedIn.VerifySignatures(docId, sigIDs, compareToLatestVersion);
        }

        public ICollection<CommonDocumentSignature> GetSignatures(Int32 entryId)
        {
            return SignedIn.GetSignatures(entryId);
        }

        public ICollection<CommonVolume> GetWritableVolumes()
        {
            return SignedIn.GetWritableVolumes();
        }

        public ICollection<CommonClassificationLevel> GetClassificationLevels()
        {
            return SignedIn.GetClassificationLevels();
        }

        public ICollection<CommonAuditReason> GetAuditReasons()
        {
            return SignedIn.GetAuditReasons();
        }

        public ICollection<CommonEntryItem> GetEntryListing(Int32 entryId, params String[] columns)
        {
            return SignedIn.GetEntryListing(entryId, columns);
        }

        public ICollection<CommonEntryItem> GetSearchListing(String term, String[] columns)
        {
            return SignedIn.GetSearchListing(term, columns);
        }

        public ICollection<CommonEntryItem> GetUserAreaListing(String userAreaName, String[] columns)
        {
            return SignedIn.GetUserAreaListing(userAreaName, columns);
        }

        public CommonEntryItem GetSingleEntry(Int32 entryId, params String[] columns)
        {
            return SignedIn.GetSingleEntry(entryId, columns);
        }

        public CommonTrusteeAttribute GetTrusteeAttributes()
        {
            return SignedIn.GetTrusteeAttributes();
        }

        public CommonVersionHistory GetVersionHistory(Int32 entryId)
        {
            return SignedIn.GetVersionHistory(entryId);
        }

        public ICollection<CommonEntryLink> GetEntryLinks(Int32 entryId)
        {
            return SignedIn.GetEntryLinks(entryId);
        }

        public ICollection<CommonDocumentLinkGroup> GetGroupedVersions(Int32 entryId)
        {
            return SignedIn.GetGroupedVersions(entryId);
        }
        public void Dispose()
        {
            // Disposes the connector itself. Any other proxy made from this one stands for the
            // same connector and is left with a disposed one.
            inner.Dispose();
        }
    }
}
