namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="OfficeIntegrationServiceSoap", Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPEntryListing[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPColumnValue[]))]
    public class OfficeIntegrationService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback AuthenticateOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoginOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoginExOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsConnectionAvailableOperationCompleted;
        
        private System.Threading.SendOrPostCallback LogoutOperationCompleted;
        
        private System.Threading.SendOrPostCallback RetrieveRepositoriesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSettingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSettingOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveSettingOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetDocumentContentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetDocumentContentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateEntryOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEntryByIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEntryByPathOperationCompleted;
        
        private System.Threading.SendOrPostCallback CopyEntryOperationCompleted;
        
        private System.Threading.SendOrPostCallback MoveEntryToOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteEntryByIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateEntryLinkOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSuggestedNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSuggestedNameByIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback RetrieveEntryListingOperationCompleted;
        
        private System.Threading.SendOrPostCallback RetrieveUserAreaListingOperationCompleted;
        
        private System.Threading.SendOrPostCallback RetrieveSearchListingOperationCompleted;
        
        private System.Threading.SendOrPostCallback RetrieveSingleEntryOperationCompleted;
        
        private System.Threading.SendOrPostCallback RetrieveWriteableVolumesOperationCompleted;
        
        private System.Threading.SendOrPostCallback RetrieveClassifcationLevelsOperationCompleted;
        
        private System.Threading.SendOrPostCallback RetrieveAuditReasonsOperationCompleted;
        
        private System.Threading.SendOrPostCallback RetrieveAllTemplatesOperationCompleted;
        
        private System.Threading.SendOrPostCallback RetrieveAllFieldsOperationCompleted;
        
        private System.Threading.SendOrPostCallback RetrieveAllTagsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllTemplateLocalizedNamesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllFieldLocalizedNamesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllTagLocalizedNamesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEmailFieldMapOperationCompleted;
        
        private System.Threading.SendOrPostCallback LockOperationCompleted;
        
        private System.Threading.SendOrPostCallback UnlockOperationCompleted;
        
        private System.Threading.SendOrPostCallback DisposeEntryOperationCompleted;
        
        private System.Threading.SendOrPostCallback PersistentLockOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateNewTagOperationCompleted;
        
        private System.Threading.SendOrPostCallback PersistentUnlockOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEntryLinksOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGroupedVersionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback PutUnderVersionGroupOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckOutOperationCompleted;
        
        private System.Threading.SendOrPostCallback UndoCheckoutOperationCompleted;
        
        private System.Threading.SendOrPostCallback RevertToVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback PutUnderVersionControlOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckInOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetVersionCommentOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateDocumentVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateEntryClassificationLevelOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetDocumentVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback RetrieveVersionHistoryOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVersionDiffOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEntryMetadataOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetEntryMetadataOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFullTemplateOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFormFieldsNeedUpdateOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTemplateByNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFieldsByNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTagsByNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback ExportDocumentOperationCompleted;
        
        private System.Threading.SendOrPostCallback ExportDocumentVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback ExportDocumentImagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback ImportElectDocumentOperationCompleted;
        
        private System.Threading.SendOrPostCallback ImportTextPageOperationCompleted;
        
        private System.Threading.SendOrPostCallback ImportFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback RefreshImportFileStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback CancelImportOperationCompleted;
        
        private System.Threading.SendOrPostCallback TextExtractionOperationCompleted;
        
        private System.Threading.SendOrPostCallback ImportDocumentOperationCompleted;
        
        private System.Threading.SendOrPostCallback ImportOCRedDocumentOperationCompleted;
        
        private System.Threading.SendOrPostCallback ImportPDFDocumentOperationCompleted;
        
        private System.Threading.SendOrPostCallback RetrieveEntrySecurityOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetManifestOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetManifestDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback SignDocumentOperationCompleted;
        
        private System.Threading.SendOrPostCallback SignDocumentExOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteSignaturesOperationCompleted;
        
        private System.Threading.SendOrPostCallback VerifySignaturesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSignaturesOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public OfficeIntegrationService() {
            this.Url = global::Obnevio.WebAccess.ClientLib.Properties.Settings.Default.OfficePlugin_Connector_WebAccess_OfficeIntegrationService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if (((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event AuthenticateCompletedEventHandler AuthenticateCompleted;
        
        /// <remarks/>
        public event LoginCompletedEventHandler LoginCompleted;
        
        /// <remarks/>
        public event LoginExCompletedEventHandler LoginExCompleted;
        
        /// <remarks/>
        public event IsConnectionAvailableCompletedEventHandler IsConnectionAvailableCompleted;
        
        /// <remarks/>
        public event LogoutCompletedEventHandler LogoutCompleted;
        
        /// <remarks/>
        public event RetrieveRepositoriesCompletedEventHandler RetrieveRepositoriesCompleted;
        
        /// <remarks/>
        public event GetSettingsCompletedEventHandler GetSettingsCompleted;
        
        /// <remarks/>
        public event GetSettingCompletedEventHandler GetSettingCompleted;
        
        /// <remarks/>
        public event SaveSettingCompletedEventHandler SaveSettingCompleted;
        
        /// <remarks/>
        public event GetDocumentContentsCompletedEventHandler GetDocumentContentsCompleted;
        
        /// <remarks/>
        public event SetDocumentContentsCompletedEventHandler SetDocumentContentsCompleted;
        
        /// <remarks/>
        public event CreateEntryCompletedEventHandler CreateEntryCompleted;
        
        /// <remarks/>
        public event GetEntryByIdCompletedEventHandler GetEntryByIdCompleted;
        
        /// <remarks/>
        public event GetEntryByPathCompletedEventHandler GetEntryByPathCompleted;
        
        /// <remarks/>
        public event CopyEntryCompletedEventHandler CopyEntryCompleted;
        
        /// <remarks/>
        public event MoveEntryToCompletedEventHandler MoveEntryToCompleted;
        
        /// <remarks/>
        public event DeleteEntryByIdCompletedEventHandler DeleteEntryByIdCompleted;
        
        /// <remarks/>
        public event CreateEntryLinkCompletedEventHandler CreateEntryLinkCompleted;
        
        /// <remarks/>
        public event GetSuggestedNameCompletedEventHandler GetSuggestedNameCompleted;
        
        /// <remarks/>
        public event GetSuggestedNameByIdCompletedEventHandler GetSuggestedNameByIdCompleted;
        
        /// <remarks/>
        public event RetrieveEntryListingCompletedEventHandler RetrieveEntryListingCompleted;
        
        /// <remarks/>
        public event RetrieveUserAreaListingCompletedEventHandler RetrieveUserAreaListingCompleted;
        
        /// <remarks/>
        public event RetrieveSearchListingCompletedEventHandler RetrieveSearchListingCompleted;
        
        /// <remarks/>
        public event RetrieveSingleEntryCompletedEventHandler RetrieveSingleEntryCompleted;
        
        /// <remarks/>
        public event RetrieveWriteableVolumesCompletedEventHandler RetrieveWriteableVolumesCompleted;
        
        /// <remarks/>
        public event RetrieveClassifcationLevelsCompletedEventHandler RetrieveClassifcationLevelsCompleted;
        
        /// <remarks/>
        public event RetrieveAuditReasonsCompletedEventHandler RetrieveAuditReasonsCompleted;
        
        /// <remarks/>
        public event RetrieveAllTemplatesCompletedEventHandler RetrieveAllTemplatesCompleted;
        
        /// <remarks/>
        public event RetrieveAllFieldsCompletedEventHandler RetrieveAllFieldsCompleted;
        
        /// <remarks/>
        public event RetrieveAllTagsCompletedEventHandler RetrieveAllTagsCompleted;
        
        /// <remarks/>
        public event GetAllTemplateLocalizedNamesCompletedEventHandler GetAllTemplateLocalizedNamesCompleted;
        
        /// <remarks/>
        public event GetAllFieldLocalizedNamesCompletedEventHandler GetAllFieldLocalizedNamesCompleted;
        
        /// <remarks/>
        public event GetAllTagLocalizedNamesCompletedEventHandler GetAllTagLocalizedNamesCompleted;
        
        /// <remarks/>
        public event GetEmailFieldMapCompletedEventHandler GetEmailFieldMapCompleted;
        
        /// <remarks/>
        public event LockCompletedEventHandler LockCompleted;
        
        /// <remarks/>
        public event UnlockCompletedEventHandler UnlockCompleted;
        
        /// <remarks/>
        public event DisposeEntryCompletedEventHandler DisposeEntryCompleted;
        
        /// <remarks/>
        public event PersistentLockCompletedEventHandler PersistentLockCompleted;
        
        /// <remarks/>
        public event CreateNewTagCompletedEventHandler CreateNewTagCompleted;
        
        /// <remarks/>
        public event PersistentUnlockCompletedEventHandler PersistentUnlockCompleted;
        
        /// <remarks/>
        public event GetEntryLinksCompletedEventHandler GetEntryLinksCompleted;
        
        /// <remarks/>
        public event GetGroupedVersionsCompletedEventHandler GetGroupedVersionsCompleted;
        
        /// <remarks/>
        public event PutUnderVersionGroupCompletedEventHandler PutUnderVersionGroupCompleted;
        
        /// <remarks/>
        public event CheckOutCompletedEventHandler CheckOutCompleted;
        
        /// <remarks/>
        public event UndoCheckoutCompletedEventHandler UndoCheckoutCompleted;
        
        /// <remarks/>
        public event RevertToVersionCompletedEventHandler RevertToVersionCompleted;
        
        /// <remarks/>
        public event PutUnderVersionControlCompletedEventHandler PutUnderVersionControlCompleted;
        
        /// <remarks/>
        public event CheckInCompletedEventHandler CheckInCompleted;
        
        /// <remarks/>
        public event SetVersionCommentCompletedEventHandler SetVersionCommentCompleted;
        
        /// <remarks/>
        public event UpdateDocumentVersionCompletedEventHandler UpdateDocumentVersionCompleted;
        
        /// <remarks/>
        public event UpdateEntryClassificationLevelCompletedEventHandler UpdateEntryClassificationLevelCompleted;
        
        /// <remarks/>
        public event GetDocumentVersionCompletedEventHandler GetDocumentVersionCompleted;
        
        /// <remarks/>
        public event DeleteVersionCompletedEventHandler DeleteVersionCompleted;
        
        /// <remarks/>
        public event RetrieveVersionHistoryCompletedEventHandler RetrieveVersionHistoryCompleted;
        
        /// <remarks/>
        public event GetVersionDiffCompletedEventHandler GetVersionDiffCompleted;
        
        /// <remarks/>
        public event GetEntryMetadataCompletedEventHandler GetEntryMetadataCompleted;
        
        /// <remarks/>
        public event SetEntryMetadataCompletedEventHandler SetEntryMetadataCompleted;
        
        /// <remarks/>
        public event GetFullTemplateCompletedEventHandler GetFullTemplateCompleted;
        
        /// <remarks/>
        public event GetFormFieldsNeedUpdateCompletedEventHandler GetFormFieldsNeedUpdateCompleted;
        
        /// <remarks/>
        public event GetTemplateByNameCompletedEventHandler GetTemplateByNameCompleted;
        
        /// <remarks/>
        public event GetFieldsByNameCompletedEventHandler GetFieldsByNameCompleted;
        
        /// <remarks/>
        public event GetTagsByNameCompletedEventHandler GetTagsByNameCompleted;
        
        /// <remarks/>
        public event ExportDocumentCompletedEventHandler ExportDocumentCompleted;
        
        /// <remarks/>
        public event ExportDocumentVersionCompletedEventHandler ExportDocumentVersionCompleted;
        
        /// <remarks/>
        public event ExportDocumentImagesCompletedEventHandler ExportDocumentImagesCompleted;
        
        /// <remarks/>
        public event ImportElectDocumentCompletedEventHandler ImportElectDocumentCompleted;
        
        /// <remarks/>
        public event ImportTextPageCompletedEventHandler ImportTextPageCompleted;
        
        /// <remarks/>
        public event ImportFileCompletedEventHandler ImportFileCompleted;
        
        /// <remarks/>
        public event RefreshImportFileStatusCompletedEventHandler RefreshImportFileStatusCompleted;
        
        /// <remarks/>
        public event CancelImportCompletedEventHandler CancelImportCompleted;
        
        /// <remarks/>
        public event TextExtractionCompletedEventHandler TextExtractionCompleted;
        
        /// <remarks/>
        public event ImportDocumentCompletedEventHandler ImportDocumentCompleted;
        
        /// <remarks/>
        public event ImportOCRedDocumentCompletedEventHandler ImportOCRedDocumentCompleted;
        
        /// <remarks/>
        public event ImportPDFDocumentCompletedEventHandler ImportPDFDocumentCompleted;
        
        /// <remarks/>
        public event RetrieveEntrySecurityCompletedEventHandler RetrieveEntrySecurityCompleted;
        
        /// <remarks/>
        public event GetManifestCompletedEventHandler GetManifestCompleted;
        
        /// <remarks/>
        public event GetManifestDataCompletedEventHandler GetManifestDataCompleted;
        
        /// <remarks/>
        public event SignDocumentCompletedEventHandler SignDocumentCompleted;
        
        /// <remarks/>
        public event SignDocumentExCompletedEventHandler SignDocumentExCompleted;
        
        /// <remarks/>
        public event DeleteSignaturesCompletedEventHandler DeleteSignaturesCompleted;
        
        /// <remarks/>
        public event VerifySignaturesCompletedEventHandler VerifySignaturesCompleted;
        
        /// <remarks/>
        public event GetSignaturesCompletedEventHandler GetSignaturesCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/Authenticate", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public AuthenticationResult Authenticate(string repository, AuthenticationOptions authOpt) {
            object[] results = this.Invoke("Authenticate", new object[] {
                        repository,
                        authOpt});
            return ((AuthenticationResult)(results[0]));
        }
        
        /// <remarks/>
        public void AuthenticateAsync(string repository, AuthenticationOptions authOpt) {
            this.AuthenticateAsync(repository, authOpt, null);
        }
        
        /// <remarks/>
        public void AuthenticateAsync(string repository, AuthenticationOptions authOpt, object userState) {
            if ((this.AuthenticateOperationCompleted == null)) {
                this.AuthenticateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAuthenticateOperationCompleted);
            }
            this.InvokeAsync("Authenticate", new object[] {
                        repository,
                        authOpt}, this.AuthenticateOperationCompleted, userState);
        }
        
        private void OnAuthenticateOperationCompleted(object arg) {
            if ((this.AuthenticateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AuthenticateCompleted(this, new AuthenticateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/Login", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public AuthenticationResult Login(string repositoryName, string userName, string password) {
            object[] results = this.Invoke("Login", new object[] {
                        repositoryName,
                        userName,
                        password});
            return ((AuthenticationResult)(results[0]));
        }
        
        /// <remarks/>
        public void LoginAsync(string repositoryName, string userName, string password) {
            this.LoginAsync(repositoryName, userName, password, null);
        }
        
        /// <remarks/>
        public void LoginAsync(string repositoryName, string userName, string password, object userState) {
            if ((this.LoginOperationCompleted == null)) {
                this.LoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoginOperationCompleted);
            }
            this.InvokeAsync("Login", new object[] {
                        repositoryName,
                        userName,
                        password}, this.LoginOperationCompleted, userState);
        }
        
        private void OnLoginOperationCompleted(object arg) {
            if ((this.LoginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoginCompleted(this, new LoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/LoginEx", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public AuthenticationResult LoginEx(string repositoryName, string userName, string password, int utcOffset, int dstOffset, string language) {
            object[] results = this.Invoke("LoginEx", new object[] {
                        repositoryName,
                        userName,
                        password,
                        utcOffset,
                        dstOffset,
                        language});
            return ((AuthenticationResult)(results[0]));
        }
        
        /// <remarks/>
        public void LoginExAsync(string repositoryName, string userName, string password, int utcOffset, int dstOffset, string language) {
            this.LoginExAsync(repositoryName, userName, password, utcOffset, dstOffset, language, null);
        }
        
        /// <remarks/>
        public void LoginExAsync(string repositoryName, string userName, string password, int utcOffset, int dstOffset, string language, object userState) {
            if ((this.LoginExOperationCompleted == null)) {
                this.LoginExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoginExOperationCompleted);
            }
            this.InvokeAsync("LoginEx", new object[] {
                        repositoryName,
                        userName,
                        password,
                        utcOffset,
                        dstOffset,
                        language}, this.LoginExOperationCompleted, userState);
        }
        
        private void OnLoginExOperationCompleted(object arg) {
            if ((this.LoginExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoginExCompleted(this, new LoginExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/IsConnectionAvailable", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult IsConnectionAvailable(string repositoryName) {
            object[] results = this.Invoke("IsConnectionAvailable", new object[] {
                        repositoryName});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void IsConnectionAvailableAsync(string repositoryName) {
            this.IsConnectionAvailableAsync(repositoryName, null);
        }
        
        /// <remarks/>
        public void IsConnectionAvailableAsync(string repositoryName, object userState) {
            if ((this.IsConnectionAvailableOperationCompleted == null)) {
                this.IsConnectionAvailableOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsConnectionAvailableOperationCompleted);
            }
            this.InvokeAsync("IsConnectionAvailable", new object[] {
                        repositoryName}, this.IsConnectionAvailableOperationCompleted, userState);
        }
        
        private void OnIsConnectionAvailableOperationCompleted(object arg) {
            if ((this.IsConnectionAvailableCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsConnectionAvailableCompleted(this, new IsConnectionAvailableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/Logout", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult Logout(string repositoryName) {
            object[] results = this.Invoke("Logout", new object[] {
                        repositoryName});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void LogoutAsync(string repositoryName) {
            this.LogoutAsync(repositoryName, null);
        }
        
        /// <remarks/>
        public void LogoutAsync(string repositoryName, object userState) {
            if ((this.LogoutOperationCompleted == null)) {
                this.LogoutOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLogoutOperationCompleted);
            }
            this.InvokeAsync("Logout", new object[] {
                        repositoryName}, this.LogoutOperationCompleted, userState);
        }
        
        private void OnLogoutOperationCompleted(object arg) {
            if ((this.LogoutCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LogoutCompleted(this, new LogoutCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveRepositories", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfString RetrieveRepositories() {
            object[] results = this.Invoke("RetrieveRepositories", new object[0]);
            return ((OPDataResultOfArrayOfString)(results[0]));
        }
        
        /// <remarks/>
        public void RetrieveRepositoriesAsync() {
            this.RetrieveRepositoriesAsync(null);
        }
        
        /// <remarks/>
        public void RetrieveRepositoriesAsync(object userState) {
            if ((this.RetrieveRepositoriesOperationCompleted == null)) {
                this.RetrieveRepositoriesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRetrieveRepositoriesOperationCompleted);
            }
            this.InvokeAsync("RetrieveRepositories", new object[0], this.RetrieveRepositoriesOperationCompleted, userState);
        }
        
        private void OnRetrieveRepositoriesOperationCompleted(object arg) {
            if ((this.RetrieveRepositoriesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RetrieveRepositoriesCompleted(this, new RetrieveRepositoriesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetSettings", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ConnectionSettingsResult GetSettings(string repositoryName) {
            object[] results = this.Invoke("GetSettings", new object[] {
                        repositoryName});
            return ((ConnectionSettingsResult)(results[0]));
        }
        
        /// <remarks/>
        public void GetSettingsAsync(string repositoryName) {
            this.GetSettingsAsync(repositoryName, null);
        }
        
        /// <remarks/>
        public void GetSettingsAsync(string repositoryName, object userState) {
            if ((this.GetSettingsOperationCompleted == null)) {
                this.GetSettingsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSettingsOperationCompleted);
            }
            this.InvokeAsync("GetSettings", new object[] {
                        repositoryName}, this.GetSettingsOperationCompleted, userState);
        }
        
        private void OnGetSettingsOperationCompleted(object arg) {
            if ((this.GetSettingsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSettingsCompleted(this, new GetSettingsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetSetting", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfString GetSetting(string repositoryName, string key) {
            object[] results = this.Invoke("GetSetting", new object[] {
                        repositoryName,
                        key});
            return ((OPDataResultOfString)(results[0]));
        }
        
        /// <remarks/>
        public void GetSettingAsync(string repositoryName, string key) {
            this.GetSettingAsync(repositoryName, key, null);
        }
        
        /// <remarks/>
        public void GetSettingAsync(string repositoryName, string key, object userState) {
            if ((this.GetSettingOperationCompleted == null)) {
                this.GetSettingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSettingOperationCompleted);
            }
            this.InvokeAsync("GetSetting", new object[] {
                        repositoryName,
                        key}, this.GetSettingOperationCompleted, userState);
        }
        
        private void OnGetSettingOperationCompleted(object arg) {
            if ((this.GetSettingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSettingCompleted(this, new GetSettingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/SaveSetting", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult SaveSetting(string repositoryName, string key, string v) {
            object[] results = this.Invoke("SaveSetting", new object[] {
                        repositoryName,
                        key,
                        v});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void SaveSettingAsync(string repositoryName, string key, string v) {
            this.SaveSettingAsync(repositoryName, key, v, null);
        }
        
        /// <remarks/>
        public void SaveSettingAsync(string repositoryName, string key, string v, object userState) {
            if ((this.SaveSettingOperationCompleted == null)) {
                this.SaveSettingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveSettingOperationCompleted);
            }
            this.InvokeAsync("SaveSetting", new object[] {
                        repositoryName,
                        key,
                        v}, this.SaveSettingOperationCompleted, userState);
        }
        
        private void OnSaveSettingOperationCompleted(object arg) {
            if ((this.SaveSettingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveSettingCompleted(this, new SaveSettingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetDocumentContents", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetDocumentContents(string repositoryName, int docId) {
            object[] results = this.Invoke("GetDocumentContents", new object[] {
                        repositoryName,
                        docId});
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public void GetDocumentContentsAsync(string repositoryName, int docId) {
            this.GetDocumentContentsAsync(repositoryName, docId, null);
        }
        
        /// <remarks/>
        public void GetDocumentContentsAsync(string repositoryName, int docId, object userState) {
            if ((this.GetDocumentContentsOperationCompleted == null)) {
                this.GetDocumentContentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDocumentContentsOperationCompleted);
            }
            this.InvokeAsync("GetDocumentContents", new object[] {
                        repositoryName,
                        docId}, this.GetDocumentContentsOperationCompleted, userState);
        }
        
        private void OnGetDocumentContentsOperationCompleted(object arg) {
            if ((this.GetDocumentContentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetDocumentContentsCompleted(this, new GetDocumentContentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/SetDocumentContents", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SetDocumentContents(string repositoryName, int docId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] contents) {
            this.Invoke("SetDocumentContents", new object[] {
                        repositoryName,
                        docId,
                        contents});
        }
        
        /// <remarks/>
        public void SetDocumentContentsAsync(string repositoryName, int docId, byte[] contents) {
            this.SetDocumentContentsAsync(repositoryName, docId, contents, null);
        }
        
        /// <remarks/>
        public void SetDocumentContentsAsync(string repositoryName, int docId, byte[] contents, object userState) {
            if ((this.SetDocumentContentsOperationCompleted == null)) {
                this.SetDocumentContentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetDocumentContentsOperationCompleted);
            }
            this.InvokeAsync("SetDocumentContents", new object[] {
                        repositoryName,
                        docId,
                        contents}, this.SetDocumentContentsOperationCompleted, userState);
        }
        
        private void OnSetDocumentContentsOperationCompleted(object arg) {
            if ((this.SetDocumentContentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetDocumentContentsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/CreateEntry", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPEntryResult CreateEntry(string repositoryName, OPEntry entry, OPCreateEntryOptions options) {
            object[] results = this.Invoke("CreateEntry", new object[] {
                        repositoryName,
                        entry,
                        options});
            return ((OPEntryResult)(results[0]));
        }
        
        /// <remarks/>
        public void CreateEntryAsync(string repositoryName, OPEntry entry, OPCreateEntryOptions options) {
            this.CreateEntryAsync(repositoryName, entry, options, null);
        }
        
        /// <remarks/>
        public void CreateEntryAsync(string repositoryName, OPEntry entry, OPCreateEntryOptions options, object userState) {
            if ((this.CreateEntryOperationCompleted == null)) {
                this.CreateEntryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateEntryOperationCompleted);
            }
            this.InvokeAsync("CreateEntry", new object[] {
                        repositoryName,
                        entry,
                        options}, this.CreateEntryOperationCompleted, userState);
        }
        
        private void OnCreateEntryOperationCompleted(object arg) {
            if ((this.CreateEntryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateEntryCompleted(this, new CreateEntryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetEntryById", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPEntryResult GetEntryById(string repositoryName, int entryId) {
            object[] results = this.Invoke("GetEntryById", new object[] {
                        repositoryName,
                        entryId});
            return ((OPEntryResult)(results[0]));
        }
        
        /// <remarks/>
        public void GetEntryByIdAsync(string repositoryName, int entryId) {
            this.GetEntryByIdAsync(repositoryName, entryId, null);
        }
        
        /// <remarks/>
        public void GetEntryByIdAsync(string repositoryName, int entryId, object userState) {
            if ((this.GetEntryByIdOperationCompleted == null)) {
                this.GetEntryByIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetEntryByIdOperationCompleted);
            }
            this.InvokeAsync("GetEntryById", new object[] {
                        repositoryName,
                        entryId}, this.GetEntryByIdOperationCompleted, userState);
        }
        
        private void OnGetEntryByIdOperationCompleted(object arg) {
            if ((this.GetEntryByIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetEntryByIdCompleted(this, new GetEntryByIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetEntryByPath", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPEntryResult GetEntryByPath(string repositoryName, string entryPath) {
            object[] results = this.Invoke("GetEntryByPath", new object[] {
                        repositoryName,
                        entryPath});
            return ((OPEntryResult)(results[0]));
        }
        
        /// <remarks/>
        public void GetEntryByPathAsync(string repositoryName, string entryPath) {
            this.GetEntryByPathAsync(repositoryName, entryPath, null);
        }
        
        /// <remarks/>
        public void GetEntryByPathAsync(string repositoryName, string entryPath, object userState) {
            if ((this.GetEntryByPathOperationCompleted == null)) {
                this.GetEntryByPathOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetEntryByPathOperationCompleted);
            }
            this.InvokeAsync("GetEntryByPath", new object[] {
                        repositoryName,
                        entryPath}, this.GetEntryByPathOperationCompleted, userState);
        }
        
        private void OnGetEntryByPathOperationCompleted(object arg) {
            if ((this.GetEntryByPathCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetEntryByPathCompleted(this, new GetEntryByPathCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/CopyEntry", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPEntryResult CopyEntry(string repositoryName, string origPath, string destPath, string newName, int options) {
            object[] results = this.Invoke("CopyEntry", new object[] {
                        repositoryName,
                        origPath,
                        destPath,
                        newName,
                        options});
            return ((OPEntryResult)(results[0]));
        }
        
        /// <remarks/>
        public void CopyEntryAsync(string repositoryName, string origPath, string destPath, string newName, int options) {
            this.CopyEntryAsync(repositoryName, origPath, destPath, newName, options, null);
        }
        
        /// <remarks/>
        public void CopyEntryAsync(string repositoryName, string origPath, string destPath, string newName, int options, object userState) {
            if ((this.CopyEntryOperationCompleted == null)) {
                this.CopyEntryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCopyEntryOperationCompleted);
            }
            this.InvokeAsync("CopyEntry", new object[] {
                        repositoryName,
                        origPath,
                        destPath,
                        newName,
                        options}, this.CopyEntryOperationCompleted, userState);
        }
        
        private void OnCopyEntryOperationCompleted(object arg) {
            if ((this.CopyEntryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CopyEntryCompleted(this, new CopyEntryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/MoveEntryTo", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPEntryResult MoveEntryTo(string repositoryName, string origPath, string destPath, string newName, int options) {
            object[] results = this.Invoke("MoveEntryTo", new object[] {
                        repositoryName,
                        origPath,
                        destPath,
                        newName,
                        options});
            return ((OPEntryResult)(results[0]));
        }
        
        /// <remarks/>
        public void MoveEntryToAsync(string repositoryName, string origPath, string destPath, string newName, int options) {
            this.MoveEntryToAsync(repositoryName, origPath, destPath, newName, options, null);
        }
        
        /// <remarks/>
        public void MoveEntryToAsync(string repositoryName, string origPath, string destPath, string newName, int options, object userState) {
            if ((this.MoveEntryToOperationCompleted == null)) {
                this.MoveEntryToOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMoveEntryToOperationCompleted);
            }
            this.InvokeAsync("MoveEntryTo", new object[] {
                        repositoryName,
                        origPath,
                        destPath,
                        newName,
                        options}, this.MoveEntryToOperationCompleted, userState);
        }
        
        private void OnMoveEntryToOperationCompleted(object arg) {
            if ((this.MoveEntryToCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MoveEntryToCompleted(this, new MoveEntryToCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/DeleteEntryById", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult DeleteEntryById(string repositoryName, int entryId) {
            object[] results = this.Invoke("DeleteEntryById", new object[] {
                        repositoryName,
                        entryId});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteEntryByIdAsync(string repositoryName, int entryId) {
            this.DeleteEntryByIdAsync(repositoryName, entryId, null);
        }
        
        /// <remarks/>
        public void DeleteEntryByIdAsync(string repositoryName, int entryId, object userState) {
            if ((this.DeleteEntryByIdOperationCompleted == null)) {
                this.DeleteEntryByIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteEntryByIdOperationCompleted);
            }
            this.InvokeAsync("DeleteEntryById", new object[] {
                        repositoryName,
                        entryId}, this.DeleteEntryByIdOperationCompleted, userState);
        }
        
        private void OnDeleteEntryByIdOperationCompleted(object arg) {
            if ((this.DeleteEntryByIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteEntryByIdCompleted(this, new DeleteEntryByIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/CreateEntryLink", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult CreateEntryLink(string repositoryName, int entryId, int extEntryId, int linkId, bool isSource) {
            object[] results = this.Invoke("CreateEntryLink", new object[] {
                        repositoryName,
                        entryId,
                        extEntryId,
                        linkId,
                        isSource});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void CreateEntryLinkAsync(string repositoryName, int entryId, int extEntryId, int linkId, bool isSource) {
            this.CreateEntryLinkAsync(repositoryName, entryId, extEntryId, linkId, isSource, null);
        }
        
        /// <remarks/>
        public void CreateEntryLinkAsync(string repositoryName, int entryId, int extEntryId, int linkId, bool isSource, object userState) {
            if ((this.CreateEntryLinkOperationCompleted == null)) {
                this.CreateEntryLinkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateEntryLinkOperationCompleted);
            }
            this.InvokeAsync("CreateEntryLink", new object[] {
                        repositoryName,
                        entryId,
                        extEntryId,
                        linkId,
                        isSource}, this.CreateEntryLinkOperationCompleted, userState);
        }
        
        private void OnCreateEntryLinkOperationCompleted(object arg) {
            if ((this.CreateEntryLinkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateEntryLinkCompleted(this, new CreateEntryLinkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetSuggestedName", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPStringResult GetSuggestedName(string repositoryName, string folderPath, string name) {
            object[] results = this.Invoke("GetSuggestedName", new object[] {
                        repositoryName,
                        folderPath,
                        name});
            return ((OPStringResult)(results[0]));
        }
        
        /// <remarks/>
        public void GetSuggestedNameAsync(string repositoryName, string folderPath, string name) {
            this.GetSuggestedNameAsync(repositoryName, folderPath, name, null);
        }
        
        /// <remarks/>
        public void GetSuggestedNameAsync(string repositoryName, string folderPath, string name, object userState) {
            if ((this.GetSuggestedNameOperationCompleted == null)) {
                this.GetSuggestedNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSuggestedNameOperationCompleted);
            }
            this.InvokeAsync("GetSuggestedName", new object[] {
                        repositoryName,
                        folderPath,
                        name}, this.GetSuggestedNameOperationCompleted, userState);
        }
        
        private void OnGetSuggestedNameOperationCompleted(object arg) {
            if ((this.GetSuggestedNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSuggestedNameCompleted(this, new GetSuggestedNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetSuggestedNameById", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPStringResult GetSuggestedNameById(string repositoryName, int folderId, string name) {
            object[] results = this.Invoke("GetSuggestedNameById", new object[] {
                        repositoryName,
                        folderId,
                        name});
            return ((OPStringResult)(results[0]));
        }
        
        /// <remarks/>
        public void GetSuggestedNameByIdAsync(string repositoryName, int folderId, string name) {
            this.GetSuggestedNameByIdAsync(repositoryName, folderId, name, null);
        }
        
        /// <remarks/>
        public void GetSuggestedNameByIdAsync(string repositoryName, int folderId, string name, object userState) {
            if ((this.GetSuggestedNameByIdOperationCompleted == null)) {
                this.GetSuggestedNameByIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSuggestedNameByIdOperationCompleted);
            }
            this.InvokeAsync("GetSuggestedNameById", new object[] {
                        repositoryName,
                        folderId,
                        name}, this.GetSuggestedNameByIdOperationCompleted, userState);
        }
        
        private void OnGetSuggestedNameByIdOperationCompleted(object arg) {
            if ((this.GetSuggestedNameByIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSuggestedNameByIdCompleted(this, new GetSuggestedNameByIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveEntryListing", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPListingResult RetrieveEntryListing(string repositoryName, int entryId, string[] columns) {
            object[] results = this.Invoke("RetrieveEntryListing", new object[] {
                        repositoryName,
                        entryId,
                        columns});
            return ((OPListingResult)(results[0]));
        }
        
        /// <remarks/>
        public void RetrieveEntryListingAsync(string repositoryName, int entryId, string[] columns) {
            this.RetrieveEntryListingAsync(repositoryName, entryId, columns, null);
        }
        
        /// <remarks/>
        public void RetrieveEntryListingAsync(string repositoryName, int entryId, string[] columns, object userState) {
            if ((this.RetrieveEntryListingOperationCompleted == null)) {
                this.RetrieveEntryListingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRetrieveEntryListingOperationCompleted);
            }
            this.InvokeAsync("RetrieveEntryListing", new object[] {
                        repositoryName,
                        entryId,
                        columns}, this.RetrieveEntryListingOperationCompleted, userState);
        }
        
        private void OnRetrieveEntryListingOperationCompleted(object arg) {
            if ((this.RetrieveEntryListingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RetrieveEntryListingCompleted(this, new RetrieveEntryListingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveUserAreaListing", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPListingResult RetrieveUserAreaListing(string repositoryName, string userAreaName, string[] columns) {
            object[] results = this.Invoke("RetrieveUserAreaListing", new object[] {
                        repositoryName,
                        userAreaName,
                        columns});
            return ((OPListingResult)(results[0]));
        }
        
        /// <remarks/>
        public void RetrieveUserAreaListingAsync(string repositoryName, string userAreaName, string[] columns) {
            this.RetrieveUserAreaListingAsync(repositoryName, userAreaName, columns, null);
        }
        
        /// <remarks/>
        public void RetrieveUserAreaListingAsync(string repositoryName, string userAreaName, string[] columns, object userState) {
            if ((this.RetrieveUserAreaListingOperationCompleted == null)) {
                this.RetrieveUserAreaListingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRetrieveUserAreaListingOperationCompleted);
            }
            this.InvokeAsync("RetrieveUserAreaListing", new object[] {
                        repositoryName,
                        userAreaName,
                        columns}, this.RetrieveUserAreaListingOperationCompleted, userState);
        }
        
        private void OnRetrieveUserAreaListingOperationCompleted(object arg) {
            if ((this.RetrieveUserAreaListingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RetrieveUserAreaListingCompleted(this, new RetrieveUserAreaListingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveSearchListing", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPListingResult RetrieveSearchListing(string repositoryName, string term, string[] columns) {
            object[] results = this.Invoke("RetrieveSearchListing", new object[] {
                        repositoryName,
                        term,
                        columns});
            return ((OPListingResult)(results[0]));
        }
        
        /// <remarks/>
        public void RetrieveSearchListingAsync(string repositoryName, string term, string[] columns) {
            this.RetrieveSearchListingAsync(repositoryName, term, columns, null);
        }
        
        /// <remarks/>
        public void RetrieveSearchListingAsync(string repositoryName, string term, string[] columns, object userState) {
            if ((this.RetrieveSearchListingOperationCompleted == null)) {
                this.RetrieveSearchListingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRetrieveSearchListingOperationCompleted);
            }
            this.InvokeAsync("RetrieveSearchListing", new object[] {
                        repositoryName,
                        term,
                        columns}, this.RetrieveSearchListingOperationCompleted, userState);
        }
        
        private void OnRetrieveSearchListingOperationCompleted(object arg) {
            if ((this.RetrieveSearchListingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RetrieveSearchListingCompleted(this, new RetrieveSearchListingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveSingleEntry", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPListingResult RetrieveSingleEntry(string repositoryName, int entryId, string[] columns) {
            object[] results = this.Invoke("RetrieveSingleEntry", new object[] {
                        repositoryName,
                        entryId,
                        columns});
            return ((OPListingResult)(results[0]));
        }
        
        /// <remarks/>
        public void RetrieveSingleEntryAsync(string repositoryName, int entryId, string[] columns) {
            this.RetrieveSingleEntryAsync(repositoryName, entryId, columns, null);
        }
        
        /// <remarks/>
        public void RetrieveSingleEntryAsync(string repositoryName, int entryId, string[] columns, object userState) {
            if ((this.RetrieveSingleEntryOperationCompleted == null)) {
                this.RetrieveSingleEntryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRetrieveSingleEntryOperationCompleted);
            }
            this.InvokeAsync("RetrieveSingleEntry", new object[] {
                        repositoryName,
                        entryId,
                        columns}, this.RetrieveSingleEntryOperationCompleted, userState);
        }
        
        private void OnRetrieveSingleEntryOperationCompleted(object arg) {
            if ((this.RetrieveSingleEntryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RetrieveSingleEntryCompleted(this, new RetrieveSingleEntryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveWriteableVolumes", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPVolume RetrieveWriteableVolumes(string repositoryName) {
            object[] results = this.Invoke("RetrieveWriteableVolumes", new object[] {
                        repositoryName});
            return ((OPDataResultOfArrayOfOPVolume)(results[0]));
        }
        
        /// <remarks/>
        public void RetrieveWriteableVolumesAsync(string repositoryName) {
            this.RetrieveWriteableVolumesAsync(repositoryName, null);
        }
        
        /// <remarks/>
        public void RetrieveWriteableVolumesAsync(string repositoryName, object userState) {
            if ((this.RetrieveWriteableVolumesOperationCompleted == null)) {
                this.RetrieveWriteableVolumesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRetrieveWriteableVolumesOperationCompleted);
            }
            this.InvokeAsync("RetrieveWriteableVolumes", new object[] {
                        repositoryName}, this.RetrieveWriteableVolumesOperationCompleted, userState);
        }
        
        private void OnRetrieveWriteableVolumesOperationCompleted(object arg) {
            if ((this.RetrieveWriteableVolumesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RetrieveWriteableVolumesCompleted(this, new RetrieveWriteableVolumesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveClassifcationLevels", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPClassificationLevel RetrieveClassifcationLevels(string repositoryName) {
            object[] results = this.Invoke("RetrieveClassifcationLevels", new object[] {
                        repositoryName});
            return ((OPDataResultOfArrayOfOPClassificationLevel)(results[0]));
        }
        
        /// <remarks/>
        public void RetrieveClassifcationLevelsAsync(string repositoryName) {
            this.RetrieveClassifcationLevelsAsync(repositoryName, null);
        }
        
        /// <remarks/>
        public void RetrieveClassifcationLevelsAsync(string repositoryName, object userState) {
            if ((this.RetrieveClassifcationLevelsOperationCompleted == null)) {
                this.RetrieveClassifcationLevelsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRetrieveClassifcationLevelsOperationCompleted);
            }
            this.InvokeAsync("RetrieveClassifcationLevels", new object[] {
                        repositoryName}, this.RetrieveClassifcationLevelsOperationCompleted, userState);
        }
        
        private void OnRetrieveClassifcationLevelsOperationCompleted(object arg) {
            if ((this.RetrieveClassifcationLevelsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RetrieveClassifcationLevelsCompleted(this, new RetrieveClassifcationLevelsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveAuditReasons", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPAuditReason RetrieveAuditReasons(string repositoryName) {
            object[] results = this.Invoke("RetrieveAuditReasons", new object[] {
                        repositoryName});
            return ((OPDataResultOfArrayOfOPAuditReason)(results[0]));
        }
        
        /// <remarks/>
        public void RetrieveAuditReasonsAsync(string repositoryName) {
            this.RetrieveAuditReasonsAsync(repositoryName, null);
        }
        
        /// <remarks/>
        public void RetrieveAuditReasonsAsync(string repositoryName, object userState) {
            if ((this.RetrieveAuditReasonsOperationCompleted == null)) {
                this.RetrieveAuditReasonsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRetrieveAuditReasonsOperationCompleted);
            }
            this.InvokeAsync("RetrieveAuditReasons", new object[] {
                        repositoryName}, this.RetrieveAuditReasonsOperationCompleted, userState);
        }
        
        private void OnRetrieveAuditReasonsOperationCompleted(object arg) {
            if ((this.RetrieveAuditReasonsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RetrieveAuditReasonsCompleted(this, new RetrieveAuditReasonsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveAllTemplates", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPTemplate RetrieveAllTemplates(string repositoryName) {
            object[] results = this.Invoke("RetrieveAllTemplates", new object[] {
                        repositoryName});
            return ((OPDataResultOfArrayOfOPTemplate)(results[0]));
        }
        
        /// <remarks/>
        public void RetrieveAllTemplatesAsync(string repositoryName) {
            this.RetrieveAllTemplatesAsync(repositoryName, null);
        }
        
        /// <remarks/>
        public void RetrieveAllTemplatesAsync(string repositoryName, object userState) {
            if ((this.RetrieveAllTemplatesOperationCompleted == null)) {
                this.RetrieveAllTemplatesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRetrieveAllTemplatesOperationCompleted);
            }
            this.InvokeAsync("RetrieveAllTemplates", new object[] {
                        repositoryName}, this.RetrieveAllTemplatesOperationCompleted, userState);
        }
        
        private void OnRetrieveAllTemplatesOperationCompleted(object arg) {
            if ((this.RetrieveAllTemplatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RetrieveAllTemplatesCompleted(this, new RetrieveAllTemplatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveAllFields", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPField RetrieveAllFields(string repositoryName) {
            object[] results = this.Invoke("RetrieveAllFields", new object[] {
                        repositoryName});
            return ((OPDataResultOfArrayOfOPField)(results[0]));
        }
        
        /// <remarks/>
        public void RetrieveAllFieldsAsync(string repositoryName) {
            this.RetrieveAllFieldsAsync(repositoryName, null);
        }
        
        /// <remarks/>
        public void RetrieveAllFieldsAsync(string repositoryName, object userState) {
            if ((this.RetrieveAllFieldsOperationCompleted == null)) {
                this.RetrieveAllFieldsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRetrieveAllFieldsOperationCompleted);
            }
            this.InvokeAsync("RetrieveAllFields", new object[] {
                        repositoryName}, this.RetrieveAllFieldsOperationCompleted, userState);
        }
        
        private void OnRetrieveAllFieldsOperationCompleted(object arg) {
            if ((this.RetrieveAllFieldsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RetrieveAllFieldsCompleted(this, new RetrieveAllFieldsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveAllTags", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPTag RetrieveAllTags(string repositoryName) {
            object[] results = this.Invoke("RetrieveAllTags", new object[] {
                        repositoryName});
            return ((OPDataResultOfArrayOfOPTag)(results[0]));
        }
        
        /// <remarks/>
        public void RetrieveAllTagsAsync(string repositoryName) {
            this.RetrieveAllTagsAsync(repositoryName, null);
        }
        
        /// <remarks/>
        public void RetrieveAllTagsAsync(string repositoryName, object userState) {
            if ((this.RetrieveAllTagsOperationCompleted == null)) {
                this.RetrieveAllTagsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRetrieveAllTagsOperationCompleted);
            }
            this.InvokeAsync("RetrieveAllTags", new object[] {
                        repositoryName}, this.RetrieveAllTagsOperationCompleted, userState);
        }
        
        private void OnRetrieveAllTagsOperationCompleted(object arg) {
            if ((this.RetrieveAllTagsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RetrieveAllTagsCompleted(this, new RetrieveAllTagsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetAllTemplateLocalizedNames", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPMetadataLocalizedName GetAllTemplateLocalizedNames(string repositoryName) {
            object[] results = this.Invoke("GetAllTemplateLocalizedNames", new object[] {
                        repositoryName});
            return ((OPDataResultOfArrayOfOPMetadataLocalizedName)(results[0]));
        }
        
        /// <remarks/>
        public void GetAllTemplateLocalizedNamesAsync(string repositoryName) {
            this.GetAllTemplateLocalizedNamesAsync(repositoryName, null);
        }
        
        /// <remarks/>
        public void GetAllTemplateLocalizedNamesAsync(string repositoryName, object userState) {
            if ((this.GetAllTemplateLocalizedNamesOperationCompleted == null)) {
                this.GetAllTemplateLocalizedNamesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllTemplateLocalizedNamesOperationCompleted);
            }
            this.InvokeAsync("GetAllTemplateLocalizedNames", new object[] {
                        repositoryName}, this.GetAllTemplateLocalizedNamesOperationCompleted, userState);
        }
        
        private void OnGetAllTemplateLocalizedNamesOperationCompleted(object arg) {
            if ((this.GetAllTemplateLocalizedNamesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllTemplateLocalizedNamesCompleted(this, new GetAllTemplateLocalizedNamesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetAllFieldLocalizedNames", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPMetadataLocalizedName GetAllFieldLocalizedNames(string repositoryName) {
            object[] results = this.Invoke("GetAllFieldLocalizedNames", new object[] {
                        repositoryName});
            return ((OPDataResultOfArrayOfOPMetadataLocalizedName)(results[0]));
        }
        
        /// <remarks/>
        public void GetAllFieldLocalizedNamesAsync(string repositoryName) {
            this.GetAllFieldLocalizedNamesAsync(repositoryName, null);
        }
        
        /// <remarks/>
        public void GetAllFieldLocalizedNamesAsync(string repositoryName, object userState) {
            if ((this.GetAllFieldLocalizedNamesOperationCompleted == null)) {
                this.GetAllFieldLocalizedNamesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllFieldLocalizedNamesOperationCompleted);
            }
            this.InvokeAsync("GetAllFieldLocalizedNames", new object[] {
                        repositoryName}, this.GetAllFieldLocalizedNamesOperationCompleted, userState);
        }
        
        private void OnGetAllFieldLocalizedNamesOperationCompleted(object arg) {
            if ((this.GetAllFieldLocalizedNamesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllFieldLocalizedNamesCompleted(this, new GetAllFieldLocalizedNamesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetAllTagLocalizedNames", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPMetadataLocalizedName GetAllTagLocalizedNames(string repositoryName) {
            object[] results = this.Invoke("GetAllTagLocalizedNames", new object[] {
                        repositoryName});
            return ((OPDataResultOfArrayOfOPMetadataLocalizedName)(results[0]));
        }
        
        /// <remarks/>
        public void GetAllTagLocalizedNamesAsync(string repositoryName) {
            this.GetAllTagLocalizedNamesAsync(repositoryName, null);
        }
        
        /// <remarks/>
        public void GetAllTagLocalizedNamesAsync(string repositoryName, object userState) {
            if ((this.GetAllTagLocalizedNamesOperationCompleted == null)) {
                this.GetAllTagLocalizedNamesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllTagLocalizedNamesOperationCompleted);
            }
            this.InvokeAsync("GetAllTagLocalizedNames", new object[] {
                        repositoryName}, this.GetAllTagLocalizedNamesOperationCompleted, userState);
        }
        
        private void OnGetAllTagLocalizedNamesOperationCompleted(object arg) {
            if ((this.GetAllTagLocalizedNamesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllTagLocalizedNamesCompleted(this, new GetAllTagLocalizedNamesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetEmailFieldMap", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPOutlookFieldMap GetEmailFieldMap(string repositoryName, string[] fieldsNames) {
            object[] results = this.Invoke("GetEmailFieldMap", new object[] {
                        repositoryName,
                        fieldsNames});
            return ((OPDataResultOfArrayOfOPOutlookFieldMap)(results[0]));
        }
        
        /// <remarks/>
        public void GetEmailFieldMapAsync(string repositoryName, string[] fieldsNames) {
            this.GetEmailFieldMapAsync(repositoryName, fieldsNames, null);
        }
        
        /// <remarks/>
        public void GetEmailFieldMapAsync(string repositoryName, string[] fieldsNames, object userState) {
            if ((this.GetEmailFieldMapOperationCompleted == null)) {
                this.GetEmailFieldMapOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetEmailFieldMapOperationCompleted);
            }
            this.InvokeAsync("GetEmailFieldMap", new object[] {
                        repositoryName,
                        fieldsNames}, this.GetEmailFieldMapOperationCompleted, userState);
        }
        
        private void OnGetEmailFieldMapOperationCompleted(object arg) {
            if ((this.GetEmailFieldMapCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetEmailFieldMapCompleted(this, new GetEmailFieldMapCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/Lock", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult Lock(string repositoryName, int entryId) {
            object[] results = this.Invoke("Lock", new object[] {
                        repositoryName,
                        entryId});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void LockAsync(string repositoryName, int entryId) {
            this.LockAsync(repositoryName, entryId, null);
        }
        
        /// <remarks/>
        public void LockAsync(string repositoryName, int entryId, object userState) {
            if ((this.LockOperationCompleted == null)) {
                this.LockOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLockOperationCompleted);
            }
            this.InvokeAsync("Lock", new object[] {
                        repositoryName,
                        entryId}, this.LockOperationCompleted, userState);
        }
        
        private void OnLockOperationCompleted(object arg) {
            if ((this.LockCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LockCompleted(this, new LockCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/Unlock", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult Unlock(string repositoryName, int entryId) {
            object[] results = this.Invoke("Unlock", new object[] {
                        repositoryName,
                        entryId});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void UnlockAsync(string repositoryName, int entryId) {
            this.UnlockAsync(repositoryName, entryId, null);
        }
        
        /// <remarks/>
        public void UnlockAsync(string repositoryName, int entryId, object userState) {
            if ((this.UnlockOperationCompleted == null)) {
                this.UnlockOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUnlockOperationCompleted);
            }
            this.InvokeAsync("Unlock", new object[] {
                        repositoryName,
                        entryId}, this.UnlockOperationCompleted, userState);
        }
        
        private void OnUnlockOperationCompleted(object arg) {
            if ((this.UnlockCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UnlockCompleted(this, new UnlockCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/DisposeEntry", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult DisposeEntry(string repositoryName, int entryId) {
            object[] results = this.Invoke("DisposeEntry", new object[] {
                        repositoryName,
                        entryId});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void DisposeEntryAsync(string repositoryName, int entryId) {
            this.DisposeEntryAsync(repositoryName, entryId, null);
        }
        
        /// <remarks/>
        public void DisposeEntryAsync(string repositoryName, int entryId, object userState) {
            if ((this.DisposeEntryOperationCompleted == null)) {
                this.DisposeEntryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDisposeEntryOperationCompleted);
            }
            this.InvokeAsync("DisposeEntry", new object[] {
                        repositoryName,
                        entryId}, this.DisposeEntryOperationCompleted, userState);
        }
        
        private void OnDisposeEntryOperationCompleted(object arg) {
            if ((this.DisposeEntryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DisposeEntryCompleted(this, new DisposeEntryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/PersistentLock", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPPLockDataResult PersistentLock(string repositoryName, int entryId, string comment) {
            object[] results = this.Invoke("PersistentLock", new object[] {
                        repositoryName,
                        entryId,
                        comment});
            return ((OPPLockDataResult)(results[0]));
        }
        
        /// <remarks/>
        public void PersistentLockAsync(string repositoryName, int entryId, string comment) {
            this.PersistentLockAsync(repositoryName, entryId, comment, null);
        }
        
        /// <remarks/>
        public void PersistentLockAsync(string repositoryName, int entryId, string comment, object userState) {
            if ((this.PersistentLockOperationCompleted == null)) {
                this.PersistentLockOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPersistentLockOperationCompleted);
            }
            this.InvokeAsync("PersistentLock", new object[] {
                        repositoryName,
                        entryId,
                        comment}, this.PersistentLockOperationCompleted, userState);
        }
        
        private void OnPersistentLockOperationCompleted(object arg) {
            if ((this.PersistentLockCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PersistentLockCompleted(this, new PersistentLockCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/CreateNewTag", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfOPTag CreateNewTag(string repositoryName, string tagName, string tagDescription) {
            object[] results = this.Invoke("CreateNewTag", new object[] {
                        repositoryName,
                        tagName,
                        tagDescription});
            return ((OPDataResultOfOPTag)(results[0]));
        }
        
        /// <remarks/>
        public void CreateNewTagAsync(string repositoryName, string tagName, string tagDescription) {
            this.CreateNewTagAsync(repositoryName, tagName, tagDescription, null);
        }
        
        /// <remarks/>
        public void CreateNewTagAsync(string repositoryName, string tagName, string tagDescription, object userState) {
            if ((this.CreateNewTagOperationCompleted == null)) {
                this.CreateNewTagOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateNewTagOperationCompleted);
            }
            this.InvokeAsync("CreateNewTag", new object[] {
                        repositoryName,
                        tagName,
                        tagDescription}, this.CreateNewTagOperationCompleted, userState);
        }
        
        private void OnCreateNewTagOperationCompleted(object arg) {
            if ((this.CreateNewTagCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateNewTagCompleted(this, new CreateNewTagCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/PersistentUnlock", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult PersistentUnlock(string repositoryName, int entryId, bool checkin) {
            object[] results = this.Invoke("PersistentUnlock", new object[] {
                        repositoryName,
                        entryId,
                        checkin});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void PersistentUnlockAsync(string repositoryName, int entryId, bool checkin) {
            this.PersistentUnlockAsync(repositoryName, entryId, checkin, null);
        }
        
        /// <remarks/>
        public void PersistentUnlockAsync(string repositoryName, int entryId, bool checkin, object userState) {
            if ((this.PersistentUnlockOperationCompleted == null)) {
                this.PersistentUnlockOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPersistentUnlockOperationCompleted);
            }
            this.InvokeAsync("PersistentUnlock", new object[] {
                        repositoryName,
                        entryId,
                        checkin}, this.PersistentUnlockOperationCompleted, userState);
        }
        
        private void OnPersistentUnlockOperationCompleted(object arg) {
            if ((this.PersistentUnlockCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PersistentUnlockCompleted(this, new PersistentUnlockCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetEntryLinks", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPEntryLink GetEntryLinks(string repositoryName, int entryId) {
            object[] results = this.Invoke("GetEntryLinks", new object[] {
                        repositoryName,
                        entryId});
            return ((OPDataResultOfArrayOfOPEntryLink)(results[0]));
        }
        
        /// <remarks/>
        public void GetEntryLinksAsync(string repositoryName, int entryId) {
            this.GetEntryLinksAsync(repositoryName, entryId, null);
        }
        
        /// <remarks/>
        public void GetEntryLinksAsync(string repositoryName, int entryId, object userState) {
            if ((this.GetEntryLinksOperationCompleted == null)) {
                this.GetEntryLinksOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetEntryLinksOperationCompleted);
            }
            this.InvokeAsync("GetEntryLinks", new object[] {
                        repositoryName,
                        entryId}, this.GetEntryLinksOperationCompleted, userState);
        }
        
        private void OnGetEntryLinksOperationCompleted(object arg) {
            if ((this.GetEntryLinksCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetEntryLinksCompleted(this, new GetEntryLinksCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetGroupedVersions", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPVersionGroup GetGroupedVersions(string repositoryName, int entryId) {
            object[] results = this.Invoke("GetGroupedVersions", new object[] {
                        repositoryName,
                        entryId});
            return ((OPDataResultOfArrayOfOPVersionGroup)(results[0]));
        }
        
        /// <remarks/>
        public void GetGroupedVersionsAsync(string repositoryName, int entryId) {
            this.GetGroupedVersionsAsync(repositoryName, entryId, null);
        }
        
        /// <remarks/>
        public void GetGroupedVersionsAsync(string repositoryName, int entryId, object userState) {
            if ((this.GetGroupedVersionsOperationCompleted == null)) {
                this.GetGroupedVersionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGroupedVersionsOperationCompleted);
            }
            this.InvokeAsync("GetGroupedVersions", new object[] {
                        repositoryName,
                        entryId}, this.GetGroupedVersionsOperationCompleted, userState);
        }
        
        private void OnGetGroupedVersionsOperationCompleted(object arg) {
            if ((this.GetGroupedVersionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetGroupedVersionsCompleted(this, new GetGroupedVersionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/PutUnderVersionGroup", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult PutUnderVersionGroup(string repositoryName, int entryId, OPNewVersionGroupOptions options) {
            object[] results = this.Invoke("PutUnderVersionGroup", new object[] {
                        repositoryName,
                        entryId,
                        options});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void PutUnderVersionGroupAsync(string repositoryName, int entryId, OPNewVersionGroupOptions options) {
            this.PutUnderVersionGroupAsync(repositoryName, entryId, options, null);
        }
        
        /// <remarks/>
        public void PutUnderVersionGroupAsync(string repositoryName, int entryId, OPNewVersionGroupOptions options, object userState) {
            if ((this.PutUnderVersionGroupOperationCompleted == null)) {
                this.PutUnderVersionGroupOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPutUnderVersionGroupOperationCompleted);
            }
            this.InvokeAsync("PutUnderVersionGroup", new object[] {
                        repositoryName,
                        entryId,
                        options}, this.PutUnderVersionGroupOperationCompleted, userState);
        }
        
        private void OnPutUnderVersionGroupOperationCompleted(object arg) {
            if ((this.PutUnderVersionGroupCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PutUnderVersionGroupCompleted(this, new PutUnderVersionGroupCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/CheckOut", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult CheckOut(string repositoryName, int entryId) {
            object[] results = this.Invoke("CheckOut", new object[] {
                        repositoryName,
                        entryId});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void CheckOutAsync(string repositoryName, int entryId) {
            this.CheckOutAsync(repositoryName, entryId, null);
        }
        
        /// <remarks/>
        public void CheckOutAsync(string repositoryName, int entryId, object userState) {
            if ((this.CheckOutOperationCompleted == null)) {
                this.CheckOutOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckOutOperationCompleted);
            }
            this.InvokeAsync("CheckOut", new object[] {
                        repositoryName,
                        entryId}, this.CheckOutOperationCompleted, userState);
        }
        
        private void OnCheckOutOperationCompleted(object arg) {
            if ((this.CheckOutCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckOutCompleted(this, new CheckOutCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/UndoCheckout", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult UndoCheckout(string repositoryName, int entryId) {
            object[] results = this.Invoke("UndoCheckout", new object[] {
                        repositoryName,
                        entryId});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void UndoCheckoutAsync(string repositoryName, int entryId) {
            this.UndoCheckoutAsync(repositoryName, entryId, null);
        }
        
        /// <remarks/>
        public void UndoCheckoutAsync(string repositoryName, int entryId, object userState) {
            if ((this.UndoCheckoutOperationCompleted == null)) {
                this.UndoCheckoutOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUndoCheckoutOperationCompleted);
            }
            this.InvokeAsync("UndoCheckout", new object[] {
                        repositoryName,
                        entryId}, this.UndoCheckoutOperationCompleted, userState);
        }
        
        private void OnUndoCheckoutOperationCompleted(object arg) {
            if ((this.UndoCheckoutCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UndoCheckoutCompleted(this, new UndoCheckoutCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RevertToVersion", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult RevertToVersion(string repositoryName, int entryId, int version) {
            object[] results = this.Invoke("RevertToVersion", new object[] {
                        repositoryName,
                        entryId,
                        version});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void RevertToVersionAsync(string repositoryName, int entryId, int version) {
            this.RevertToVersionAsync(repositoryName, entryId, version, null);
        }
        
        /// <remarks/>
        public void RevertToVersionAsync(string repositoryName, int entryId, int version, object userState) {
            if ((this.RevertToVersionOperationCompleted == null)) {
                this.RevertToVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRevertToVersionOperationCompleted);
            }
            this.InvokeAsync("RevertToVersion", new object[] {
                        repositoryName,
                        entryId,
                        version}, this.RevertToVersionOperationCompleted, userState);
        }
        
        private void OnRevertToVersionOperationCompleted(object arg) {
            if ((this.RevertToVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RevertToVersionCompleted(this, new RevertToVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/PutUnderVersionControl", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult PutUnderVersionControl(string repositoryName, int entryId, OPNewVersionOptions options) {
            object[] results = this.Invoke("PutUnderVersionControl", new object[] {
                        repositoryName,
                        entryId,
                        options});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void PutUnderVersionControlAsync(string repositoryName, int entryId, OPNewVersionOptions options) {
            this.PutUnderVersionControlAsync(repositoryName, entryId, options, null);
        }
        
        /// <remarks/>
        public void PutUnderVersionControlAsync(string repositoryName, int entryId, OPNewVersionOptions options, object userState) {
            if ((this.PutUnderVersionControlOperationCompleted == null)) {
                this.PutUnderVersionControlOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPutUnderVersionControlOperationCompleted);
            }
            this.InvokeAsync("PutUnderVersionControl", new object[] {
                        repositoryName,
                        entryId,
                        options}, this.PutUnderVersionControlOperationCompleted, userState);
        }
        
        private void OnPutUnderVersionControlOperationCompleted(object arg) {
            if ((this.PutUnderVersionControlCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PutUnderVersionControlCompleted(this, new PutUnderVersionControlCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/CheckIn", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult CheckIn(string repositoryName, int entryId, OPNewVersionOptions options) {
            object[] results = this.Invoke("CheckIn", new object[] {
                        repositoryName,
                        entryId,
                        options});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void CheckInAsync(string repositoryName, int entryId, OPNewVersionOptions options) {
            this.CheckInAsync(repositoryName, entryId, options, null);
        }
        
        /// <remarks/>
        public void CheckInAsync(string repositoryName, int entryId, OPNewVersionOptions options, object userState) {
            if ((this.CheckInOperationCompleted == null)) {
                this.CheckInOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckInOperationCompleted);
            }
            this.InvokeAsync("CheckIn", new object[] {
                        repositoryName,
                        entryId,
                        options}, this.CheckInOperationCompleted, userState);
        }
        
        private void OnCheckInOperationCompleted(object arg) {
            if ((this.CheckInCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckInCompleted(this, new CheckInCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/SetVersionComment", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult SetVersionComment(string repositoryName, int entryId, string comment) {
            object[] results = this.Invoke("SetVersionComment", new object[] {
                        repositoryName,
                        entryId,
                        comment});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void SetVersionCommentAsync(string repositoryName, int entryId, string comment) {
            this.SetVersionCommentAsync(repositoryName, entryId, comment, null);
        }
        
        /// <remarks/>
        public void SetVersionCommentAsync(string repositoryName, int entryId, string comment, object userState) {
            if ((this.SetVersionCommentOperationCompleted == null)) {
                this.SetVersionCommentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetVersionCommentOperationCompleted);
            }
            this.InvokeAsync("SetVersionComment", new object[] {
                        repositoryName,
                        entryId,
                        comment}, this.SetVersionCommentOperationCompleted, userState);
        }
        
        private void OnSetVersionCommentOperationCompleted(object arg) {
            if ((this.SetVersionCommentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetVersionCommentCompleted(this, new SetVersionCommentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/UpdateDocumentVersion", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult UpdateDocumentVersion(string repositoryName, int entryId, int version, OPVersionDetails details) {
            object[] results = this.Invoke("UpdateDocumentVersion", new object[] {
                        repositoryName,
                        entryId,
                        version,
                        details});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateDocumentVersionAsync(string repositoryName, int entryId, int version, OPVersionDetails details) {
            this.UpdateDocumentVersionAsync(repositoryName, entryId, version, details, null);
        }
        
        /// <remarks/>
        public void UpdateDocumentVersionAsync(string repositoryName, int entryId, int version, OPVersionDetails details, object userState) {
            if ((this.UpdateDocumentVersionOperationCompleted == null)) {
                this.UpdateDocumentVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateDocumentVersionOperationCompleted);
            }
            this.InvokeAsync("UpdateDocumentVersion", new object[] {
                        repositoryName,
                        entryId,
                        version,
                        details}, this.UpdateDocumentVersionOperationCompleted, userState);
        }
        
        private void OnUpdateDocumentVersionOperationCompleted(object arg) {
            if ((this.UpdateDocumentVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateDocumentVersionCompleted(this, new UpdateDocumentVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/UpdateEntryClassificationLevel", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult UpdateEntryClassificationLevel(string repositoryName, int entryId, int clsLevel) {
            object[] results = this.Invoke("UpdateEntryClassificationLevel", new object[] {
                        repositoryName,
                        entryId,
                        clsLevel});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateEntryClassificationLevelAsync(string repositoryName, int entryId, int clsLevel) {
            this.UpdateEntryClassificationLevelAsync(repositoryName, entryId, clsLevel, null);
        }
        
        /// <remarks/>
        public void UpdateEntryClassificationLevelAsync(string repositoryName, int entryId, int clsLevel, object userState) {
            if ((this.UpdateEntryClassificationLevelOperationCompleted == null)) {
                this.UpdateEntryClassificationLevelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateEntryClassificationLevelOperationCompleted);
            }
            this.InvokeAsync("UpdateEntryClassificationLevel", new object[] {
                        repositoryName,
                        entryId,
                        clsLevel}, this.UpdateEntryClassificationLevelOperationCompleted, userState);
        }
        
        private void OnUpdateEntryClassificationLevelOperationCompleted(object arg) {
            if ((this.UpdateEntryClassificationLevelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateEntryClassificationLevelCompleted(this, new UpdateEntryClassificationLevelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetDocumentVersion", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfOPDocumentVersion GetDocumentVersion(string repositoryName, int entryId, int version) {
            object[] results = this.Invoke("GetDocumentVersion", new object[] {
                        repositoryName,
                        entryId,
                        version});
            return ((OPDataResultOfOPDocumentVersion)(results[0]));
        }
        
        /// <remarks/>
        public void GetDocumentVersionAsync(string repositoryName, int entryId, int version) {
            this.GetDocumentVersionAsync(repositoryName, entryId, version, null);
        }
        
        /// <remarks/>
        public void GetDocumentVersionAsync(string repositoryName, int entryId, int version, object userState) {
            if ((this.GetDocumentVersionOperationCompleted == null)) {
                this.GetDocumentVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDocumentVersionOperationCompleted);
            }
            this.InvokeAsync("GetDocumentVersion", new object[] {
                        repositoryName,
                        entryId,
                        version}, this.GetDocumentVersionOperationCompleted, userState);
        }
        
        private void OnGetDocumentVersionOperationCompleted(object arg) {
            if ((this.GetDocumentVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetDocumentVersionCompleted(this, new GetDocumentVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/DeleteVersion", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult DeleteVersion(string repositoryName, int entryId, int version) {
            object[] results = this.Invoke("DeleteVersion", new object[] {
                        repositoryName,
                        entryId,
                        version});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteVersionAsync(string repositoryName, int entryId, int version) {
            this.DeleteVersionAsync(repositoryName, entryId, version, null);
        }
        
        /// <remarks/>
        public void DeleteVersionAsync(string repositoryName, int entryId, int version, object userState) {
            if ((this.DeleteVersionOperationCompleted == null)) {
                this.DeleteVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteVersionOperationCompleted);
            }
            this.InvokeAsync("DeleteVersion", new object[] {
                        repositoryName,
                        entryId,
                        version}, this.DeleteVersionOperationCompleted, userState);
        }
        
        private void OnDeleteVersionOperationCompleted(object arg) {
            if ((this.DeleteVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteVersionCompleted(this, new DeleteVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveVersionHistory", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfOPVersionHistory RetrieveVersionHistory(string repositoryName, int entryId) {
            object[] results = this.Invoke("RetrieveVersionHistory", new object[] {
                        repositoryName,
                        entryId});
            return ((OPDataResultOfOPVersionHistory)(results[0]));
        }
        
        /// <remarks/>
        public void RetrieveVersionHistoryAsync(string repositoryName, int entryId) {
            this.RetrieveVersionHistoryAsync(repositoryName, entryId, null);
        }
        
        /// <remarks/>
        public void RetrieveVersionHistoryAsync(string repositoryName, int entryId, object userState) {
            if ((this.RetrieveVersionHistoryOperationCompleted == null)) {
                this.RetrieveVersionHistoryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRetrieveVersionHistoryOperationCompleted);
            }
            this.InvokeAsync("RetrieveVersionHistory", new object[] {
                        repositoryName,
                        entryId}, this.RetrieveVersionHistoryOperationCompleted, userState);
        }
        
        private void OnRetrieveVersionHistoryOperationCompleted(object arg) {
            if ((this.RetrieveVersionHistoryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RetrieveVersionHistoryCompleted(this, new RetrieveVersionHistoryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetVersionDiff", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfOPDocumentVersionDifferences GetVersionDiff(string repositoryName, int entryId, int version1, int version2) {
            object[] results = this.Invoke("GetVersionDiff", new object[] {
                        repositoryName,
                        entryId,
                        version1,
                        version2});
            return ((OPDataResultOfOPDocumentVersionDifferences)(results[0]));
        }
        
        /// <remarks/>
        public void GetVersionDiffAsync(string repositoryName, int entryId, int version1, int version2) {
            this.GetVersionDiffAsync(repositoryName, entryId, version1, version2, null);
        }
        
        /// <remarks/>
        public void GetVersionDiffAsync(string repositoryName, int entryId, int version1, int version2, object userState) {
            if ((this.GetVersionDiffOperationCompleted == null)) {
                this.GetVersionDiffOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVersionDiffOperationCompleted);
            }
            this.InvokeAsync("GetVersionDiff", new object[] {
                        repositoryName,
                        entryId,
                        version1,
                        version2}, this.GetVersionDiffOperationCompleted, userState);
        }
        
        private void OnGetVersionDiffOperationCompleted(object arg) {
            if ((this.GetVersionDiffCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVersionDiffCompleted(this, new GetVersionDiffCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetEntryMetadata", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPMetadataResult GetEntryMetadata(string repositoryName, int entryId) {
            object[] results = this.Invoke("GetEntryMetadata", new object[] {
                        repositoryName,
                        entryId});
            return ((OPMetadataResult)(results[0]));
        }
        
        /// <remarks/>
        public void GetEntryMetadataAsync(string repositoryName, int entryId) {
            this.GetEntryMetadataAsync(repositoryName, entryId, null);
        }
        
        /// <remarks/>
        public void GetEntryMetadataAsync(string repositoryName, int entryId, object userState) {
            if ((this.GetEntryMetadataOperationCompleted == null)) {
                this.GetEntryMetadataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetEntryMetadataOperationCompleted);
            }
            this.InvokeAsync("GetEntryMetadata", new object[] {
                        repositoryName,
                        entryId}, this.GetEntryMetadataOperationCompleted, userState);
        }
        
        private void OnGetEntryMetadataOperationCompleted(object arg) {
            if ((this.GetEntryMetadataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetEntryMetadataCompleted(this, new GetEntryMetadataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/SetEntryMetadata", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPMetadataResult SetEntryMetadata(string repositoryName, int entryId, OPMetadataValue metadata) {
            object[] results = this.Invoke("SetEntryMetadata", new object[] {
                        repositoryName,
                        entryId,
                        metadata});
            return ((OPMetadataResult)(results[0]));
        }
        
        /// <remarks/>
        public void SetEntryMetadataAsync(string repositoryName, int entryId, OPMetadataValue metadata) {
            this.SetEntryMetadataAsync(repositoryName, entryId, metadata, null);
        }
        
        /// <remarks/>
        public void SetEntryMetadataAsync(string repositoryName, int entryId, OPMetadataValue metadata, object userState) {
            if ((this.SetEntryMetadataOperationCompleted == null)) {
                this.SetEntryMetadataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetEntryMetadataOperationCompleted);
            }
            this.InvokeAsync("SetEntryMetadata", new object[] {
                        repositoryName,
                        entryId,
                        metadata}, this.SetEntryMetadataOperationCompleted, userState);
        }
        
        private void OnSetEntryMetadataOperationCompleted(object arg) {
            if ((this.SetEntryMetadataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetEntryMetadataCompleted(this, new SetEntryMetadataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetFullTemplate", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPTemplateResult GetFullTemplate(string repositoryName, int templateId, int maxListCount) {
            object[] results = this.Invoke("GetFullTemplate", new object[] {
                        repositoryName,
                        templateId,
                        maxListCount});
            return ((OPTemplateResult)(results[0]));
        }
        
        /// <remarks/>
        public void GetFullTemplateAsync(string repositoryName, int templateId, int maxListCount) {
            this.GetFullTemplateAsync(repositoryName, templateId, maxListCount, null);
        }
        
        /// <remarks/>
        public void GetFullTemplateAsync(string repositoryName, int templateId, int maxListCount, object userState) {
            if ((this.GetFullTemplateOperationCompleted == null)) {
                this.GetFullTemplateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFullTemplateOperationCompleted);
            }
            this.InvokeAsync("GetFullTemplate", new object[] {
                        repositoryName,
                        templateId,
                        maxListCount}, this.GetFullTemplateOperationCompleted, userState);
        }
        
        private void OnGetFullTemplateOperationCompleted(object arg) {
            if ((this.GetFullTemplateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFullTemplateCompleted(this, new GetFullTemplateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetFormFieldsNeedUpdate", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPFieldValue GetFormFieldsNeedUpdate(string repositoryName, int templateId, bool firstLoadOrTemplateChange, OPFieldValue[] fieldData, OPFieldValue fieldDatum) {
            object[] results = this.Invoke("GetFormFieldsNeedUpdate", new object[] {
                        repositoryName,
                        templateId,
                        firstLoadOrTemplateChange,
                        fieldData,
                        fieldDatum});
            return ((OPDataResultOfArrayOfOPFieldValue)(results[0]));
        }
        
        /// <remarks/>
        public void GetFormFieldsNeedUpdateAsync(string repositoryName, int templateId, bool firstLoadOrTemplateChange, OPFieldValue[] fieldData, OPFieldValue fieldDatum) {
            this.GetFormFieldsNeedUpdateAsync(repositoryName, templateId, firstLoadOrTemplateChange, fieldData, fieldDatum, null);
        }
        
        /// <remarks/>
        public void GetFormFieldsNeedUpdateAsync(string repositoryName, int templateId, bool firstLoadOrTemplateChange, OPFieldValue[] fieldData, OPFieldValue fieldDatum, object userState) {
            if ((this.GetFormFieldsNeedUpdateOperationCompleted == null)) {
                this.GetFormFieldsNeedUpdateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFormFieldsNeedUpdateOperationCompleted);
            }
            this.InvokeAsync("GetFormFieldsNeedUpdate", new object[] {
                        repositoryName,
                        templateId,
                        firstLoadOrTemplateChange,
                        fieldData,
                        fieldDatum}, this.GetFormFieldsNeedUpdateOperationCompleted, userState);
        }
        
        private void OnGetFormFieldsNeedUpdateOperationCompleted(object arg) {
            if ((this.GetFormFieldsNeedUpdateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFormFieldsNeedUpdateCompleted(this, new GetFormFieldsNeedUpdateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetTemplateByName", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPTemplateResult GetTemplateByName(string repositoryName, string templateName) {
            object[] results = this.Invoke("GetTemplateByName", new object[] {
                        repositoryName,
                        templateName});
            return ((OPTemplateResult)(results[0]));
        }
        
        /// <remarks/>
        public void GetTemplateByNameAsync(string repositoryName, string templateName) {
            this.GetTemplateByNameAsync(repositoryName, templateName, null);
        }
        
        /// <remarks/>
        public void GetTemplateByNameAsync(string repositoryName, string templateName, object userState) {
            if ((this.GetTemplateByNameOperationCompleted == null)) {
                this.GetTemplateByNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTemplateByNameOperationCompleted);
            }
            this.InvokeAsync("GetTemplateByName", new object[] {
                        repositoryName,
                        templateName}, this.GetTemplateByNameOperationCompleted, userState);
        }
        
        private void OnGetTemplateByNameOperationCompleted(object arg) {
            if ((this.GetTemplateByNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetTemplateByNameCompleted(this, new GetTemplateByNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetFieldsByName", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPField GetFieldsByName(string repositoryName, string[] fieldsName, int maxListCount) {
            object[] results = this.Invoke("GetFieldsByName", new object[] {
                        repositoryName,
                        fieldsName,
                        maxListCount});
            return ((OPDataResultOfArrayOfOPField)(results[0]));
        }
        
        /// <remarks/>
        public void GetFieldsByNameAsync(string repositoryName, string[] fieldsName, int maxListCount) {
            this.GetFieldsByNameAsync(repositoryName, fieldsName, maxListCount, null);
        }
        
        /// <remarks/>
        public void GetFieldsByNameAsync(string repositoryName, string[] fieldsName, int maxListCount, object userState) {
            if ((this.GetFieldsByNameOperationCompleted == null)) {
                this.GetFieldsByNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFieldsByNameOperationCompleted);
            }
            this.InvokeAsync("GetFieldsByName", new object[] {
                        repositoryName,
                        fieldsName,
                        maxListCount}, this.GetFieldsByNameOperationCompleted, userState);
        }
        
        private void OnGetFieldsByNameOperationCompleted(object arg) {
            if ((this.GetFieldsByNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFieldsByNameCompleted(this, new GetFieldsByNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetTagsByName", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPTag GetTagsByName(string repositoryName, string[] tagsName) {
            object[] results = this.Invoke("GetTagsByName", new object[] {
                        repositoryName,
                        tagsName});
            return ((OPDataResultOfArrayOfOPTag)(results[0]));
        }
        
        /// <remarks/>
        public void GetTagsByNameAsync(string repositoryName, string[] tagsName) {
            this.GetTagsByNameAsync(repositoryName, tagsName, null);
        }
        
        /// <remarks/>
        public void GetTagsByNameAsync(string repositoryName, string[] tagsName, object userState) {
            if ((this.GetTagsByNameOperationCompleted == null)) {
                this.GetTagsByNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTagsByNameOperationCompleted);
            }
            this.InvokeAsync("GetTagsByName", new object[] {
                        repositoryName,
                        tagsName}, this.GetTagsByNameOperationCompleted, userState);
        }
        
        private void OnGetTagsByNameOperationCompleted(object arg) {
            if ((this.GetTagsByNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetTagsByNameCompleted(this, new GetTagsByNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/ExportDocument", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPExportResult ExportDocument(string repositoryName, int docId, OPElectDocExportRange range, OPAuditReason reason) {
            object[] results = this.Invoke("ExportDocument", new object[] {
                        repositoryName,
                        docId,
                        range,
                        reason});
            return ((OPExportResult)(results[0]));
        }
        
        /// <remarks/>
        public void ExportDocumentAsync(string repositoryName, int docId, OPElectDocExportRange range, OPAuditReason reason) {
            this.ExportDocumentAsync(repositoryName, docId, range, reason, null);
        }
        
        /// <remarks/>
        public void ExportDocumentAsync(string repositoryName, int docId, OPElectDocExportRange range, OPAuditReason reason, object userState) {
            if ((this.ExportDocumentOperationCompleted == null)) {
                this.ExportDocumentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExportDocumentOperationCompleted);
            }
            this.InvokeAsync("ExportDocument", new object[] {
                        repositoryName,
                        docId,
                        range,
                        reason}, this.ExportDocumentOperationCompleted, userState);
        }
        
        private void OnExportDocumentOperationCompleted(object arg) {
            if ((this.ExportDocumentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ExportDocumentCompleted(this, new ExportDocumentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/ExportDocumentVersion", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPExportResult ExportDocumentVersion(string repositoryName, int docId, int version, OPElectDocExportRange range, OPAuditReason reason) {
            object[] results = this.Invoke("ExportDocumentVersion", new object[] {
                        repositoryName,
                        docId,
                        version,
                        range,
                        reason});
            return ((OPExportResult)(results[0]));
        }
        
        /// <remarks/>
        public void ExportDocumentVersionAsync(string repositoryName, int docId, int version, OPElectDocExportRange range, OPAuditReason reason) {
            this.ExportDocumentVersionAsync(repositoryName, docId, version, range, reason, null);
        }
        
        /// <remarks/>
        public void ExportDocumentVersionAsync(string repositoryName, int docId, int version, OPElectDocExportRange range, OPAuditReason reason, object userState) {
            if ((this.ExportDocumentVersionOperationCompleted == null)) {
                this.ExportDocumentVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExportDocumentVersionOperationCompleted);
            }
            this.InvokeAsync("ExportDocumentVersion", new object[] {
                        repositoryName,
                        docId,
                        version,
                        range,
                        reason}, this.ExportDocumentVersionOperationCompleted, userState);
        }
        
        private void OnExportDocumentVersionOperationCompleted(object arg) {
            if ((this.ExportDocumentVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ExportDocumentVersionCompleted(this, new ExportDocumentVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/ExportDocumentImages", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDocImagesExportResult ExportDocumentImages(string repositoryName, int docId, OPDocImagesExportRange range) {
            object[] results = this.Invoke("ExportDocumentImages", new object[] {
                        repositoryName,
                        docId,
                        range});
            return ((OPDocImagesExportResult)(results[0]));
        }
        
        /// <remarks/>
        public void ExportDocumentImagesAsync(string repositoryName, int docId, OPDocImagesExportRange range) {
            this.ExportDocumentImagesAsync(repositoryName, docId, range, null);
        }
        
        /// <remarks/>
        public void ExportDocumentImagesAsync(string repositoryName, int docId, OPDocImagesExportRange range, object userState) {
            if ((this.ExportDocumentImagesOperationCompleted == null)) {
                this.ExportDocumentImagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExportDocumentImagesOperationCompleted);
            }
            this.InvokeAsync("ExportDocumentImages", new object[] {
                        repositoryName,
                        docId,
                        range}, this.ExportDocumentImagesOperationCompleted, userState);
        }
        
        private void OnExportDocumentImagesOperationCompleted(object arg) {
            if ((this.ExportDocumentImagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ExportDocumentImagesCompleted(this, new ExportDocumentImagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/ImportElectDocument", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPElectImportResult ImportElectDocument(string repositoryName, int docId, OPElectDocImportData efile) {
            object[] results = this.Invoke("ImportElectDocument", new object[] {
                        repositoryName,
                        docId,
                        efile});
            return ((OPElectImportResult)(results[0]));
        }
        
        /// <remarks/>
        public void ImportElectDocumentAsync(string repositoryName, int docId, OPElectDocImportData efile) {
            this.ImportElectDocumentAsync(repositoryName, docId, efile, null);
        }
        
        /// <remarks/>
        public void ImportElectDocumentAsync(string repositoryName, int docId, OPElectDocImportData efile, object userState) {
            if ((this.ImportElectDocumentOperationCompleted == null)) {
                this.ImportElectDocumentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnImportElectDocumentOperationCompleted);
            }
            this.InvokeAsync("ImportElectDocument", new object[] {
                        repositoryName,
                        docId,
                        efile}, this.ImportElectDocumentOperationCompleted, userState);
        }
        
        private void OnImportElectDocumentOperationCompleted(object arg) {
            if ((this.ImportElectDocumentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ImportElectDocumentCompleted(this, new ImportElectDocumentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/ImportTextPage", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPTextPageImportResult ImportTextPage(string repositoryName, int docId, OPTextPageImportData textPage) {
            object[] results = this.Invoke("ImportTextPage", new object[] {
                        repositoryName,
                        docId,
                        textPage});
            return ((OPTextPageImportResult)(results[0]));
        }
        
        /// <remarks/>
        public void ImportTextPageAsync(string repositoryName, int docId, OPTextPageImportData textPage) {
            this.ImportTextPageAsync(repositoryName, docId, textPage, null);
        }
        
        /// <remarks/>
        public void ImportTextPageAsync(string repositoryName, int docId, OPTextPageImportData textPage, object userState) {
            if ((this.ImportTextPageOperationCompleted == null)) {
                this.ImportTextPageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnImportTextPageOperationCompleted);
            }
            this.InvokeAsync("ImportTextPage", new object[] {
                        repositoryName,
                        docId,
                        textPage}, this.ImportTextPageOperationCompleted, userState);
        }
        
        private void OnImportTextPageOperationCompleted(object arg) {
            if ((this.ImportTextPageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ImportTextPageCompleted(this, new ImportTextPageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/ImportFile", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPFileImportResult ImportFile(string repositoryName, OPFileImportData importData) {
            object[] results = this.Invoke("ImportFile", new object[] {
                        repositoryName,
                        importData});
            return ((OPFileImportResult)(results[0]));
        }
        
        /// <remarks/>
        public void ImportFileAsync(string repositoryName, OPFileImportData importData) {
            this.ImportFileAsync(repositoryName, importData, null);
        }
        
        /// <remarks/>
        public void ImportFileAsync(string repositoryName, OPFileImportData importData, object userState) {
            if ((this.ImportFileOperationCompleted == null)) {
                this.ImportFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnImportFileOperationCompleted);
            }
            this.InvokeAsync("ImportFile", new object[] {
                        repositoryName,
                        importData}, this.ImportFileOperationCompleted, userState);
        }
        
        private void OnImportFileOperationCompleted(object arg) {
            if ((this.ImportFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ImportFileCompleted(this, new ImportFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RefreshImportFileStatus", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult RefreshImportFileStatus(string repositoryName, OPFileImportStatus status) {
            object[] results = this.Invoke("RefreshImportFileStatus", new object[] {
                        repositoryName,
                        status});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void RefreshImportFileStatusAsync(string repositoryName, OPFileImportStatus status) {
            this.RefreshImportFileStatusAsync(repositoryName, status, null);
        }
        
        /// <remarks/>
        public void RefreshImportFileStatusAsync(string repositoryName, OPFileImportStatus status, object userState) {
            if ((this.RefreshImportFileStatusOperationCompleted == null)) {
                this.RefreshImportFileStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRefreshImportFileStatusOperationCompleted);
            }
            this.InvokeAsync("RefreshImportFileStatus", new object[] {
                        repositoryName,
                        status}, this.RefreshImportFileStatusOperationCompleted, userState);
        }
        
        private void OnRefreshImportFileStatusOperationCompleted(object arg) {
            if ((this.RefreshImportFileStatusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RefreshImportFileStatusCompleted(this, new RefreshImportFileStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/CancelImport", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult CancelImport(string repositoryName, string importToken) {
            object[] results = this.Invoke("CancelImport", new object[] {
                        repositoryName,
                        importToken});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void CancelImportAsync(string repositoryName, string importToken) {
            this.CancelImportAsync(repositoryName, importToken, null);
        }
        
        /// <remarks/>
        public void CancelImportAsync(string repositoryName, string importToken, object userState) {
            if ((this.CancelImportOperationCompleted == null)) {
                this.CancelImportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCancelImportOperationCompleted);
            }
            this.InvokeAsync("CancelImport", new object[] {
                        repositoryName,
                        importToken}, this.CancelImportOperationCompleted, userState);
        }
        
        private void OnCancelImportOperationCompleted(object arg) {
            if ((this.CancelImportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CancelImportCompleted(this, new CancelImportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/TextExtraction", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPTextExtractionResult TextExtraction(string repositoryName, int docId, OPTextExtractionData txtExtraction) {
            object[] results = this.Invoke("TextExtraction", new object[] {
                        repositoryName,
                        docId,
                        txtExtraction});
            return ((OPTextExtractionResult)(results[0]));
        }
        
        /// <remarks/>
        public void TextExtractionAsync(string repositoryName, int docId, OPTextExtractionData txtExtraction) {
            this.TextExtractionAsync(repositoryName, docId, txtExtraction, null);
        }
        
        /// <remarks/>
        public void TextExtractionAsync(string repositoryName, int docId, OPTextExtractionData txtExtraction, object userState) {
            if ((this.TextExtractionOperationCompleted == null)) {
                this.TextExtractionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTextExtractionOperationCompleted);
            }
            this.InvokeAsync("TextExtraction", new object[] {
                        repositoryName,
                        docId,
                        txtExtraction}, this.TextExtractionOperationCompleted, userState);
        }
        
        private void OnTextExtractionOperationCompleted(object arg) {
            if ((this.TextExtractionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TextExtractionCompleted(this, new TextExtractionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/ImportDocument", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDocImportResult ImportDocument(string repositoryName, int docId, OPDocImportData doc) {
            object[] results = this.Invoke("ImportDocument", new object[] {
                        repositoryName,
                        docId,
                        doc});
            return ((OPDocImportResult)(results[0]));
        }
        
        /// <remarks/>
        public void ImportDocumentAsync(string repositoryName, int docId, OPDocImportData doc) {
            this.ImportDocumentAsync(repositoryName, docId, doc, null);
        }
        
        /// <remarks/>
        public void ImportDocumentAsync(string repositoryName, int docId, OPDocImportData doc, object userState) {
            if ((this.ImportDocumentOperationCompleted == null)) {
                this.ImportDocumentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnImportDocumentOperationCompleted);
            }
            this.InvokeAsync("ImportDocument", new object[] {
                        repositoryName,
                        docId,
                        doc}, this.ImportDocumentOperationCompleted, userState);
        }
        
        private void OnImportDocumentOperationCompleted(object arg) {
            if ((this.ImportDocumentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ImportDocumentCompleted(this, new ImportDocumentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/ImportOCRedDocument", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPOCRedDocImportResult ImportOCRedDocument(string repositoryName, int docId, int pageId, OPOCRedDocImportData ocredDoc) {
            object[] results = this.Invoke("ImportOCRedDocument", new object[] {
                        repositoryName,
                        docId,
                        pageId,
                        ocredDoc});
            return ((OPOCRedDocImportResult)(results[0]));
        }
        
        /// <remarks/>
        public void ImportOCRedDocumentAsync(string repositoryName, int docId, int pageId, OPOCRedDocImportData ocredDoc) {
            this.ImportOCRedDocumentAsync(repositoryName, docId, pageId, ocredDoc, null);
        }
        
        /// <remarks/>
        public void ImportOCRedDocumentAsync(string repositoryName, int docId, int pageId, OPOCRedDocImportData ocredDoc, object userState) {
            if ((this.ImportOCRedDocumentOperationCompleted == null)) {
                this.ImportOCRedDocumentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnImportOCRedDocumentOperationCompleted);
            }
            this.InvokeAsync("ImportOCRedDocument", new object[] {
                        repositoryName,
                        docId,
                        pageId,
                        ocredDoc}, this.ImportOCRedDocumentOperationCompleted, userState);
        }
        
        private void OnImportOCRedDocumentOperationCompleted(object arg) {
            if ((this.ImportOCRedDocumentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ImportOCRedDocumentCompleted(this, new ImportOCRedDocumentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/ImportPDFDocument", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPPDFImportResult ImportPDFDocument(string repositoryName, int docId, OPPDFImportData pdfDoc) {
            object[] results = this.Invoke("ImportPDFDocument", new object[] {
                        repositoryName,
                        docId,
                        pdfDoc});
            return ((OPPDFImportResult)(results[0]));
        }
        
        /// <remarks/>
        public void ImportPDFDocumentAsync(string repositoryName, int docId, OPPDFImportData pdfDoc) {
            this.ImportPDFDocumentAsync(repositoryName, docId, pdfDoc, null);
        }
        
        /// <remarks/>
        public void ImportPDFDocumentAsync(string repositoryName, int docId, OPPDFImportData pdfDoc, object userState) {
            if ((this.ImportPDFDocumentOperationCompleted == null)) {
                this.ImportPDFDocumentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnImportPDFDocumentOperationCompleted);
            }
            this.InvokeAsync("ImportPDFDocument", new object[] {
                        repositoryName,
                        docId,
                        pdfDoc}, this.ImportPDFDocumentOperationCompleted, userState);
        }
        
        private void OnImportPDFDocumentOperationCompleted(object arg) {
            if ((this.ImportPDFDocumentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ImportPDFDocumentCompleted(this, new ImportPDFDocumentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveEntrySecurity", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPSecurityResult RetrieveEntrySecurity(string repositoryName, int docId) {
            object[] results = this.Invoke("RetrieveEntrySecurity", new object[] {
                        repositoryName,
                        docId});
            return ((OPSecurityResult)(results[0]));
        }
        
        /// <remarks/>
        public void RetrieveEntrySecurityAsync(string repositoryName, int docId) {
            this.RetrieveEntrySecurityAsync(repositoryName, docId, null);
        }
        
        /// <remarks/>
        public void RetrieveEntrySecurityAsync(string repositoryName, int docId, object userState) {
            if ((this.RetrieveEntrySecurityOperationCompleted == null)) {
                this.RetrieveEntrySecurityOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRetrieveEntrySecurityOperationCompleted);
            }
            this.InvokeAsync("RetrieveEntrySecurity", new object[] {
                        repositoryName,
                        docId}, this.RetrieveEntrySecurityOperationCompleted, userState);
        }
        
        private void OnRetrieveEntrySecurityOperationCompleted(object arg) {
            if ((this.RetrieveEntrySecurityCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RetrieveEntrySecurityCompleted(this, new RetrieveEntrySecurityCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetManifest", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfOPDocSigArguments GetManifest(string repositoryName, OPDocSigArguments sigArgs) {
            object[] results = this.Invoke("GetManifest", new object[] {
                        repositoryName,
                        sigArgs});
            return ((OPDataResultOfOPDocSigArguments)(results[0]));
        }
        
        /// <remarks/>
        public void GetManifestAsync(string repositoryName, OPDocSigArguments sigArgs) {
            this.GetManifestAsync(repositoryName, sigArgs, null);
        }
        
        /// <remarks/>
        public void GetManifestAsync(string repositoryName, OPDocSigArguments sigArgs, object userState) {
            if ((this.GetManifestOperationCompleted == null)) {
                this.GetManifestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetManifestOperationCompleted);
            }
            this.InvokeAsync("GetManifest", new object[] {
                        repositoryName,
                        sigArgs}, this.GetManifestOperationCompleted, userState);
        }
        
        private void OnGetManifestOperationCompleted(object arg) {
            if ((this.GetManifestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetManifestCompleted(this, new GetManifestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetManifestData", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfByte GetManifestData(string repositoryName, int entryId) {
            object[] results = this.Invoke("GetManifestData", new object[] {
                        repositoryName,
                        entryId});
            return ((OPDataResultOfArrayOfByte)(results[0]));
        }
        
        /// <remarks/>
        public void GetManifestDataAsync(string repositoryName, int entryId) {
            this.GetManifestDataAsync(repositoryName, entryId, null);
        }
        
        /// <remarks/>
        public void GetManifestDataAsync(string repositoryName, int entryId, object userState) {
            if ((this.GetManifestDataOperationCompleted == null)) {
                this.GetManifestDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetManifestDataOperationCompleted);
            }
            this.InvokeAsync("GetManifestData", new object[] {
                        repositoryName,
                        entryId}, this.GetManifestDataOperationCompleted, userState);
        }
        
        private void OnGetManifestDataOperationCompleted(object arg) {
            if ((this.GetManifestDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetManifestDataCompleted(this, new GetManifestDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/SignDocument", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult SignDocument(string repositoryName, OPDocSigArguments signature) {
            object[] results = this.Invoke("SignDocument", new object[] {
                        repositoryName,
                        signature});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void SignDocumentAsync(string repositoryName, OPDocSigArguments signature) {
            this.SignDocumentAsync(repositoryName, signature, null);
        }
        
        /// <remarks/>
        public void SignDocumentAsync(string repositoryName, OPDocSigArguments signature, object userState) {
            if ((this.SignDocumentOperationCompleted == null)) {
                this.SignDocumentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSignDocumentOperationCompleted);
            }
            this.InvokeAsync("SignDocument", new object[] {
                        repositoryName,
                        signature}, this.SignDocumentOperationCompleted, userState);
        }
        
        private void OnSignDocumentOperationCompleted(object arg) {
            if ((this.SignDocumentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SignDocumentCompleted(this, new SignDocumentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/SignDocumentEx", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPResult SignDocumentEx(string repositoryName, OPDocSigArguments signature) {
            object[] results = this.Invoke("SignDocumentEx", new object[] {
                        repositoryName,
                        signature});
            return ((OPResult)(results[0]));
        }
        
        /// <remarks/>
        public void SignDocumentExAsync(string repositoryName, OPDocSigArguments signature) {
            this.SignDocumentExAsync(repositoryName, signature, null);
        }
        
        /// <remarks/>
        public void SignDocumentExAsync(string repositoryName, OPDocSigArguments signature, object userState) {
            if ((this.SignDocumentExOperationCompleted == null)) {
                this.SignDocumentExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSignDocumentExOperationCompleted);
            }
            this.InvokeAsync("SignDocumentEx", new object[] {
                        repositoryName,
                        signature}, this.SignDocumentExOperationCompleted, userState);
        }
        
        private void OnSignDocumentExOperationCompleted(object arg) {
            if ((this.SignDocumentExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SignDocumentExCompleted(this, new SignDocumentExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/DeleteSignatures", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPSigDelete DeleteSignatures(string repositoryName, int entryId, int[] sigIDs, bool invalidateCounterSigs) {
            object[] results = this.Invoke("DeleteSignatures", new object[] {
                        repositoryName,
                        entryId,
                        sigIDs,
                        invalidateCounterSigs});
            return ((OPDataResultOfArrayOfOPSigDelete)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteSignaturesAsync(string repositoryName, int entryId, int[] sigIDs, bool invalidateCounterSigs) {
            this.DeleteSignaturesAsync(repositoryName, entryId, sigIDs, invalidateCounterSigs, null);
        }
        
        /// <remarks/>
        public void DeleteSignaturesAsync(string repositoryName, int entryId, int[] sigIDs, bool invalidateCounterSigs, object userState) {
            if ((this.DeleteSignaturesOperationCompleted == null)) {
                this.DeleteSignaturesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteSignaturesOperationCompleted);
            }
            this.InvokeAsync("DeleteSignatures", new object[] {
                        repositoryName,
                        entryId,
                        sigIDs,
                        invalidateCounterSigs}, this.DeleteSignaturesOperationCompleted, userState);
        }
        
        private void OnDeleteSignaturesOperationCompleted(object arg) {
            if ((this.DeleteSignaturesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteSignaturesCompleted(this, new DeleteSignaturesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/VerifySignatures", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPSigVerification VerifySignatures(string repositoryName, int docId, int[] sigIDs, bool compareToLatestVersion) {
            object[] results = this.Invoke("VerifySignatures", new object[] {
                        repositoryName,
                        docId,
                        sigIDs,
                        compareToLatestVersion});
            return ((OPDataResultOfArrayOfOPSigVerification)(results[0]));
        }
        
        /// <remarks/>
        public void VerifySignaturesAsync(string repositoryName, int docId, int[] sigIDs, bool compareToLatestVersion) {
            this.VerifySignaturesAsync(repositoryName, docId, sigIDs, compareToLatestVersion, null);
        }
        
        /// <remarks/>
        public void VerifySignaturesAsync(string repositoryName, int docId, int[] sigIDs, bool compareToLatestVersion, object userState) {
            if ((this.VerifySignaturesOperationCompleted == null)) {
                this.VerifySignaturesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifySignaturesOperationCompleted);
            }
            this.InvokeAsync("VerifySignatures", new object[] {
                        repositoryName,
                        docId,
                        sigIDs,
                        compareToLatestVersion}, this.VerifySignaturesOperationCompleted, userState);
        }
        
        private void OnVerifySignaturesOperationCompleted(object arg) {
            if ((this.VerifySignaturesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VerifySignaturesCompleted(this, new VerifySignaturesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetSignatures", RequestNamespace="http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace="http://www.obnevio.com/webservices/webaccess8/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OPDataResultOfArrayOfOPDocumentSignature GetSignatures(string repositoryName, int entryId) {
            object[] results = this.Invoke("GetSignatures", new object[] {
                        repositoryName,
                        entryId});
            return ((OPDataResultOfArrayOfOPDocumentSignature)(results[0]));
        }
        
        /// <remarks/>
        public void GetSignaturesAsync(string repositoryName, int entryId) {
            this.GetSignaturesAsync(repositoryName, entryId, null);
        }
        
        /// <remarks/>
        public void GetSignaturesAsync(string repositoryName, int entryId, object userState) {
            if ((this.GetSignaturesOperationCompleted == null)) {
                this.GetSignaturesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSignaturesOperationCompleted);
            }
            this.InvokeAsync("GetSignatures", new object[] {
                        repositoryName,
                        entryId}, this.GetSignaturesOperationCompleted, userState);
        }
        
        private void OnGetSignaturesOperationCompleted(object arg) {
            if ((this.GetSignaturesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSignaturesCompleted(this, new GetSignaturesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
