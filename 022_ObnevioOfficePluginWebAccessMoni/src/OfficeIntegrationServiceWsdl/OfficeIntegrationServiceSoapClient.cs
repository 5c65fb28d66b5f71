namespace Obnevio.OfficePlugin.WebAccess.Monitor.OfficeIntegrationServiceWsdl {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    // Mono's WCF makes each Task method an operation of its own ("<Name>Async", DataContract bodies), so the
    // Task methods the monitor calls run the synchronous operation, which carries XmlSerializerFormat.
    public class OfficeIntegrationServiceSoapClient : System.ServiceModel.ClientBase<OfficeIntegrationServiceSoap>, OfficeIntegrationServiceSoap {
        
        public OfficeIntegrationServiceSoapClient() {
        }
        
        public OfficeIntegrationServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public OfficeIntegrationServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OfficeIntegrationServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OfficeIntegrationServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public AuthenticationResult Authenticate(string repository, AuthenticationOptions authOpt) {
            return base.Channel.Authenticate(repository, authOpt);
        }
        
        public System.Threading.Tasks.Task<AuthenticationResult> AuthenticateAsync(string repository, AuthenticationOptions authOpt) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.Authenticate(repository, authOpt));
        }
        
        public AuthenticationResult Login(string repositoryName, string userName, string password) {
            return base.Channel.Login(repositoryName, userName, password);
        }
        
        public System.Threading.Tasks.Task<AuthenticationResult> LoginAsync(string repositoryName, string userName, string password) {
            return base.Channel.LoginAsync(repositoryName, userName, password);
        }
        
        public AuthenticationResult LoginEx(string repositoryName, string userName, string password, int utcOffset, int dstOffset, string language) {
            return base.Channel.LoginEx(repositoryName, userName, password, utcOffset, dstOffset, language);
        }
        
        public System.Threading.Tasks.Task<AuthenticationResult> LoginExAsync(string repositoryName, string userName, string password, int utcOffset, int dstOffset, string language) {
            return base.Channel.LoginExAsync(repositoryName, userName, password, utcOffset, dstOffset, language);
        }
        
        public OPResult IsConnectionAvailable(string repositoryName) {
            return base.Channel.IsConnectionAvailable(repositoryName);
        }
        
        public System.Threading.Tasks.Task<OPResult> IsConnectionAvailableAsync(string repositoryName) {
            return base.Channel.IsConnectionAvailableAsync(repositoryName);
        }
        
        public OPResult Logout(string repositoryName) {
            return base.Channel.Logout(repositoryName);
        }
        
        public System.Threading.Tasks.Task<OPResult> LogoutAsync(string repositoryName) {
            return base.Channel.LogoutAsync(repositoryName);
        }
        
        public OPDataResultOfArrayOfString RetrieveRepositories() {
            return base.Channel.RetrieveRepositories();
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfString> RetrieveRepositoriesAsync() {
            return base.Channel.RetrieveRepositoriesAsync();
        }
        
        public ConnectionSettingsResult GetSettings(string repositoryName) {
            return base.Channel.GetSettings(repositoryName);
        }
        
        public System.Threading.Tasks.Task<ConnectionSettingsResult> GetSettingsAsync(string repositoryName) {
            return base.Channel.GetSettingsAsync(repositoryName);
        }
        
        public OPDataResultOfString GetSetting(string repositoryName, string key) {
            return base.Channel.GetSetting(repositoryName, key);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfString> GetSettingAsync(string repositoryName, string key) {
            return base.Channel.GetSettingAsync(repositoryName, key);
        }
        
        public OPResult SaveSetting(string repositoryName, string key, string v) {
            return base.Channel.SaveSetting(repositoryName, key, v);
        }
        
        public System.Threading.Tasks.Task<OPResult> SaveSettingAsync(string repositoryName, string key, string v) {
            return base.Channel.SaveSettingAsync(repositoryName, key, v);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocumentContentsResponse OfficeIntegrationServiceSoap.GetDocumentContents(GetDocumentContentsRequest request) {
            return base.Channel.GetDocumentContents(request);
        }
        
        public byte[] GetDocumentContents(string repositoryName, int docId) {
            GetDocumentContentsRequest inValue = new GetDocumentContentsRequest();
            inValue.repositoryName = repositoryName;
            inValue.docId = docId;
            GetDocumentContentsResponse retVal = ((OfficeIntegrationServiceSoap)(this)).GetDocumentContents(inValue);
            return retVal.GetDocumentContentsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDocumentContentsResponse> OfficeIntegrationServiceSoap.GetDocumentContentsAsync(GetDocumentContentsRequest request) {
            return base.Channel.GetDocumentContentsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDocumentContentsResponse> GetDocumentContentsAsync(string repositoryName, int docId) {
            GetDocumentContentsRequest inValue = new GetDocumentContentsRequest();
            inValue.repositoryName = repositoryName;
            inValue.docId = docId;
            return ((OfficeIntegrationServiceSoap)(this)).GetDocumentContentsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetDocumentContentsResponse OfficeIntegrationServiceSoap.SetDocumentContents(SetDocumentContentsRequest request) {
            return base.Channel.SetDocumentContents(request);
        }
        
        public void SetDocumentContents(string repositoryName, int docId, byte[] contents) {
            SetDocumentContentsRequest inValue = new SetDocumentContentsRequest();
            inValue.repositoryName = repositoryName;
            inValue.docId = docId;
            inValue.contents = contents;
            ((OfficeIntegrationServiceSoap)(this)).SetDocumentContents(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetDocumentContentsResponse> OfficeIntegrationServiceSoap.SetDocumentContentsAsync(SetDocumentContentsRequest request) {
            return base.Channel.SetDocumentContentsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SetDocumentContentsResponse> SetDocumentContentsAsync(string repositoryName, int docId, byte[] contents) {
            SetDocumentContentsRequest inValue = new SetDocumentContentsRequest();
            inValue.repositoryName = repositoryName;
            inValue.docId = docId;
            inValue.contents = contents;
            return ((OfficeIntegrationServiceSoap)(this)).SetDocumentContentsAsync(inValue);
        }
        
        public OPEntryResult CreateEntry(string repositoryName, OPEntry entry, OPCreateEntryOptions options) {
            return base.Channel.CreateEntry(repositoryName, entry, options);
        }
        
        public System.Threading.Tasks.Task<OPEntryResult> CreateEntryAsync(string repositoryName, OPEntry entry, OPCreateEntryOptions options) {
            return base.Channel.CreateEntryAsync(repositoryName, entry, options);
        }
        
        public OPEntryResult GetEntryById(string repositoryName, int entryId) {
            return base.Channel.GetEntryById(repositoryName, entryId);
        }
        
        public System.Threading.Tasks.Task<OPEntryResult> GetEntryByIdAsync(string repositoryName, int entryId) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetEntryById(repositoryName, entryId));
        }
        
        public OPEntryResult GetEntryByPath(string repositoryName, string entryPath) {
            return base.Channel.GetEntryByPath(repositoryName, entryPath);
        }
        
        public System.Threading.Tasks.Task<OPEntryResult> GetEntryByPathAsync(string repositoryName, string entryPath) {
            return base.Channel.GetEntryByPathAsync(repositoryName, entryPath);
        }
        
        public OPEntryResult CopyEntry(string repositoryName, string origPath, string destPath, string newName, int options) {
            return base.Channel.CopyEntry(repositoryName, origPath, destPath, newName, options);
        }
        
        public System.Threading.Tasks.Task<OPEntryResult> CopyEntryAsync(string repositoryName, string origPath, string destPath, string newName, int options) {
            return base.Channel.CopyEntryAsync(repositoryName, origPath, destPath, newName, options);
        }
        
        public OPEntryResult MoveEntryTo(string repositoryName, string origPath, string destPath, string newName, int options) {
            return base.Channel.MoveEntryTo(repositoryName, origPath, destPath, newName, options);
        }
        
        public System.Threading.Tasks.Task<OPEntryResult> MoveEntryToAsync(string repositoryName, string origPath, string destPath, string newName, int options) {
            return base.Channel.MoveEntryToAsync(repositoryName, origPath, destPath, newName, options);
        }
        
        public OPResult DeleteEntryById(string repositoryName, int entryId) {
            return base.Channel.DeleteEntryById(repositoryName, entryId);
        }
        
        public System.Threading.Tasks.Task<OPResult> DeleteEntryByIdAsync(string repositoryName, int entryId) {
            return base.Channel.DeleteEntryByIdAsync(repositoryName, entryId);
        }
        
        public OPResult CreateEntryLink(string repositoryName, int entryId, int extEntryId, int linkId, bool isSource) {
            return base.Channel.CreateEntryLink(repositoryName, entryId, extEntryId, linkId, isSource);
        }
        
        public System.Threading.Tasks.Task<OPResult> CreateEntryLinkAsync(string repositoryName, int entryId, int extEntryId, int linkId, bool isSource) {
            return base.Channel.CreateEntryLinkAsync(repositoryName, entryId, extEntryId, linkId, isSource);
        }
        
        public OPStringResult GetSuggestedName(string repositoryName, string folderPath, string name) {
            return base.Channel.GetSuggestedName(repositoryName, folderPath, name);
        }
        
        public System.Threading.Tasks.Task<OPStringResult> GetSuggestedNameAsync(string repositoryName, string folderPath, string name) {
            return base.Channel.GetSuggestedNameAsync(repositoryName, folderPath, name);
        }
        
        public OPStringResult GetSuggestedNameById(string repositoryName, int folderId, string name) {
            return base.Channel.GetSuggestedNameById(repositoryName, folderId, name);
        }
        
        public System.Threading.Tasks.Task<OPStringResult> GetSuggestedNameByIdAsync(string repositoryName, int folderId, string name) {
            return base.Channel.GetSuggestedNameByIdAsync(repositoryName, folderId, name);
        }
        
        public OPListingResult RetrieveEntryListing(string repositoryName, int entryId, string[] columns) {
            return base.Channel.RetrieveEntryListing(repositoryName, entryId, columns);
        }
        
        public System.Threading.Tasks.Task<OPListingResult> RetrieveEntryListingAsync(string repositoryName, int entryId, string[] columns) {
            return base.Channel.RetrieveEntryListingAsync(repositoryName, entryId, columns);
        }
        
        public OPListingResult RetrieveUserAreaListing(string repositoryName, string userAreaName, string[] columns) {
            return base.Channel.RetrieveUserAreaListing(repositoryName, userAreaName, columns);
        }
        
        public System.Threading.Tasks.Task<OPListingResult> RetrieveUserAreaListingAsync(string repositoryName, string userAreaName, string[] columns) {
            return base.Channel.RetrieveUserAreaListingAsync(repositoryName, userAreaName, columns);
        }
        
        public OPListingResult RetrieveSearchListing(string repositoryName, string term, string[] columns) {
            return base.Channel.RetrieveSearchListing(repositoryName, term, columns);
        }
        
        public System.Threading.Tasks.Task<OPListingResult> RetrieveSearchListingAsync(string repositoryName, string term, string[] columns) {
            return base.Channel.RetrieveSearchListingAsync(repositoryName, term, columns);
        }
        
        public OPListingResult RetrieveSingleEntry(string repositoryName, int entryId, string[] columns) {
            return base.Channel.RetrieveSingleEntry(repositoryName, entryId, columns);
        }
        
        public System.Threading.Tasks.Task<OPListingResult> RetrieveSingleEntryAsync(string repositoryName, int entryId, string[] columns) {
            return base.Channel.RetrieveSingleEntryAsync(repositoryName, entryId, columns);
        }
        
        public OPDataResultOfArrayOfOPVolume RetrieveWriteableVolumes(string repositoryName) {
            return base.Channel.RetrieveWriteableVolumes(repositoryName);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPVolume> RetrieveWriteableVolumesAsync(string repositoryName) {
            return base.Channel.RetrieveWriteableVolumesAsync(repositoryName);
        }
        
        public OPDataResultOfArrayOfOPClassificationLevel RetrieveClassifcationLevels(string repositoryName) {
            return base.Channel.RetrieveClassifcationLevels(repositoryName);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPClassificationLevel> RetrieveClassifcationLevelsAsync(string repositoryName) {
            return base.Channel.RetrieveClassifcationLevelsAsync(repositoryName);
        }
        
        public OPDataResultOfArrayOfOPAuditReason RetrieveAuditReasons(string repositoryName) {
            return base.Channel.RetrieveAuditReasons(repositoryName);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPAuditReason> RetrieveAuditReasonsAsync(string repositoryName) {
            return base.Channel.RetrieveAuditReasonsAsync(repositoryName);
        }
        
        public OPDataResultOfArrayOfOPTemplate RetrieveAllTemplates(string repositoryName) {
            return base.Channel.RetrieveAllTemplates(repositoryName);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPTemplate> RetrieveAllTemplatesAsync(string repositoryName) {
            return base.Channel.RetrieveAllTemplatesAsync(repositoryName);
        }
        
        public OPDataResultOfArrayOfOPField RetrieveAllFields(string repositoryName) {
            return base.Channel.RetrieveAllFields(repositoryName);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPField> RetrieveAllFieldsAsync(string repositoryName) {
            return base.Channel.RetrieveAllFieldsAsync(repositoryName);
        }
        
        public OPDataResultOfArrayOfOPTag RetrieveAllTags(string repositoryName) {
            return base.Channel.RetrieveAllTags(repositoryName);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPTag> RetrieveAllTagsAsync(string repositoryName) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.RetrieveAllTags(repositoryName));
        }
        
        public OPDataResultOfArrayOfOPMetadataLocalizedName GetAllTemplateLocalizedNames(string repositoryName) {
            return base.Channel.GetAllTemplateLocalizedNames(repositoryName);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPMetadataLocalizedName> GetAllTemplateLocalizedNamesAsync(string repositoryName) {
            return base.Channel.GetAllTemplateLocalizedNamesAsync(repositoryName);
        }
        
        public OPDataResultOfArrayOfOPMetadataLocalizedName GetAllFieldLocalizedNames(string repositoryName) {
            return base.Channel.GetAllFieldLocalizedNames(repositoryName);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPMetadataLocalizedName> GetAllFieldLocalizedNamesAsync(string repositoryName) {
            return base.Channel.GetAllFieldLocalizedNamesAsync(repositoryName);
        }
        
        public OPDataResultOfArrayOfOPMetadataLocalizedName GetAllTagLocalizedNames(string repositoryName) {
            return base.Channel.GetAllTagLocalizedNames(repositoryName);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPMetadataLocalizedName> GetAllTagLocalizedNamesAsync(string repositoryName) {
            return base.Channel.GetAllTagLocalizedNamesAsync(repositoryName);
        }
        
        public OPDataResultOfArrayOfOPOutlookFieldMap GetEmailFieldMap(string repositoryName, string[] fieldsNames) {
            return base.Channel.GetEmailFieldMap(repositoryName, fieldsNames);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPOutlookFieldMap> GetEmailFieldMapAsync(string repositoryName, string[] fieldsNames) {
            return base.Channel.GetEmailFieldMapAsync(repositoryName, fieldsNames);
        }
        
        public OPResult Lock(string repositoryName, int entryId) {
            return base.Channel.Lock(repositoryName, entryId);
        }
        
        public System.Threading.Tasks.Task<OPResult> LockAsync(string repositoryName, int entryId) {
            return base.Channel.LockAsync(repositoryName, entryId);
        }
        
        public OPResult Unlock(string repositoryName, int entryId) {
            return base.Channel.Unlock(repositoryName, entryId);
        }
        
        public System.Threading.Tasks.Task<OPResult> UnlockAsync(string repositoryName, int entryId) {
            return base.Channel.UnlockAsync(repositoryName, entryId);
        }
        
        public OPResult DisposeEntry(string repositoryName, int entryId) {
            return base.Channel.DisposeEntry(repositoryName, entryId);
        }
        
        public System.Threading.Tasks.Task<OPResult> DisposeEntryAsync(string repositoryName, int entryId) {
            return base.Channel.DisposeEntryAsync(repositoryName, entryId);
        }
        
        public OPPLockDataResult PersistentLock(string repositoryName, int entryId, string comment) {
            return base.Channel.PersistentLock(repositoryName, entryId, comment);
        }
        
        public System.Threading.Tasks.Task<OPPLockDataResult> PersistentLockAsync(string repositoryName, int entryId, string comment) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.PersistentLock(repositoryName, entryId, comment));
        }
        
        public OPDataResultOfOPTag CreateNewTag(string repositoryName, string tagName, string tagDescription) {
            return base.Channel.CreateNewTag(repositoryName, tagName, tagDescription);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfOPTag> CreateNewTagAsync(string repositoryName, string tagName, string tagDescription) {
            return base.Channel.CreateNewTagAsync(repositoryName, tagName, tagDescription);
        }
        
        public OPResult PersistentUnlock(string repositoryName, int entryId, bool checkin) {
            return base.Channel.PersistentUnlock(repositoryName, entryId, checkin);
        }
        
        public System.Threading.Tasks.Task<OPResult> PersistentUnlockAsync(string repositoryName, int entryId, bool checkin) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.PersistentUnlock(repositoryName, entryId, checkin));
        }
        
        public OPDataResultOfArrayOfOPEntryLink GetEntryLinks(string repositoryName, int entryId) {
            return base.Channel.GetEntryLinks(repositoryName, entryId);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPEntryLink> GetEntryLinksAsync(string repositoryName, int entryId) {
            return base.Channel.GetEntryLinksAsync(repositoryName, entryId);
        }
        
        public OPDataResultOfArrayOfOPVersionGroup GetGroupedVersions(string repositoryName, int entryId) {
            return base.Channel.GetGroupedVersions(repositoryName, entryId);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPVersionGroup> GetGroupedVersionsAsync(string repositoryName, int entryId) {
            return base.Channel.GetGroupedVersionsAsync(repositoryName, entryId);
        }
        
        public OPResult PutUnderVersionGroup(string repositoryName, int entryId, OPNewVersionGroupOptions options) {
            return base.Channel.PutUnderVersionGroup(repositoryName, entryId, options);
        }
        
        public System.Threading.Tasks.Task<OPResult> PutUnderVersionGroupAsync(string repositoryName, int entryId, OPNewVersionGroupOptions options) {
            return base.Channel.PutUnderVersionGroupAsync(repositoryName, entryId, options);
        }
        
        public OPResult CheckOut(string repositoryName, int entryId) {
            return base.Channel.CheckOut(repositoryName, entryId);
        }
        
        public System.Threading.Tasks.Task<OPResult> CheckOutAsync(string repositoryName, int entryId) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.CheckOut(repositoryName, entryId));
        }
        
        public OPResult UndoCheckout(string repositoryName, int entryId) {
            return base.Channel.UndoCheckout(repositoryName, entryId);
        }
        
        public System.Threading.Tasks.Task<OPResult> UndoCheckoutAsync(string repositoryName, int entryId) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.UndoCheckout(repositoryName, entryId));
        }
        
        public OPResult RevertToVersion(string repositoryName, int entryId, int version) {
            return base.Channel.RevertToVersion(repositoryName, entryId, version);
        }
        
        public System.Threading.Tasks.Task<OPResult> RevertToVersionAsync(string repositoryName, int entryId, int version) {
            return base.Channel.RevertToVersionAsync(repositoryName, entryId, version);
        }
        
        public OPResult PutUnderVersionControl(string repositoryName, int entryId, OPNewVersionOptions options) {
            return base.Channel.PutUnderVersionControl(repositoryName, entryId, options);
        }
        
        public System.Threading.Tasks.Task<OPResult> PutUnderVersionControlAsync(string repositoryName, int entryId, OPNewVersionOptions options) {
            return base.Channel.PutUnderVersionControlAsync(repositoryName, entryId, options);
        }
        
        public OPResult CheckIn(string repositoryName, int entryId, OPNewVersionOptions options) {
            return base.Channel.CheckIn(repositoryName, entryId, options);
        }
        
        public System.Threading.Tasks.Task<OPResult> CheckInAsync(string repositoryName, int entryId, OPNewVersionOptions options) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.CheckIn(repositoryName, entryId, options));
        }
        
        public OPResult SetVersionComment(string repositoryName, int entryId, string comment) {
            return base.Channel.SetVersionComment(repositoryName, entryId, comment);
        }
        
        public System.Threading.Tasks.Task<OPResult> SetVersionCommentAsync(string repositoryName, int entryId, string comment) {
            return base.Channel.SetVersionCommentAsync(repositoryName, entryId, comment);
        }
        
        public OPResult UpdateDocumentVersion(string repositoryName, int entryId, int version, OPVersionDetails details) {
            return base.Channel.UpdateDocumentVersion(repositoryName, entryId, version, details);
        }
        
        public System.Threading.Tasks.Task<OPResult> UpdateDocumentVersionAsync(string repositoryName, int entryId, int version, OPVersionDetails details) {
            return base.Channel.UpdateDocumentVersionAsync(repositoryName, entryId, version, details);
        }
        
        public OPResult UpdateEntryClassificationLevel(string repositoryName, int entryId, int clsLevel) {
            return base.Channel.UpdateEntryClassificationLevel(repositoryName, entryId, clsLevel);
        }
        
        public System.Threading.Tasks.Task<OPResult> UpdateEntryClassificationLevelAsync(string repositoryName, int entryId, int clsLevel) {
            return base.Channel.UpdateEntryClassificationLevelAsync(repositoryName, entryId, clsLevel);
        }
        
        public OPDataResultOfOPDocumentVersion GetDocumentVersion(string repositoryName, int entryId, int version) {
            return base.Channel.GetDocumentVersion(repositoryName, entryId, version);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfOPDocumentVersion> GetDocumentVersionAsync(string repositoryName, int entryId, int version) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetDocumentVersion(repositoryName, entryId, version));
        }
        
        public OPResult DeleteVersion(string repositoryName, int entryId, int version) {
            return base.Channel.DeleteVersion(repositoryName, entryId, version);
        }
        
        public System.Threading.Tasks.Task<OPResult> DeleteVersionAsync(string repositoryName, int entryId, int version) {
            return base.Channel.DeleteVersionAsync(repositoryName, entryId, version);
        }
        
        public OPDataResultOfOPVersionHistory RetrieveVersionHistory(string repositoryName, int entryId) {
            return base.Channel.RetrieveVersionHistory(repositoryName, entryId);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfOPVersionHistory> RetrieveVersionHistoryAsync(string repositoryName, int entryId) {
            return base.Channel.RetrieveVersionHistoryAsync(repositoryName, entryId);
        }
        
        public OPDataResultOfOPDocumentVersionDifferences GetVersionDiff(string repositoryName, int entryId, int version1, int version2) {
            return base.Channel.GetVersionDiff(repositoryName, entryId, version1, version2);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfOPDocumentVersionDifferences> GetVersionDiffAsync(string repositoryName, int entryId, int version1, int version2) {
            return base.Channel.GetVersionDiffAsync(repositoryName, entryId, version1, version2);
        }
        
        public OPMetadataResult GetEntryMetadata(string repositoryName, int entryId) {
            return base.Channel.GetEntryMetadata(repositoryName, entryId);
        }
        
        public System.Threading.Tasks.Task<OPMetadataResult> GetEntryMetadataAsync(string repositoryName, int entryId) {
            return base.Channel.GetEntryMetadataAsync(repositoryName, entryId);
        }
        
        public OPMetadataResult SetEntryMetadata(string repositoryName, int entryId, OPMetadataValue metadata) {
            return base.Channel.SetEntryMetadata(repositoryName, entryId, metadata);
        }
        
        public System.Threading.Tasks.Task<OPMetadataResult> SetEntryMetadataAsync(string repositoryName, int entryId, OPMetadataValue metadata) {
            return base.Channel.SetEntryMetadataAsync(repositoryName, entryId, metadata);
        }
        
        public OPTemplateResult GetFullTemplate(string repositoryName, int templateId, int maxListCount) {
            return base.Channel.GetFullTemplate(repositoryName, templateId, maxListCount);
        }
        
        public System.Threading.Tasks.Task<OPTemplateResult> GetFullTemplateAsync(string repositoryName, int templateId, int maxListCount) {
            return base.Channel.GetFullTemplateAsync(repositoryName, templateId, maxListCount);
        }
        
        public OPDataResultOfArrayOfOPFieldValue GetFormFieldsNeedUpdate(string repositoryName, int templateId, bool firstLoadOrTemplateChange, OPFieldValue[] fieldData, OPFieldValue fieldDatum) {
            return base.Channel.GetFormFieldsNeedUpdate(repositoryName, templateId, firstLoadOrTemplateChange, fieldData, fieldDatum);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPFieldValue> GetFormFieldsNeedUpdateAsync(string repositoryName, int templateId, bool firstLoadOrTemplateChange, OPFieldValue[] fieldData, OPFieldValue fieldDatum) {
            return base.Channel.GetFormFieldsNeedUpdateAsync(repositoryName, templateId, firstLoadOrTemplateChange, fieldData, fieldDatum);
        }
        
        public OPTemplateResult GetTemplateByName(string repositoryName, string templateName) {
            return base.Channel.GetTemplateByName(repositoryName, templateName);
        }
        
        public System.Threading.Tasks.Task<OPTemplateResult> GetTemplateByNameAsync(string repositoryName, string templateName) {
            return base.Channel.GetTemplateByNameAsync(repositoryName, templateName);
        }
        
        public OPDataResultOfArrayOfOPField GetFieldsByName(string repositoryName, string[] fieldsName, int maxListCount) {
            return base.Channel.GetFieldsByName(repositoryName, fieldsName, maxListCount);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPField> GetFieldsByNameAsync(string repositoryName, string[] fieldsName, int maxListCount) {
            return base.Channel.GetFieldsByNameAsync(repositoryName, fieldsName, maxListCount);
        }
        
        public OPDataResultOfArrayOfOPTag GetTagsByName(string repositoryName, string[] tagsName) {
            return base.Channel.GetTagsByName(repositoryName, tagsName);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPTag> GetTagsByNameAsync(string repositoryName, string[] tagsName) {
            return base.Channel.GetTagsByNameAsync(repositoryName, tagsName);
        }
        
        public OPExportResult ExportDocument(string repositoryName, int docId, OPElectDocExportRange range, OPAuditReason reason) {
            return base.Channel.ExportDocument(repositoryName, docId, range, reason);
        }
        
        public System.Threading.Tasks.Task<OPExportResult> ExportDocumentAsync(string repositoryName, int docId, OPElectDocExportRange range, OPAuditReason reason) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.ExportDocument(repositoryName, docId, range, reason));
        }
        
        public OPExportResult ExportDocumentVersion(string repositoryName, int docId, int version, OPElectDocExportRange range, OPAuditReason reason) {
            return base.Channel.ExportDocumentVersion(repositoryName, docId, version, range, reason);
        }
        
        public System.Threading.Tasks.Task<OPExportResult> ExportDocumentVersionAsync(string repositoryName, int docId, int version, OPElectDocExportRange range, OPAuditReason reason) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.ExportDocumentVersion(repositoryName, docId, version, range, reason));
        }
        
        public OPDocImagesExportResult ExportDocumentImages(string repositoryName, int docId, OPDocImagesExportRange range) {
            return base.Channel.ExportDocumentImages(repositoryName, docId, range);
        }
        
        public System.Threading.Tasks.Task<OPDocImagesExportResult> ExportDocumentImagesAsync(string repositoryName, int docId, OPDocImagesExportRange range) {
            return base.Channel.ExportDocumentImagesAsync(repositoryName, docId, range);
        }
        
        public OPElectImportResult ImportElectDocument(string repositoryName, int docId, OPElectDocImportData efile) {
            return base.Channel.ImportElectDocument(repositoryName, docId, efile);
        }
        
        public System.Threading.Tasks.Task<OPElectImportResult> ImportElectDocumentAsync(string repositoryName, int docId, OPElectDocImportData efile) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.ImportElectDocument(repositoryName, docId, efile));
        }
        
        public OPTextPageImportResult ImportTextPage(string repositoryName, int docId, OPTextPageImportData textPage) {
            return base.Channel.ImportTextPage(repositoryName, docId, textPage);
        }
        
        public System.Threading.Tasks.Task<OPTextPageImportResult> ImportTextPageAsync(string repositoryName, int docId, OPTextPageImportData textPage) {
            return base.Channel.ImportTextPageAsync(repositoryName, docId, textPage);
        }
        
        public OPFileImportResult ImportFile(string repositoryName, OPFileImportData importData) {
            return base.Channel.ImportFile(repositoryName, importData);
        }
        
        public System.Threading.Tasks.Task<OPFileImportResult> ImportFileAsync(string repositoryName, OPFileImportData importData) {
            return base.Channel.ImportFileAsync(repositoryName, importData);
        }
        
        public OPResult RefreshImportFileStatus(string repositoryName, OPFileImportStatus status) {
            return base.Channel.RefreshImportFileStatus(repositoryName, status);
        }
        
        public System.Threading.Tasks.Task<OPResult> RefreshImportFileStatusAsync(string repositoryName, OPFileImportStatus status) {
            return base.Channel.RefreshImportFileStatusAsync(repositoryName, status);
        }
        
        public OPResult CancelImport(string repositoryName, string importToken) {
            return base.Channel.CancelImport(repositoryName, importToken);
        }
        
        public System.Threading.Tasks.Task<OPResult> CancelImportAsync(string repositoryName, string importToken) {
            return base.Channel.CancelImportAsync(repositoryName, importToken);
        }
        
        public OPTextExtractionResult TextExtraction(string repositoryName, int docId, OPTextExtractionData txtExtraction) {
            return base.Channel.TextExtraction(repositoryName, docId, txtExtraction);
        }
        
        public System.Threading.Tasks.Task<OPTextExtractionResult> TextExtractionAsync(string repositoryName, int docId, OPTextExtractionData txtExtraction) {
            return base.Channel.TextExtractionAsync(repositoryName, docId, txtExtraction);
        }
        
        public OPDocImportResult ImportDocument(string repositoryName, int docId, OPDocImportData doc) {
            return base.Channel.ImportDocument(repositoryName, docId, doc);
        }
        
        public System.Threading.Tasks.Task<OPDocImportResult> ImportDocumentAsync(string repositoryName, int docId, OPDocImportData doc) {
            return base.Channel.ImportDocumentAsync(repositoryName, docId, doc);
        }
        
        public OPOCRedDocImportResult ImportOCRedDocument(string repositoryName, int docId, int pageId, OPOCRedDocImportData ocredDoc) {
            return base.Channel.ImportOCRedDocument(repositoryName, docId, pageId, ocredDoc);
        }
        
        public System.Threading.Tasks.Task<OPOCRedDocImportResult> ImportOCRedDocumentAsync(string repositoryName, int docId, int pageId, OPOCRedDocImportData ocredDoc) {
            return base.Channel.ImportOCRedDocumentAsync(repositoryName, docId, pageId, ocredDoc);
        }
        
        public OPPDFImportResult ImportPDFDocument(string repositoryName, int docId, OPPDFImportData pdfDoc) {
            return base.Channel.ImportPDFDocument(repositoryName, docId, pdfDoc);
        }
        
        public System.Threading.Tasks.Task<OPPDFImportResult> ImportPDFDocumentAsync(string repositoryName, int docId, OPPDFImportData pdfDoc) {
            return base.Channel.ImportPDFDocumentAsync(repositoryName, docId, pdfDoc);
        }
        
        public OPSecurityResult RetrieveEntrySecurity(string repositoryName, int docId) {
            return base.Channel.RetrieveEntrySecurity(repositoryName, docId);
        }
        
        public System.Threading.Tasks.Task<OPSecurityResult> RetrieveEntrySecurityAsync(string repositoryName, int docId) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.RetrieveEntrySecurity(repositoryName, docId));
        }
        
        public OPDataResultOfOPDocSigArguments GetManifest(string repositoryName, OPDocSigArguments sigArgs) {
            return base.Channel.GetManifest(repositoryName, sigArgs);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfOPDocSigArguments> GetManifestAsync(string repositoryName, OPDocSigArguments sigArgs) {
            return base.Channel.GetManifestAsync(repositoryName, sigArgs);
        }
        
        public OPDataResultOfArrayOfByte GetManifestData(string repositoryName, int entryId) {
            return base.Channel.GetManifestData(repositoryName, entryId);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfByte> GetManifestDataAsync(string repositoryName, int entryId) {
            return base.Channel.GetManifestDataAsync(repositoryName, entryId);
        }
        
        public OPResult SignDocument(string repositoryName, OPDocSigArguments signature) {
            return base.Channel.SignDocument(repositoryName, signature);
        }
        
        public System.Threading.Tasks.Task<OPResult> SignDocumentAsync(string repositoryName, OPDocSigArguments signature) {
            return base.Channel.SignDocumentAsync(repositoryName, signature);
        }
        
        public OPResult SignDocumentEx(string repositoryName, OPDocSigArguments signature) {
            return base.Channel.SignDocumentEx(repositoryName, signature);
        }
        
        public System.Threading.Tasks.Task<OPResult> SignDocumentExAsync(string repositoryName, OPDocSigArguments signature) {
            return base.Channel.SignDocumentExAsync(repositoryName, signature);
        }
        
        public OPDataResultOfArrayOfOPSigDelete DeleteSignatures(string repositoryName, int entryId, int[] sigIDs, bool invalidateCounterSigs) {
            return base.Channel.DeleteSignatures(repositoryName, entryId, sigIDs, invalidateCounterSigs);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPSigDelete> DeleteSignaturesAsync(string repositoryName, int entryId, int[] sigIDs, bool invalidateCounterSigs) {
            return base.Channel.DeleteSignaturesAsync(repositoryName, entryId, sigIDs, invalidateCounterSigs);
        }
        
        public OPDataResultOfArrayOfOPSigVerification VerifySignatures(string repositoryName, int docId, int[] sigIDs, bool compareToLatestVersion) {
            return base.Channel.VerifySignatures(repositoryName, docId, sigIDs, compareToLatestVersion);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPSigVerification> VerifySignaturesAsync(string repositoryName, int docId, int[] sigIDs, bool compareToLatestVersion) {
            return base.Channel.VerifySignaturesAsync(repositoryName, docId, sigIDs, compareToLatestVersion);
        }
        
        public OPDataResultOfArrayOfOPDocumentSignature GetSignatures(string repositoryName, int entryId) {
            return base.Channel.GetSignatures(repositoryName, entryId);
        }
        
        public System.Threading.Tasks.Task<OPDataResultOfArrayOfOPDocumentSignature> GetSignaturesAsync(string repositoryName, int entryId) {
            return base.Channel.GetSignaturesAsync(repositoryName, entryId);
        }
    }
}
