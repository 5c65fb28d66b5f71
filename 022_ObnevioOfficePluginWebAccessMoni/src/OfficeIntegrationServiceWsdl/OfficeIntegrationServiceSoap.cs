namespace Obnevio.OfficePlugin.WebAccess.Monitor.OfficeIntegrationServiceWsdl {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/", ConfigurationName="OfficeIntegrationServiceWsdl.OfficeIntegrationServiceSoap")]
    public interface OfficeIntegrationServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/Authenticate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        AuthenticationResult Authenticate(string repository, AuthenticationOptions authOpt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/Authenticate", ReplyAction="*")]
        System.Threading.Tasks.Task<AuthenticationResult> AuthenticateAsync(string repository, AuthenticationOptions authOpt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/Login", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        AuthenticationResult Login(string repositoryName, string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/Login", ReplyAction="*")]
        System.Threading.Tasks.Task<AuthenticationResult> LoginAsync(string repositoryName, string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/LoginEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        AuthenticationResult LoginEx(string repositoryName, string userName, string password, int utcOffset, int dstOffset, string language);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/LoginEx", ReplyAction="*")]
        System.Threading.Tasks.Task<AuthenticationResult> LoginExAsync(string repositoryName, string userName, string password, int utcOffset, int dstOffset, string language);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/IsConnectionAvailable", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult IsConnectionAvailable(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/IsConnectionAvailable", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> IsConnectionAvailableAsync(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/Logout", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult Logout(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/Logout", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> LogoutAsync(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveRepositories", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfString RetrieveRepositories();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveRepositories", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfString> RetrieveRepositoriesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetSettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        ConnectionSettingsResult GetSettings(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<ConnectionSettingsResult> GetSettingsAsync(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetSetting", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfString GetSetting(string repositoryName, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetSetting", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfString> GetSettingAsync(string repositoryName, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/SaveSetting", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult SaveSetting(string repositoryName, string key, string v);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/SaveSetting", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> SaveSettingAsync(string repositoryName, string key, string v);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetDocumentContents", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        GetDocumentContentsResponse GetDocumentContents(GetDocumentContentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetDocumentContents", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDocumentContentsResponse> GetDocumentContentsAsync(GetDocumentContentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/SetDocumentContents", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        SetDocumentContentsResponse SetDocumentContents(SetDocumentContentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/SetDocumentContents", ReplyAction="*")]
        System.Threading.Tasks.Task<SetDocumentContentsResponse> SetDocumentContentsAsync(SetDocumentContentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CreateEntry", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPEntryResult CreateEntry(string repositoryName, OPEntry entry, OPCreateEntryOptions options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CreateEntry", ReplyAction="*")]
        System.Threading.Tasks.Task<OPEntryResult> CreateEntryAsync(string repositoryName, OPEntry entry, OPCreateEntryOptions options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetEntryById", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPEntryResult GetEntryById(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetEntryById", ReplyAction="*")]
        System.Threading.Tasks.Task<OPEntryResult> GetEntryByIdAsync(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetEntryByPath", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPEntryResult GetEntryByPath(string repositoryName, string entryPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetEntryByPath", ReplyAction="*")]
        System.Threading.Tasks.Task<OPEntryResult> GetEntryByPathAsync(string repositoryName, string entryPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CopyEntry", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPEntryResult CopyEntry(string repositoryName, string origPath, string destPath, string newName, int options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CopyEntry", ReplyAction="*")]
        System.Threading.Tasks.Task<OPEntryResult> CopyEntryAsync(string repositoryName, string origPath, string destPath, string newName, int options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/MoveEntryTo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPEntryResult MoveEntryTo(string repositoryName, string origPath, string destPath, string newName, int options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/MoveEntryTo", ReplyAction="*")]
        System.Threading.Tasks.Task<OPEntryResult> MoveEntryToAsync(string repositoryName, string origPath, string destPath, string newName, int options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/DeleteEntryById", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult DeleteEntryById(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/DeleteEntryById", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> DeleteEntryByIdAsync(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CreateEntryLink", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult CreateEntryLink(string repositoryName, int entryId, int extEntryId, int linkId, bool isSource);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CreateEntryLink", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> CreateEntryLinkAsync(string repositoryName, int entryId, int extEntryId, int linkId, bool isSource);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetSuggestedName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPStringResult GetSuggestedName(string repositoryName, string folderPath, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetSuggestedName", ReplyAction="*")]
        System.Threading.Tasks.Task<OPStringResult> GetSuggestedNameAsync(string repositoryName, string folderPath, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetSuggestedNameById", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPStringResult GetSuggestedNameById(string repositoryName, int folderId, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetSuggestedNameById", ReplyAction="*")]
        System.Threading.Tasks.Task<OPStringResult> GetSuggestedNameByIdAsync(string repositoryName, int folderId, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveEntryListing", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPListingResult RetrieveEntryListing(string repositoryName, int entryId, string[] columns);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveEntryListing", ReplyAction="*")]
        System.Threading.Tasks.Task<OPListingResult> RetrieveEntryListingAsync(string repositoryName, int entryId, string[] columns);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveUserAreaListing", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPListingResult RetrieveUserAreaListing(string repositoryName, string userAreaName, string[] columns);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveUserAreaListing", ReplyAction="*")]
        System.Threading.Tasks.Task<OPListingResult> RetrieveUserAreaListingAsync(string repositoryName, string userAreaName, string[] columns);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveSearchListing", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPListingResult RetrieveSearchListing(string repositoryName, string term, string[] columns);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveSearchListing", ReplyAction="*")]
        System.Threading.Tasks.Task<OPListingResult> RetrieveSearchListingAsync(string repositoryName, string term, string[] columns);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveSingleEntry", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPListingResult RetrieveSingleEntry(string repositoryName, int entryId, string[] columns);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveSingleEntry", ReplyAction="*")]
        System.Threading.Tasks.Task<OPListingResult> RetrieveSingleEntryAsync(string repositoryName, int entryId, string[] columns);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveWriteableVolumes", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPVolume RetrieveWriteableVolumes(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveWriteableVolumes", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPVolume> RetrieveWriteableVolumesAsync(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveClassifcationLevels", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPClassificationLevel RetrieveClassifcationLevels(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveClassifcationLevels", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPClassificationLevel> RetrieveClassifcationLevelsAsync(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveAuditReasons", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPAuditReason RetrieveAuditReasons(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveAuditReasons", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPAuditReason> RetrieveAuditReasonsAsync(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveAllTemplates", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPTemplate RetrieveAllTemplates(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveAllTemplates", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPTemplate> RetrieveAllTemplatesAsync(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveAllFields", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPField RetrieveAllFields(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveAllFields", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPField> RetrieveAllFieldsAsync(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveAllTags", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPTag RetrieveAllTags(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveAllTags", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPTag> RetrieveAllTagsAsync(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetAllTemplateLocalizedNames", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPMetadataLocalizedName GetAllTemplateLocalizedNames(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetAllTemplateLocalizedNames", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPMetadataLocalizedName> GetAllTemplateLocalizedNamesAsync(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetAllFieldLocalizedNames", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPMetadataLocalizedName GetAllFieldLocalizedNames(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetAllFieldLocalizedNames", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPMetadataLocalizedName> GetAllFieldLocalizedNamesAsync(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetAllTagLocalizedNames", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPMetadataLocalizedName GetAllTagLocalizedNames(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetAllTagLocalizedNames", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPMetadataLocalizedName> GetAllTagLocalizedNamesAsync(string repositoryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetEmailFieldMap", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPOutlookFieldMap GetEmailFieldMap(string repositoryName, string[] fieldsNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetEmailFieldMap", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPOutlookFieldMap> GetEmailFieldMapAsync(string repositoryName, string[] fieldsNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/Lock", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult Lock(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/Lock", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> LockAsync(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/Unlock", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult Unlock(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/Unlock", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> UnlockAsync(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/DisposeEntry", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult DisposeEntry(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/DisposeEntry", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> DisposeEntryAsync(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/PersistentLock", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPPLockDataResult PersistentLock(string repositoryName, int entryId, string comment);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/PersistentLock", ReplyAction="*")]
        System.Threading.Tasks.Task<OPPLockDataResult> PersistentLockAsync(string repositoryName, int entryId, string comment);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CreateNewTag", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfOPTag CreateNewTag(string repositoryName, string tagName, string tagDescription);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CreateNewTag", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfOPTag> CreateNewTagAsync(string repositoryName, string tagName, string tagDescription);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/PersistentUnlock", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult PersistentUnlock(string repositoryName, int entryId, bool checkin);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/PersistentUnlock", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> PersistentUnlockAsync(string repositoryName, int entryId, bool checkin);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetEntryLinks", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPEntryLink GetEntryLinks(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetEntryLinks", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPEntryLink> GetEntryLinksAsync(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetGroupedVersions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPVersionGroup GetGroupedVersions(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetGroupedVersions", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPVersionGroup> GetGroupedVersionsAsync(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/PutUnderVersionGroup", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult PutUnderVersionGroup(string repositoryName, int entryId, OPNewVersionGroupOptions options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/PutUnderVersionGroup", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> PutUnderVersionGroupAsync(string repositoryName, int entryId, OPNewVersionGroupOptions options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CheckOut", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult CheckOut(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CheckOut", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> CheckOutAsync(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/UndoCheckout", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult UndoCheckout(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/UndoCheckout", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> UndoCheckoutAsync(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RevertToVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult RevertToVersion(string repositoryName, int entryId, int version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RevertToVersion", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> RevertToVersionAsync(string repositoryName, int entryId, int version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/PutUnderVersionControl", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult PutUnderVersionControl(string repositoryName, int entryId, OPNewVersionOptions options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/PutUnderVersionControl", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> PutUnderVersionControlAsync(string repositoryName, int entryId, OPNewVersionOptions options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CheckIn", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult CheckIn(string repositoryName, int entryId, OPNewVersionOptions options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CheckIn", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> CheckInAsync(string repositoryName, int entryId, OPNewVersionOptions options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/SetVersionComment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult SetVersionComment(string repositoryName, int entryId, string comment);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/SetVersionComment", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> SetVersionCommentAsync(string repositoryName, int entryId, string comment);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/UpdateDocumentVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult UpdateDocumentVersion(string repositoryName, int entryId, int version, OPVersionDetails details);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/UpdateDocumentVersion", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> UpdateDocumentVersionAsync(string repositoryName, int entryId, int version, OPVersionDetails details);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/UpdateEntryClassificationLevel", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult UpdateEntryClassificationLevel(string repositoryName, int entryId, int clsLevel);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/UpdateEntryClassificationLevel", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> UpdateEntryClassificationLevelAsync(string repositoryName, int entryId, int clsLevel);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetDocumentVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfOPDocumentVersion GetDocumentVersion(string repositoryName, int entryId, int version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetDocumentVersion", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfOPDocumentVersion> GetDocumentVersionAsync(string repositoryName, int entryId, int version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/DeleteVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult DeleteVersion(string repositoryName, int entryId, int version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/DeleteVersion", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> DeleteVersionAsync(string repositoryName, int entryId, int version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveVersionHistory", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfOPVersionHistory RetrieveVersionHistory(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveVersionHistory", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfOPVersionHistory> RetrieveVersionHistoryAsync(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetVersionDiff", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfOPDocumentVersionDifferences GetVersionDiff(string repositoryName, int entryId, int version1, int version2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetVersionDiff", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfOPDocumentVersionDifferences> GetVersionDiffAsync(string repositoryName, int entryId, int version1, int version2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetEntryMetadata", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPMetadataResult GetEntryMetadata(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetEntryMetadata", ReplyAction="*")]
        System.Threading.Tasks.Task<OPMetadataResult> GetEntryMetadataAsync(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/SetEntryMetadata", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPMetadataResult SetEntryMetadata(string repositoryName, int entryId, OPMetadataValue metadata);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/SetEntryMetadata", ReplyAction="*")]
        System.Threading.Tasks.Task<OPMetadataResult> SetEntryMetadataAsync(string repositoryName, int entryId, OPMetadataValue metadata);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetFullTemplate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPTemplateResult GetFullTemplate(string repositoryName, int templateId, int maxListCount);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetFullTemplate", ReplyAction="*")]
        System.Threading.Tasks.Task<OPTemplateResult> GetFullTemplateAsync(string repositoryName, int templateId, int maxListCount);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetFormFieldsNeedUpdate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPFieldValue GetFormFieldsNeedUpdate(string repositoryName, int templateId, bool firstLoadOrTemplateChange, OPFieldValue[] fieldData, OPFieldValue fieldDatum);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetFormFieldsNeedUpdate", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPFieldValue> GetFormFieldsNeedUpdateAsync(string repositoryName, int templateId, bool firstLoadOrTemplateChange, OPFieldValue[] fieldData, OPFieldValue fieldDatum);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetTemplateByName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPTemplateResult GetTemplateByName(string repositoryName, string templateName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetTemplateByName", ReplyAction="*")]
        System.Threading.Tasks.Task<OPTemplateResult> GetTemplateByNameAsync(string repositoryName, string templateName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetFieldsByName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPField GetFieldsByName(string repositoryName, string[] fieldsName, int maxListCount);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetFieldsByName", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPField> GetFieldsByNameAsync(string repositoryName, string[] fieldsName, int maxListCount);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetTagsByName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPTag GetTagsByName(string repositoryName, string[] tagsName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetTagsByName", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPTag> GetTagsByNameAsync(string repositoryName, string[] tagsName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ExportDocument", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPExportResult ExportDocument(string repositoryName, int docId, OPElectDocExportRange range, OPAuditReason reason);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ExportDocument", ReplyAction="*")]
        System.Threading.Tasks.Task<OPExportResult> ExportDocumentAsync(string repositoryName, int docId, OPElectDocExportRange range, OPAuditReason reason);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ExportDocumentVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPExportResult ExportDocumentVersion(string repositoryName, int docId, int version, OPElectDocExportRange range, OPAuditReason reason);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ExportDocumentVersion", ReplyAction="*")]
        System.Threading.Tasks.Task<OPExportResult> ExportDocumentVersionAsync(string repositoryName, int docId, int version, OPElectDocExportRange range, OPAuditReason reason);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ExportDocumentImages", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDocImagesExportResult ExportDocumentImages(string repositoryName, int docId, OPDocImagesExportRange range);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ExportDocumentImages", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDocImagesExportResult> ExportDocumentImagesAsync(string repositoryName, int docId, OPDocImagesExportRange range);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ImportElectDocument", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPElectImportResult ImportElectDocument(string repositoryName, int docId, OPElectDocImportData efile);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ImportElectDocument", ReplyAction="*")]
        System.Threading.Tasks.Task<OPElectImportResult> ImportElectDocumentAsync(string repositoryName, int docId, OPElectDocImportData efile);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ImportTextPage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPTextPageImportResult ImportTextPage(string repositoryName, int docId, OPTextPageImportData textPage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ImportTextPage", ReplyAction="*")]
        System.Threading.Tasks.Task<OPTextPageImportResult> ImportTextPageAsync(string repositoryName, int docId, OPTextPageImportData textPage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ImportFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPFileImportResult ImportFile(string repositoryName, OPFileImportData importData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ImportFile", ReplyAction="*")]
        System.Threading.Tasks.Task<OPFileImportResult> ImportFileAsync(string repositoryName, OPFileImportData importData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RefreshImportFileStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult RefreshImportFileStatus(string repositoryName, OPFileImportStatus status);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RefreshImportFileStatus", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> RefreshImportFileStatusAsync(string repositoryName, OPFileImportStatus status);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CancelImport", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult CancelImport(string repositoryName, string importToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/CancelImport", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> CancelImportAsync(string repositoryName, string importToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/TextExtraction", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPTextExtractionResult TextExtraction(string repositoryName, int docId, OPTextExtractionData txtExtraction);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/TextExtraction", ReplyAction="*")]
        System.Threading.Tasks.Task<OPTextExtractionResult> TextExtractionAsync(string repositoryName, int docId, OPTextExtractionData txtExtraction);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ImportDocument", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDocImportResult ImportDocument(string repositoryName, int docId, OPDocImportData doc);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ImportDocument", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDocImportResult> ImportDocumentAsync(string repositoryName, int docId, OPDocImportData doc);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ImportOCRedDocument", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPOCRedDocImportResult ImportOCRedDocument(string repositoryName, int docId, int pageId, OPOCRedDocImportData ocredDoc);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ImportOCRedDocument", ReplyAction="*")]
        System.Threading.Tasks.Task<OPOCRedDocImportResult> ImportOCRedDocumentAsync(string repositoryName, int docId, int pageId, OPOCRedDocImportData ocredDoc);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ImportPDFDocument", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPPDFImportResult ImportPDFDocument(string repositoryName, int docId, OPPDFImportData pdfDoc);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/ImportPDFDocument", ReplyAction="*")]
        System.Threading.Tasks.Task<OPPDFImportResult> ImportPDFDocumentAsync(string repositoryName, int docId, OPPDFImportData pdfDoc);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveEntrySecurity", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPSecurityResult RetrieveEntrySecurity(string repositoryName, int docId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/RetrieveEntrySecurity", ReplyAction="*")]
        System.Threading.Tasks.Task<OPSecurityResult> RetrieveEntrySecurityAsync(string repositoryName, int docId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetManifest", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfOPDocSigArguments GetManifest(string repositoryName, OPDocSigArguments sigArgs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetManifest", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfOPDocSigArguments> GetManifestAsync(string repositoryName, OPDocSigArguments sigArgs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetManifestData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfByte GetManifestData(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetManifestData", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfByte> GetManifestDataAsync(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/SignDocument", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult SignDocument(string repositoryName, OPDocSigArguments signature);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/SignDocument", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> SignDocumentAsync(string repositoryName, OPDocSigArguments signature);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/SignDocumentEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPResult SignDocumentEx(string repositoryName, OPDocSigArguments signature);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/SignDocumentEx", ReplyAction="*")]
        System.Threading.Tasks.Task<OPResult> SignDocumentExAsync(string repositoryName, OPDocSigArguments signature);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/DeleteSignatures", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPSigDelete DeleteSignatures(string repositoryName, int entryId, int[] sigIDs, bool invalidateCounterSigs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/DeleteSignatures", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPSigDelete> DeleteSignaturesAsync(string repositoryName, int entryId, int[] sigIDs, bool invalidateCounterSigs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/VerifySignatures", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPSigVerification VerifySignatures(string repositoryName, int docId, int[] sigIDs, bool compareToLatestVersion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/VerifySignatures", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPSigVerification> VerifySignaturesAsync(string repositoryName, int docId, int[] sigIDs, bool compareToLatestVersion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetSignatures", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(OPEntryListing[]))]
        [System.ServiceModel.ServiceKnownType(typeof(OPColumnValue[]))]
        OPDataResultOfArrayOfOPDocumentSignature GetSignatures(string repositoryName, int entryId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.obnevio.com/webservices/webaccess8/GetSignatures", ReplyAction="*")]
        System.Threading.Tasks.Task<OPDataResultOfArrayOfOPDocumentSignature> GetSignaturesAsync(string repositoryName, int entryId);
    }
}
