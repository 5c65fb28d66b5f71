/*
 * Wraps a remote repository web service whose operations are called by name through an inherited
 * Invoke, mostly with the repository name as the first argument. Most methods make one call, cast
 * the first returned value to the result type expected for that operation, and turn it into
 * Common* objects through WebAccessConverter, or return the raw OP result. Every remote call
 * passes through ExecuteWebServiceOperation. It rethrows invocation failures, converts an
 * unsuccessful result that carries an Error into a thrown exception, and turns a
 * UserCancelledException into WebOPResult.CancelledResult, whose Result is null. Connection
 * settings are copied from a WebAccessClientLib once, in the constructor. WebOPResult holds the
 * raw array of returned values and exposes its first element as Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.WebAccess.ClientLib.WebAccess {
   public class WebAccessService : OfficeIntegrationService {
      /// <summary>
      /// Repository name sent as the first argument of nearly every operation; set from the
      /// connection at construction and changed afterwards only through the Repository setter.
      /// </summary>
      private string repository;
      private string user;

      /// <summary>
      /// Copies transport settings, the repository and the user from the connection, so later
      /// changes to the same WebAccessClientLib do not reach an instance that already exists.
      /// </summary>
      public WebAccessService(WebAccessClientLib conn) {
         RequestEncoding = conn.Encoding;
         PreAuthenticate = conn.PreAuthenticate;
         // The Microsoft techniqe of optionally disabling loading of the system proxy depends
         // upon UseDefaultCredentials == false regardless of whether default credentials are needed or not.
         UseDefaultCredentials = conn.UseDefaultCredentials;
         Url = conn.WebServiceUrl;
         CookieContainer = conn.Cookies;
         // The timeout comes from a static value on WebAccessClientLib, so every instance gets the
         // same value rather than one taken from the connection.
         Timeout = WebAccessClientLib.RequestTimeOut;
         repository = conn.Repository;
         user = conn.User;
         // Explicit credentials are assigned only when default credentials are off; otherwise
         // Credentials keeps whatever the base class already holds.
         if (!conn.UseDefaultCredentials) {
            Credentials = conn.Credentials;
         }
      }

      /// <summary>
      /// Virtual, so a subclass can supply a different repository, but only the methods that read
      /// this property see the override (for example Authenticate, IsConnectionAvailable, the
      /// Retrieve* lookups, Logout and the settings calls); methods that read the repository field
      /// directly ignore it.
      /// </summary>
      protected virtual string Repository {
         get {
            return repository;
         }
         set {
            repository = value;
         }
      }

      /// <summary>
      /// Lists repositories, so it is the only call here that sends no repository argument; the
      /// server's string array is returned as is.
      /// </summary>
      internal string[] GetRepositories() {
         return ((OPDataResultOfArrayOfString)ExecuteWebServiceOperation("RetrieveRepositories").Result).Result;
      }

      /// <summary>
      /// Sends only the sharing key; ReconnectAttempt uses the same Authenticate operation but adds
      /// the last user and the reconnect flag.
      /// </summary>
      internal CommonSessionInfo Authenticate(string sharingKey) {
         AuthenticationOptions args = new AuthenticationOptions() {
            SharingKey = sharingKey
         };
         return WebAccessConverter.From((AuthenticationResult)ExecuteWebServiceOperation("Authenticate", Repository, args).Result);
      }

      /// <summary>
      /// Never throws: an exception, a null result or an OPResult whose Success is false all give
      /// false, so a caller cannot tell a network failure from a refused check.
      /// </summary>
      internal bool IsConnectionAvailable() {
         try {
            WebOPResult result = ExecuteWebServiceOperation("IsConnectionAvailable", Repository);
            // Result is null when the call was cancelled (CancelledResult carries no values) or
            // when the server returned nothing.
            if (result.Result == null) {
               return false;
            }
            return ((OPResult)result.Result).Success;
         } catch {
            return false;
         }
      }

      /// <summary>
      /// The same remote Authenticate operation as Authenticate, with Reconnect set and LastUser
      /// filled, so the server can resume a previous user's session.
      /// </summary>
      internal CommonSessionInfo ReconnectAttempt(string sharingKey, string lastUser) {
         AuthenticationOptions args = new AuthenticationOptions() {
            SharingKey = sharingKey,
            LastUser = lastUser,
            Reconnect = true
         };
         return WebAccessConverter.From((AuthenticationResult)ExecuteWebServiceOperation("Authenticate", Repository, args).Result);
      }

      /// <summary>
      /// Uses the repository in connectionInfo rather than this instance's repository, so a login
      /// can target a repository other than the one given at construction.
      /// </summary>
      internal CommonSessionInfo Login(ConnectionInfo connectionInfo) {
         WebOPResult result = null;
         // With Windows authentication, empty strings are sent for both user and password and the
         // identity comes from the transport credentials.
         if (connectionInfo.WindowsAuthentication) {
            result = ExecuteWebServiceOperation("Login", connectionInfo.Repository, string.Empty, string.Empty);
         } else {
            // The stored password is decrypted only on this branch, just before it is sent with
            // the user name.
            string password = connectionInfo.WebDecrypt(Guid.Empty);
            result = ExecuteWebServiceOperation("Login", connectionInfo.Repository, connectionInfo.User, password);
         }
         return WebAccessConverter.From((AuthenticationResult)result.Result);
      }

      /// <summary>
      /// Copies Name, Id and SourceLogicId of each server volume into a list sized to the server's
      /// array, keeping the server's order.
      /// </summary>
      internal ICollection<CommonVolume> RetrieveWritableVolumes() {
         OPVolume[] volumes = ((OPDataResultOfArrayOfOPVolume)ExecuteWebServiceOperation("RetrieveWriteableVolumes", Repository).Result).Result;
         List<CommonVolume> entryVolumes = new List<CommonVolume>(volumes.Length);
         foreach (OPVolume volume in volumes) {
            entryVolumes.Add(new CommonVolume() {
               Name = volume.Name,
               Id = volume.Id,
               SourceLogicId = volume.SourceLogicId
            });
         }
         return entryVolumes;
      }

      internal ICollection<CommonClassificationLevel> RetrieveClassificationLevels() {
         // The level number goes into ID and the name is copied; nothing else from the server
         // level is kept.
         OPClassificationLevel[] levels = ((OPDataResultOfArrayOfOPClassificationLevel)ExecuteWebServiceOperation("RetrieveClassifcationLevels", Repository).Result).Result;
         List<CommonClassificationLevel> entryLevels = new List<CommonClassificationLevel>(levels.Length);
         foreach (OPClassificationLevel level in levels) {
            entryLevels.Add(new CommonClassificationLevel() {
               ID = level.Level,
               Name = level.Name
            });
         }
         return entryLevels;
      }

      internal ICollection<CommonAuditReason> RetrieveAuditReasons() {
         OPAuditReason[] reasons = ((OPDataResultOfArrayOfOPAuditReason)ExecuteWebServiceOperation("RetrieveAuditReasons", Repository).Result).Result;
         List<CommonAuditReason> entryReasons = new List<CommonAuditReason>(reasons.Length);
         foreach (OPAuditReason reason in reasons) {
            // Audit reasons are converted one by one with WebAccessConverter, in the order the
            // server returned them.
            entryReasons.Add(WebAccessConverter.From(reason));
         }
         return entryReasons;
      }

      /// <summary>
      /// A null listing, as after a cancelled call, gives an empty list instead of an exception;
      /// otherwise each listing is converted in server order.
      /// </summary>
      internal ICollection<CommonEntryItem> GetEntryListing(int entryId, string[] columns) {
         OPListingResult listingResult = (OPListingResult)ExecuteWebServiceOperation("RetrieveEntryListing", repository, entryId, columns).Result;
         List<CommonEntryItem> entriesToReturn = new List<CommonEntryItem>();
         if (listingResult == null) {
            return entriesToReturn;
         }
         foreach (OPEntryListing result in listingResult.Results) {
            entriesToReturn.Add(WebAccessConverter.From(result));
         }
         return entriesToReturn;
      }

      /// <summary>
      /// Same flow as GetEntryListing, but the server runs the search term and returns matching
      /// entries with the requested columns.
      /// </summary>
      internal ICollection<CommonEntryItem> GetSearchResult(string term, string[] columns) {
         OPListingResult listingResult = (OPListingResult)ExecuteWebServiceOperation("RetrieveSearchListing", repository, term, columns).Result;
         List<CommonEntryItem> entriesToReturn = new List<CommonEntryItem>();
         if (listingResult == null) {
            return entriesToReturn;
         }
         foreach (OPEntryListing result in listingResult.Results) {
            entriesToReturn.Add(WebAccessConverter.From(result));
         }
         return entriesToReturn;
      }

      /// <summary>
      /// Converts only the first listing in the result: an empty Results array throws
      /// IndexOutOfRangeException, and a null listing, as after cancellation, throws
      /// NullReferenceException.
      /// </summary>
      internal CommonEntryItem GetSingleEntry(int entryId, string[] columns) {
         OPListingResult listingResult = (OPListingResult)ExecuteWebServiceOperation("RetrieveSingleEntry", repository, entryId, columns).Result;
         return WebAccessConverter.From(listingResult.Results[0]);
      }

      /// <summary>
      /// The entry and its options are both converted to their server forms before the call, and
      /// the created entry the server returns is converted back.
      /// </summary>
      internal CommonEntry CreateEntry(CommonEntry entry, CommonCreateEntryOptions options) {
         OPEntry opEntry = WebAccessConverter.To(entry);
         OPEntryResult result = (OPEntryResult)ExecuteWebServiceOperation("CreateEntry", repository, opEntry, WebAccessConverter.To(options)).Result;
         return WebAccessConverter.From(result.ResultEntry);
      }

      /// <summary>
      /// ExecuteWebServiceOperation already throws when the server reports an error, so false is
      /// returned only for an unsuccessful result that carries no Error.
      /// </summary>
      internal bool DeleteEntry(int entryId) {
         WebOPResult webResult = ExecuteWebServiceOperation("DeleteEntryById", repository, entryId);
         OPResult result = (OPResult)webResult.Result;
         return result.Success;
      }

      internal bool CreateEntryLink(int entryId, int extEntryId, int linkId, bool isSource) {
         WebOPResult webResult = ExecuteWebServiceOperation("CreateEntryLink", repository, entryId, extEntryId, linkId, isSource);
         OPResult result = (OPResult)webResult.Result;
         return result.Success;
      }

      internal CommonEntry GetEntry(int entryId) {
         OPEntryResult result = (OPEntryResult)ExecuteWebServiceOperation("GetEntryById", repository, entryId).Result;
         return WebAccessConverter.From(result.ResultEntry);
      }

      /// <summary>
      /// The result is discarded; failure shows only as an exception thrown by
      /// ExecuteWebServiceOperation.
      /// </summary>
      internal void DisposeEntry(int entryId) {
         ExecuteWebServiceOperation("DisposeEntry", repository, entryId);
      }

      /// <summary>
      /// Looks up by path instead of id through a separate operation; the returned entry is
      /// converted the same way as in GetEntry(int).
      /// </summary>
      internal CommonEntry GetEntry(string entryPath) {
         OPEntryResult result = (OPEntryResult)ExecuteWebServiceOperation("GetEntryByPath", repository, entryPath).Result;
         return WebAccessConverter.From(result.ResultEntry);
      }

      internal CommonEntry MoveEntryTo(string origPath, string destPath, string newName, CommonCreateEntryOptions options) {
         OPEntryResult result = (OPEntryResult)ExecuteWebServiceOperation("MoveEntryTo", repository, origPath, destPath, newName, options).Result;
         return WebAccessConverter.From(result.ResultEntry);
      }

      internal CommonEntry CopyEntry(string origPath, string destPath, string newName, CommonCreateEntryOptions options) {
         OPEntryResult result = (OPEntryResult)ExecuteWebServiceOperation("CopyEntry", repository, origPath, destPath, newName, (int)options).Result;
         return WebAccessConverter.From(result.ResultEntry);
      }

      /// <summary>
      /// Fetches one numbered version of a document and converts the server's version object.
      /// </summary>
      internal CommonDocumentVersion GetDocumentVersion(int id, int version) {
         return WebAccessConverter.From(((OPDataResultOfOPDocumentVersion)ExecuteWebServiceOperation("GetDocumentVersion", repository, id, version).Result).Result);
      }

      internal CommonMetadataValue GetEntryMetadata(int id) {
         OPMetadataResult result = (OPMetadataResult)ExecuteWebServiceOperation("GetEntryMetadata", repository, id).Result;
         return WebAccessConverter.From(result.ResultMetadata);
      }

      /// <summary>
      /// The metadata is converted before sending; the returned result is not used, so failure
      /// shows only as an exception.
      /// </summary>
      internal void SetEntryMetadata(int id, CommonMetadataValue metadata) {
         OPMetadataValue opMetadata = WebAccessConverter.To(metadata);
         OPMetadataResult result = (OPMetadataResult)ExecuteWebServiceOperation("SetEntryMetadata", repository, id, opMetadata).Result;
      }

      internal void SetVersionComment(int id, string comment) {
         ExecuteWebServiceOperation("SetVersionComment", repository, id, comment);
      }

      internal CommonTemplate GetTemplateByName(string templateName) {
         OPTemplateResult result = (OPTemplateResult)ExecuteWebServiceOperation("GetTemplateByName", repository, templateName).Result;
         return WebAccessConverter.From(result.ResultTemplate);
      }

      /// <summary>
      /// Each field is converted with mandatory set to false, unlike GetAllFields, which passes
      /// true.
      /// </summary>
      internal ICollection<CommonField> GetFieldsByName(string[] fieldsName) {
         OPField[] fields = ((OPDataResultOfArrayOfOPField)ExecuteWebServiceOperation("GetFieldsByName", repository, fieldsName).Result).Result;
         List<CommonField> entryFields = new List<CommonField>(fields.Length);
         foreach (OPField field in fields) {
            bool mandatory = false;
            entryFields.Add(WebAccessConverter.From(field, mandatory));
         }
         return entryFields;
      }

      internal ICollection<ObnevioTag> GetTagsByName(string[] tagsName) {
         OPTag[] tags = ((OPDataResultOfArrayOfOPTag)ExecuteWebServiceOperation("GetTagsByName", repository, tagsName).Result).Result;
         List<ObnevioTag> entryTags = new List<ObnevioTag>(tags.Length);
         foreach (OPTag tag in tags) {
            entryTags.Add(WebAccessConverter.From(tag));
         }
         return entryTags;
      }

      /// <summary>
      /// The template is converted first, and its Fields are then replaced by a list built here, so
      /// every field of the returned template has mandatory set to false whatever the converter
      /// produced.
      /// </summary>
      internal CommonTemplate GetFullTemplate(int templateId) {
         OPTemplateResult fullTemplateResult = (OPTemplateResult)ExecuteWebServiceOperation("GetFullTemplate", repository, templateId).Result;
         CommonTemplate entryTemplate = WebAccessConverter.From(fullTemplateResult.ResultTemplate);
         List<CommonField> entryFields = new List<CommonField>();
         foreach (OPField field in fullTemplateResult.ResultTemplate.Fields) {
            bool mandatory = false;
            entryFields.Add(WebAccessConverter.From(field, mandatory));
         }
         entryTemplate.Fields = entryFields;
         return entryTemplate;
      }

      /// <summary>
      /// Asks the server which form fields must change after one field changes. The current values
      /// are sent keyed by field name, the changed field by its id, and the reply is keyed by
      /// FieldId with each value turned into a string.
      /// </summary>
      internal IDictionary<int, IList<string>> GetFormFieldsNeedUpdate(int templateId, int updatedFieldId, IDictionary<string, object[]> fieldValues, object[] fieldValue) {
         List<OPFieldValue> opValues = new List<OPFieldValue>();
         foreach (KeyValuePair<string, object[]> value in fieldValues) {
            OPFieldValue opValue = new OPFieldValue();
            opValue.FieldName = value.Key;
            opValue.FieldValue = value.Value;
            opValues.Add(opValue);
         }
         // The changed field is identified only by FieldId; its FieldName is left unset, unlike
         // the entries built from fieldValues.
         OPFieldValue updatedOpValue = new OPFieldValue() {
            FieldId = updatedFieldId,
            FieldValue = fieldValue
         };
         OPFieldValue[] results = ((OPDataResultOfArrayOfOPFieldValue)ExecuteWebServiceOperation("GetFormFieldsNeedUpdate", repository, templateId, false, opValues.ToArray(), updatedOpValue).Result).Result;
         Dictionary<int, IList<string>> retValues = new Dictionary<int, IList<string>>();
         // Example: a reply of FieldId 7 with values [3, "Open"] becomes the entry 7 → ["3",
         // "Open"]; ToString is called on each value, so a null value throws.
         foreach (OPFieldValue result in results) {
            List<string> fieldValues2 = new List<string>();
            foreach (object o in result.FieldValue) {
               fieldValues2.Add(o.ToString());
            }
            // Dictionary.Add throws ArgumentException if the server returns the same FieldId
            // twice.
            retValues.Add(result.FieldId, fieldValues2);
         }
         return retValues;
      }

      /// <summary>
      /// Every field is converted with mandatory set to true.
      /// </summary>
      internal ICollection<CommonField> GetAllFields() {
         OPField[] fields = ((OPDataResultOfArrayOfOPField)ExecuteWebServiceOperation("RetrieveAllFields", repository).Result).Result;
         List<CommonField> entryFields = new List<CommonField>(fields.Length);
         foreach (OPField field in fields) {
            entryFields.Add(WebAccessConverter.From(field, true));
         }
         return entryFields;
      }

      /// <summary>
      /// Only the id and name of each template are kept, with no fields; GetFullTemplate fetches
      /// the fields of one template.
      /// </summary>
      internal ICollection<CommonTemplate> GetAllTemplates() {
         OPTemplate[] templates = ((OPDataResultOfArrayOfOPTemplate)ExecuteWebServiceOperation("RetrieveAllTemplates", repository).Result).Result;
         List<CommonTemplate> entryTemplates = new List<CommonTemplate>(templates.Length);
         foreach (OPTemplate template in templates) {
            entryTemplates.Add(new CommonTemplate(template.Id, template.Name));
         }
         return entryTemplates;
      }

      internal ICollection<ObnevioTag> GetAllTags() {
         OPTag[] tags = ((OPDataResultOfArrayOfOPTag)ExecuteWebServiceOperation("RetrieveAllTags", repository).Result).Result;
         List<ObnevioTag> entryTags = new List<ObnevioTag>(tags.Length);
         foreach (OPTag tag in tags) {
            entryTags.Add(WebAccessConverter.From(tag));
         }
         return entryTags;
      }

      /// <summary>
      /// Passes the Security part of the server result to the converter; other members of the
      /// result are not used.
      /// </summary>
      internal CommonEntrySecurity GetEntrySecurity(int entryId) {
         return WebAccessConverter.From(((OPSecurityResult)ExecuteWebServiceOperation("RetrieveEntrySecurity", repository, entryId).Result).Security);
      }

      /// <summary>
      /// Creates the tag on the server and converts the tag info the server sends back.
      /// </summary>
      internal ObnevioTag CreateNewTag(string tagName, string tagDescription) {
         OPTag tagInfo =((OPDataResultOfOPTag)ExecuteWebServiceOperation("CreateNewTag", repository, tagName, tagDescription).Result).Result;
         return WebAccessConverter.From(tagInfo);
      }

      /// <summary>
      /// Returns the raw server result without conversion; the arguments are sent as document id,
      /// range, then reason.
      /// </summary>
      internal OPExportResult ExportDocument(int docId, ExportDocFormat format, OPAuditReason reason, OPElectDocExportRange range) {
         return (OPExportResult)ExecuteWebServiceOperation("ExportDocument", repository, docId, range, reason).Result;
      }

      internal OPDocImagesExportResult ExportDocumentImages(int docId, OPDocImagesExportRange range) {
         return (OPDocImagesExportResult)ExecuteWebServiceOperation("ExportDocumentImages", repository, docId, range).Result;
      }


      /// <summary>
      /// Decides locally with no server call: only a ".txt" extension, matched without regard to
      /// case, gives false. For example "notes.TXT" gives false, while "scan.tif" and a path with
      /// no extension give true.
      /// </summary>
      internal bool IsImageFile(string filePath)
      {
          if (string.Equals(LongPath.GetExtension(filePath), ".txt", StringComparison.OrdinalIgnoreCase)) return false;
          
          return true;
      }

      internal OPElectImportResult ImportElectDocument(int docId, OPElectDocImportData block) {
         return (OPElectImportResult)ExecuteWebServiceOperation("ImportElectDocument", repository, docId, block).Result;
      }

      internal OPDocImportResult ImportDocument(int docId, OPDocImportData block) {
         return (OPDocImportResult)ExecuteWebServiceOperation("ImportDocument", repository, docId, block).Result;
      }

      /// <summary>
      /// Public, unlike most members, and returns the server's import result without conversion.
      /// </summary>
      public OPFileImportResult ImportFile(OPFileImportData block) {
         return (OPFileImportResult)ExecuteWebServiceOperation("ImportFile", repository, block).Result;
      }

      /// <summary>
      /// Sends the given status object to the server and returns the status object the server sends
      /// back.
      /// </summary>
      public OPFileImportStatus RefreshImportFileStatus(OPFileImportStatus status) {
         return (OPFileImportStatus)ExecuteWebServiceOperation("RefreshImportFileStatus", repository, status).Result;
      }

      /// <summary>
      /// Takes the token that identifies an import and returns the server's Success flag.
      /// </summary>
      internal bool CancelImport(string importToken) {
         return ((OPResult)ExecuteWebServiceOperation("CancelImport", repository, importToken).Result).Success;
      }

      internal OPTextExtractionResult TextExtraction(int docId, OPTextExtractionData block) {
         return (OPTextExtractionResult)ExecuteWebServiceOperation("TextExtraction", repository, docId, block).Result;
      }

      /// <summary>
      /// The page id is sent together with the document id, so the OCR data is imported for that
      /// page of the document.
      /// </summary>
      internal OPOCRedDocImportResult ImportOCRedDocument(int docId, int pageId, OPOCRedDocImportData block) {
         return (OPOCRedDocImportResult)ExecuteWebServiceOperation("ImportOCRedDocument", repository, docId, pageId, block).Result;
      }
      
      internal OPPDFImportResult ImportPDFDocument(int docId, OPPDFImportData block)
      {
          return (OPPDFImportResult)ExecuteWebServiceOperation("ImportPDFDocument", repository, docId, block).Result;
      
      }

      /// <summary>
      /// The version options are converted to their server form before the call; CheckIn converts
      /// them the same way.
      /// </summary>
      internal void PutUnderVersionControl(int docId, CommonNewVersionOptions options) {
         OPNewVersionOptions opOptions = WebAccessConverter.To(options);
         ExecuteWebServiceOperation("PutUnderVersionControl", repository, docId, opOptions);
      }

      internal void CheckOut(int docId) {
         ExecuteWebServiceOperation("CheckOut", repository, docId);
      }

      internal void CheckIn(int docId, CommonNewVersionOptions options) {
         OPNewVersionOptions opOptions = WebAccessConverter.To(options);
         ExecuteWebServiceOperation("CheckIn", repository, docId, opOptions);
      }

      internal void UndoCheckout(int docId) {
         ExecuteWebServiceOperation("UndoCheckout", repository, docId);
      }

      internal void Revert(int docId, int version) {
         ExecuteWebServiceOperation("RevertToVersion", repository, docId, version);
      }

      /// <summary>
      /// Calls the overload that takes requiredOperation, passing false, and uses the Repository
      /// property rather than the field.
      /// </summary>
      internal void Logout() {
         ExecuteWebServiceOperation("Logout", false, Repository);
      }

      internal void Lock(int docId) {
         ExecuteWebServiceOperation("Lock", repository, docId);
      }

      internal void Unlock(int docId) {
         ExecuteWebServiceOperation("Unlock", repository, docId);
      }

      /// <summary>
      /// Only the lock time is copied from the server result into the returned lock data.
      /// </summary>
      internal CommonPLockData PersistentLock(int docId, string comment) {
         OPPLockDataResult result = (OPPLockDataResult)ExecuteWebServiceOperation("PersistentLock", repository, docId, comment).Result;
         return new CommonPLockData() { LockDateTime = result.LockDateTime };
      }

      internal void PersistentUnlock(int docId) {
         ExecuteWebServiceOperation("PersistentUnlock", repository, docId);
      }

      internal string GetSuggestedName(string folderPath, string docName) {
         return ((OPStringResult)ExecuteWebServiceOperation("GetSuggestedName", repository, folderPath, docName).Result).Value;
      }

      internal string GetSuggestedNameById(int folderId, string docName) {
         return ((OPStringResult)ExecuteWebServiceOperation("GetSuggestedNameById", repository, folderId, docName).Result).Value;
      }

      /// <summary>
      /// The connector is passed into the converter together with the server settings, so the
      /// converter can build WAConnectorOptions tied to that connector.
      /// </summary>
      internal WAConnectorOptions GetSettings(WebAccessClientLib connector) {
         ConnectionSettingsResult result = (ConnectionSettingsResult)ExecuteWebServiceOperation("GetSettings", Repository).Result;
         return WebAccessConverter.From(result, connector);
      }

      /// <summary>
      /// Maps each requested field name to the id the server returns for it; Dictionary.Add throws
      /// if the server returns the same FieldName twice.
      /// </summary>
      internal IDictionary<string, int> GetEmailFieldMap(ICollection<string> fieldNames) {
        OPOutlookFieldMap[] fieldMaps = ((OPDataResultOfArrayOfOPOutlookFieldMap)ExecuteWebServiceOperation("GetEmailFieldMap", Repository, fieldNames.ToArray()).Result).Result;
        
        Dictionary<string, int> fieldValues = new Dictionary<string, int>(fieldMaps.Count());
        foreach (OPOutlookFieldMap fieldMap in fieldMaps) {
          fieldValues.Add(fieldMap.FieldName, fieldMap.MappedId);
        }

        return fieldValues;
      }

      /// <summary>
      /// Reads one named setting from the server as a string.
      /// </summary>
      internal string GetSetting(string key) {
         return ((OPDataResultOfString)ExecuteWebServiceOperation("GetSetting", Repository, key).Result).Result;
      }

      internal void SaveSetting(string key, string v) {
         ExecuteWebServiceOperation("SaveSetting", Repository, key, v);
      }

      internal void UpdateEntryClassificationLevel(int entryId, int clsLevel) {
         ExecuteWebServiceOperation("UpdateEntryClassificationLevel", Repository, entryId, clsLevel);
      }

      /// <summary>
      /// Compares two numbered versions of the same document and converts the server's description
      /// of their differences.
      /// </summary>
      internal CommonDocumentVersionDifferences GetVersionDiff(int id, int version1, int version2) {
         return WebAccessConverter.From(((OPDataResultOfOPDocumentVersionDifferences)ExecuteWebServiceOperation("GetVersionDiff", repository, id, version1, version2).Result).Result);
      }

      internal void DeleteVersion(int entryId, int version) {
         ExecuteWebServiceOperation("DeleteVersion", repository, entryId, version);
      }

      /// <summary>
      /// The version details are converted to their server form before the update.
      /// </summary>
      internal void UpdateDocumentVersion(int entryId, int version, CommonVersionDetails details) {
         OPVersionDetails opDetails = WebAccessConverter.To(details);
         ExecuteWebServiceOperation("UpdateDocumentVersion", repository, entryId, version, opDetails);
      }

      /// <summary>
      /// Unlike ExportDocument, a version number is sent, and the raw export result is returned.
      /// </summary>
      internal OPExportResult ExportDocumentVersion(int entryId, int version, OPAuditReason reason, OPElectDocExportRange range) {
         return (OPExportResult)ExecuteWebServiceOperation("ExportDocumentVersion", repository, entryId, version, range, reason).Result;
      }

      /// <summary>
      /// Converts each version in server order and keeps the server's LatestVersionNumber alongside
      /// the list.
      /// </summary>
      internal CommonVersionHistory GetVersionHistory(int entryId) {
         OPDataResultOfOPVersionHistory result = (OPDataResultOfOPVersionHistory)ExecuteWebServiceOperation("RetrieveVersionHistory", repository, entryId).Result;
         OPDocumentVersion[] versions = result.Result.Versions;
         List<CommonDocumentVersion> commonVersions = new List<CommonDocumentVersion>(versions.Length);
         foreach (OPDocumentVersion version in versions) {
            commonVersions.Add(WebAccessConverter.From(version));
         }
         return new CommonVersionHistory() {
            LatestVersionNumber = result.Result.LatestVersionNumber,
            Versions = commonVersions
         };
      }

      /// <summary>
      /// Each link is converted in the order the server returned it.
      /// </summary>
      internal ICollection<CommonEntryLink> GetEntryLinks(int entryId) {
         OPEntryLink[] links = ((OPDataResultOfArrayOfOPEntryLink)ExecuteWebServiceOperation("GetEntryLinks", repository, entryId).Result).Result;
         List<CommonEntryLink> entryLinks = new List<CommonEntryLink>(links.Length);
         foreach (OPEntryLink link in links) {
            entryLinks.Add(WebAccessConverter.From(link));
         }
         return entryLinks;
      }

      /// <summary>
      /// Each version group is converted in the order the server returned it.
      /// </summary>
      internal ICollection<CommonDocumentLinkGroup> GetGroupedVersions(int entryId) {
         OPVersionGroup[] versionGroups = ((OPDataResultOfArrayOfOPVersionGroup)ExecuteWebServiceOperation("GetGroupedVersions", repository, entryId).Result).Result;
         List<CommonDocumentLinkGroup> groupedVersions = new List<CommonDocumentLinkGroup>(versionGroups.Length);
         foreach (OPVersionGroup versionGroup in versionGroups) {
            groupedVersions.Add(WebAccessConverter.From(versionGroup));
         }
         return groupedVersions;
      }

      /// <summary>
      /// The signature arguments go to the server in its own form, and the manifest arguments it
      /// returns are converted back.
      /// </summary>
      internal CommonDocSigArguments GetManifest(CommonDocSigArguments sigArgs) {
         OPDocSigArguments opSigArgs = WebAccessConverter.To(sigArgs);
         return WebAccessConverter.From(((OPDataResultOfOPDocSigArguments)ExecuteWebServiceOperation("GetManifest", repository, opSigArgs).Result).Result);
      }

      internal byte[] GetManifestData(int entryId) {
         return ((OPDataResultOfArrayOfByte)ExecuteWebServiceOperation("GetManifestData", repository, entryId).Result).Result;
      }

      internal void SignDocument(CommonDocSigArguments signature) {
         OPDocSigArguments opSigArgs = WebAccessConverter.To(signature);
         ExecuteWebServiceOperation("SignDocument", repository, opSigArgs);
      }

      /// <summary>
      /// Same conversion and flow as SignDocument, but calls the separate SignDocumentEx operation.
      /// </summary>
      internal void SignDocumentEx(CommonDocSigArguments signature) {
         OPDocSigArguments opSigArgs = WebAccessConverter.To(signature);
         ExecuteWebServiceOperation("SignDocumentEx", repository, opSigArgs);
      }

      /// <summary>
      /// The converted array has the same length and order as the server's, so index i still
      /// matches the server's i-th deletion result.
      /// </summary>
      internal CommonSigDeleteResult[] DeleteSignatures(int entryId, int[] sigIDs, bool invalidateCounterSigs) {
         OPDataResultOfArrayOfOPSigDelete results = (OPDataResultOfArrayOfOPSigDelete)ExecuteWebServiceOperation("DeleteSignatures", repository, entryId, sigIDs, invalidateCounterSigs).Result;
         CommonSigDeleteResult[] convResults = new CommonSigDeleteResult[results.Result.Length];
         for (int i = 0; i < results.Result.Length; i++) {
            convResults[i] = WebAccessConverter.From(results.Result[i]);
         }
         return convResults;
      }

      /// <summary>
      /// As with DeleteSignatures, index i of the returned array matches the server's i-th
      /// verification result.
      /// </summary>
      internal CommonSigVerificationResult[] VerifySignatures(int docId, int[] sigIDs, bool compareToLatestVersion) {
         OPDataResultOfArrayOfOPSigVerification results = (OPDataResultOfArrayOfOPSigVerification)ExecuteWebServiceOperation("VerifySignatures", repository, docId, sigIDs, compareToLatestVersion).Result;
         CommonSigVerificationResult[] convResults = new CommonSigVerificationResult[results.Result.Length];
         for (int i = 0; i < results.Result.Length; i++) {
            convResults[i] = WebAccessConverter.From(results.Result[i]);
         }
         return convResults;
      }

      /// <summary>
      /// Builds a list without a preset capacity and fills it in server order.
      /// </summary>
      internal ICollection<CommonDocumentSignature> GetSignatures(int entryId) {
         OPDataResultOfArrayOfOPDocumentSignature results = (OPDataResultOfArrayOfOPDocumentSignature)ExecuteWebServiceOperation("GetSignatures", repository, entryId).Result;
         List<CommonDocumentSignature> convResults = new List<CommonDocumentSignature>();
         for (int i = 0; i < results.Result.Length; i++) {
            convResults.Add(WebAccessConverter.From(results.Result[i]));
         }
         return convResults;
      }

      /// <summary>
      /// Shortcut for most methods here: passes requiredOperation as true.
      /// </summary>
      private WebOPResult ExecuteWebServiceOperation(string method, params object[] args) {
         return ExecuteWebServiceOperation(method, true, args);
      }

      /// <summary>
      /// Central call path: invoke, rethrow any transport failure, accept a null or successful
      /// OPResult, throw the converted server Error on failure, and map a UserCancelledException to
      /// CancelledResult.
      /// </summary>
      private WebOPResult ExecuteWebServiceOperation(string method, bool requiredOperation, params object[] args) {
         WebOPResult webResult = null;
         try {
            try {
               // Any exception from Invoke is caught and stored in the result, then thrown again
               // below, so it passes through the UserCancelledException check.
               webResult = new WebOPResult(Invoke(method, args), null, false, null);
            } catch (Exception eopr) {
               webResult = new WebOPResult(null, eopr, false, null);
            }
            if (webResult.Error != null) {
               throw webResult.Error;
            }
            // The first returned value is cast to OPResult, so every operation must return null or
            // an OPResult first; any other type throws InvalidCastException.
            OPResult opr = (OPResult)webResult.Result;
            // A null result counts as success here, so callers that read members of the result
            // must be ready for null.
            if (opr == null || opr.Success) {
               return webResult;
            }
            // The server's error is converted to an exception and thrown. If that exception is a
            // UserCancelledException, it is also turned into CancelledResult.
            if (opr.Error != null) {
               throw WebAccessConverter.From(opr.Error);
            }
         } catch (UserCancelledException) {
            return WebOPResult.CancelledResult;
         }
         // Reached only for an unsuccessful OPResult with no Error; the result is returned and the
         // caller must check Success itself.
         return webResult;
      }

   }
}

namespace Obnevio.WebAccess.ClientLib.WebAccess {
   /// <summary>
   /// This class represents the result of an asynchronous operation on the Web API.
   /// </summary>
   public class WebOPResult : System.ComponentModel.AsyncCompletedEventArgs {
      /// <summary>
      /// Raw values returned by Invoke; null for failed and cancelled calls.
      /// </summary>
      private object[] results;

      /// <summary>
      /// The exception, cancelled flag and user state go to AsyncCompletedEventArgs, where
      /// ExecuteWebServiceOperation reads the exception back as Error.
      /// </summary>
      internal WebOPResult(
              object[] results, System.Exception exception,
              bool cancelled, object userState) :
              base(exception, cancelled, userState) {
         this.results = results;
      }

      /// <summary>
      /// Gets the result of an operation.
      /// </summary>
      public object Result {
         get {
            // Null or empty gives null rather than throwing, so Result is null for failures and
            // for CancelledResult.
            if (results == null || results.Length == 0) {
               return null;
            }
            return results[0];
         }
      }

      /// <summary>
      /// Gets the total count of the operation results.
      /// </summary>
      public int ResultCount {
         get {
            // Gives -1 for a missing array, so that case can be told apart from an empty array,
            // which gives 0.
            if (results == null) { return -1; }
            return results.Length;
         }
      }

      /// <summary>
      /// Gets the result of an operation at the specified index.
      /// </summary>
      /// <param name="index">The zero-based index of the operation result to get.</param>
      public Y GetResultAt<Y>(int index) {
         // Checks the bounds before the cast; a value of the wrong type still throws
         // InvalidCastException from the cast to Y.
         if (results == null || index < 0 || index >= results.Length) {
            throw new ArgumentOutOfRangeException("index");
         }
         return (Y)results[index];
      }

      /// <summary>
      /// Gets a WebOPResult for a cancelled operation result.
      /// </summary>
      public static WebOPResult CancelledResult = new WebOPResult(null, null, true, null);
   }

   /// <summary>
   /// Caught in ExecuteWebServiceOperation and turned into WebOPResult.CancelledResult, so the
   /// service methods return instead of passing it on.
   /// </summary>
   internal class UserCancelledException : System.Exception {
      public UserCancelledException() { }
   }
}
