namespace Obnevio.WebAccess.ClientLib.WebAccess {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfByte))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPAuditReason))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPClassificationLevel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPDocumentSignature))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPEntryLink))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPField))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPFieldValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPMetadataLocalizedName))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPOutlookFieldMap))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPSigDelete))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPSigVerification))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPTag))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPTemplate))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPVersionGroup))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfOPVolume))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfArrayOfString))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfOPDocSigArguments))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfOPDocumentVersion))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfOPDocumentVersionDifferences))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfOPTag))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfOPVersionHistory))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDataResultOfString))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDocImagesExportResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPDocImportResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPElectImportResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPEntryResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPExportResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPFileImportResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPFileImportStatus))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPListingResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPMetadataResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPOCRedDocImportResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPPDFImportResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPPLockDataResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPSecurityResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPStringResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPTemplateResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPTextExtractionResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OPTextPageImportResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AuthenticationResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ConnectionSettingsResult))]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPResult {
        
        private bool successField;
        
        private OPError errorField;
        
        /// <remarks/>
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        /// <remarks/>
        public OPError Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class AuthenticationResult : OPResult {
        private bool cloudModeField;
        
        private string hiddenFeaturesField;
        
        private string repositoryDisplayNameField;
        
        private string accountIdField;
        
        private string userNameField;
        
        private string userSidField;
        
        private string serverNameField;
        
        private int portField;
        
        private string wAVersionField;
        
        private bool sharedField;
        
        private bool createNewSessionField;
        
        private bool readOnlyField;
        
        private int privilegesField;
        
        private int featureRightField;
        
        private int auditClassesField;
        
        private string[] serverFeaturesField;
        
        private string localeNameField;
        
        private string timeZoneIdField;
        
        private string calendarTypeField;
        
        /// <remarks/>
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        /// <remarks/>
        public string UserSid {
            get {
                return this.userSidField;
            }
            set {
                this.userSidField = value;
            }
        }
        
        /// <remarks/>
        public string ServerName {
            get {
                return this.serverNameField;
            }
            set {
                this.serverNameField = value;
            }
        }
        
        /// <remarks/>
        public int Port {
            get {
                return this.portField;
            }
            set {
                this.portField = value;
            }
        }
        
        /// <remarks/>
        public string WAVersion {
            get {
                return this.wAVersionField;
            }
            set {
                this.wAVersionField = value;
            }
        }
        
        /// <remarks/>
        public bool Shared {
            get {
                return this.sharedField;
            }
            set {
                this.sharedField = value;
            }
        }
        
        /// <remarks/>
        public bool CreateNewSession {
            get {
                return this.createNewSessionField;
            }
            set {
                this.createNewSessionField = value;
            }
        }
        
        /// <remarks/>
        public bool ReadOnly {
            get {
                return this.readOnlyField;
            }
            set {
                this.readOnlyField = value;
            }
        }
        
        /// <remarks/>
        public int Privileges {
            get {
                return this.privilegesField;
            }
            set {
                this.privilegesField = value;
            }
        }
        
        /// <remarks/>
        public int FeatureRight {
            get {
                return this.featureRightField;
            }
            set {
                this.featureRightField = value;
            }
        }
        
        /// <remarks/>
        public int AuditClasses {
            get {
                return this.auditClassesField;
            }
            set {
                this.auditClassesField = value;
            }
        }
        
        /// <remarks/>
        public string[] ServerFeatures {
            get {
                return this.serverFeaturesField;
            }
            set {
                this.serverFeaturesField = value;
            }
        }
        
        /// <remarks/>
        public string LocaleName {
            get {
                return this.localeNameField;
            }
            set {
                this.localeNameField = value;
            }
        }
        
        /// <remarks/>
        public string TimeZoneId {
            get {
                return this.timeZoneIdField;
            }
            set {
                this.timeZoneIdField = value;
            }
        }
        
        /// <remarks/>
        public string CalendarType {
            get {
                return this.calendarTypeField;
            }
            set {
                this.calendarTypeField = value;
            }
        }        
        /// <remarks/>
        public bool CloudMode {
            get {
                return this.cloudModeField;
            }
            set {
                this.cloudModeField = value;
            }
        }
        
        /// <remarks/>
        public string HiddenFeatures {
            get {
                return this.hiddenFeaturesField;
            }
            set {
                this.hiddenFeaturesField = value;
            }
        }
        
        /// <remarks/>
        public string RepositoryDisplayName {
            get {
                return this.repositoryDisplayNameField;
            }
            set {
                this.repositoryDisplayNameField = value;
            }
        }
        
        /// <remarks/>
        public string AccountId {
            get {
                return this.accountIdField;
            }
            set {
                this.accountIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ConnectionSettingsResult : OPResult {
        private string promptReadonlyWarningField;
        
        private bool cacheFieldValuesField;
        
        private int maxDropDownLengthField;
        
        private string defaultImportFolderField;
        
        private int msgImpOptionFlagsField;
        
        private OPLinkType emailLinkTypeField;
        
        private bool mailItemLinkToMessageField;
        
        private int defaultViewWithinLinkTabField;
        
        private bool exportEmailSendCopyField;
        
        private string deleteOnUndoCheckoutField;
        
        private string deleteOnCheckinField;
        
        private int importSelectedTabField;
        
        private int importConflictDialog_NonVersioned1Field;
        
        private int importConflictDialog_NonVersioned2Field;
        
        private int importConflictDialog_VersionedField;
        
        private int importNameConflictOptionField;
        
        private int importNameConflictVersionControlOptionField;
        
        private bool signOnImportField;
        
        private string importConversionListField;
        
        private bool autonameImportFilesField;
        
        private bool autonameEmailsField;
        
        private bool extractOfficeDocumentTextField;
        
        private bool generateSearchableTextField;
        
        private bool enableIndexPagesField;
        
        private bool indexPagesField;
        
        private bool importPDFPagesField;
        
        private bool keepPDFFileField;
        
        private bool importPreservePdfAnnotationsField;
        
        private bool useAlternatePdfTextMethodField;
        
        private int alternatePdfTextMethodField;
        
        private bool pdfImportMonochromeField;
        
        private int pdfImportResolutionField;
        
        private string oCREngineProgIdField;
        
        private string oCRLanguageField;
        
        private int oCROptimizationField;
        
        private bool oCRDecolumnizeField;
        
        private bool oCRAutoRotateField;
        
        private string recentImportFolderField;
        
        private bool attachmentLeaveInMessageField;
        
        private bool attachmentSeparatedField;
        
        private bool autoApplyEmailFieldsField;
        
        private bool fileDistributionField;
        
        private string emailDefaultTemplateField;
        
        private OPLinkType[] emailLinkTypesField;
        
        private OPOutlookFieldMap[] emailFieldMapField;
        
        private bool signExistingSignatureField;
        
        private bool removeExistingSignatureField;
        
        private bool useDefaultImportSignatureField;
        
        private string importCertificateThumbprintField;
        
        private string importSignCommentField;
        
        private string lastSignCommentField;
        
        private byte[] importSigningImageField;
        
        private string signingImageDirectoryField;
        
        private int metadataDialogStartTabField;
        
        private bool columnGroupedByFoldersAndDocumentsField;
        
        private bool useElectronicIconField;
        
        private bool versionTrackingField;
        
        private bool keepExtensionField;
        
        private string checkoutPathField;
        
        private int defaultVolumeField;
        
        private string defaultTemplateField;
        
        private string defaultDocNameField;
        
        private bool showMetadataField;
        
        private bool copyAclField;
        
        /// <remarks/>
        public string DeleteOnUndoCheckout {
            get {
                return this.deleteOnUndoCheckoutField;
            }
            set {
                this.deleteOnUndoCheckoutField = value;
            }
        }
        
        /// <remarks/>
        public string DeleteOnCheckin {
            get {
                return this.deleteOnCheckinField;
            }
            set {
                this.deleteOnCheckinField = value;
            }
        }
        
        /// <remarks/>
        public int ImportSelectedTab {
            get {
                return this.importSelectedTabField;
            }
            set {
                this.importSelectedTabField = value;
            }
        }
        
        /// <remarks/>
        public int ImportConflictDialog_NonVersioned1 {
            get {
                return this.importConflictDialog_NonVersioned1Field;
            }
            set {
                this.importConflictDialog_NonVersioned1Field = value;
            }
        }
        
        /// <remarks/>
        public int ImportConflictDialog_NonVersioned2 {
            get {
                return this.importConflictDialog_NonVersioned2Field;
            }
            set {
                this.importConflictDialog_NonVersioned2Field = value;
            }
        }
        
        /// <remarks/>
        public int ImportConflictDialog_Versioned {
            get {
                return this.importConflictDialog_VersionedField;
            }
            set {
                this.importConflictDialog_VersionedField = value;
            }
        }
        
        /// <remarks/>
        public int ImportNameConflictOption {
            get {
                return this.importNameConflictOptionField;
            }
            set {
                this.importNameConflictOptionField = value;
            }
        }
        
        /// <remarks/>
        public int ImportNameConflictVersionControlOption {
            get {
                return this.importNameConflictVersionControlOptionField;
            }
            set {
                this.importNameConflictVersionControlOptionField = value;
            }
        }
        
        /// <remarks/>
        public bool SignOnImport {
            get {
                return this.signOnImportField;
            }
            set {
                this.signOnImportField = value;
            }
        }
        
        /// <remarks/>
        public string ImportConversionList {
            get {
                return this.importConversionListField;
            }
            set {
                this.importConversionListField = value;
            }
        }
        
        /// <remarks/>
        public bool AutonameImportFiles {
            get {
                return this.autonameImportFilesField;
            }
            set {
                this.autonameImportFilesField = value;
            }
        }
        
        /// <remarks/>
        public bool AutonameEmails {
            get {
                return this.autonameEmailsField;
            }
            set {
                this.autonameEmailsField = value;
            }
        }
        
        /// <remarks/>
        public bool ExtractOfficeDocumentText {
            get {
                return this.extractOfficeDocumentTextField;
            }
            set {
                this.extractOfficeDocumentTextField = value;
            }
        }
        
        /// <remarks/>
        public bool GenerateSearchableText {
            get {
                return this.generateSearchableTextField;
            }
            set {
                this.generateSearchableTextField = value;
            }
        }
        
        /// <remarks/>
        public bool EnableIndexPages {
            get {
                return this.enableIndexPagesField;
            }
            set {
                this.enableIndexPagesField = value;
            }
        }
        
        /// <remarks/>
        public bool IndexPages {
            get {
                return this.indexPagesField;
            }
            set {
                this.indexPagesField = value;
            }
        }
        
        /// <remarks/>
        public bool ImportPDFPages {
            get {
                return this.importPDFPagesField;
            }
            set {
                this.importPDFPagesField = value;
            }
        }
        
        /// <remarks/>
        public bool KeepPDFFile {
            get {
                return this.keepPDFFileField;
            }
            set {
                this.keepPDFFileField = value;
            }
        }
        
        /// <remarks/>
        public bool ImportPreservePdfAnnotations {
            get {
                return this.importPreservePdfAnnotationsField;
            }
            set {
                this.importPreservePdfAnnotationsField = value;
            }
        }
        
        /// <remarks/>
        public bool UseAlternatePdfTextMethod {
            get {
                return this.useAlternatePdfTextMethodField;
            }
            set {
                this.useAlternatePdfTextMethodField = value;
            }
        }
        
        /// <remarks/>
        public int AlternatePdfTextMethod {
            get {
                return this.alternatePdfTextMethodField;
            }
            set {
                this.alternatePdfTextMethodField = value;
            }
        }
        
        /// <remarks/>
        public bool PdfImportMonochrome {
            get {
                return this.pdfImportMonochromeField;
            }
            set {
                this.pdfImportMonochromeField = value;
            }
        }
        
        /// <remarks/>
        public int PdfImportResolution {
            get {
                return this.pdfImportResolutionField;
            }
            set {
                this.pdfImportResolutionField = value;
            }
        }
        
        /// <remarks/>
        public string OCREngineProgId {
            get {
                return this.oCREngineProgIdField;
            }
            set {
                this.oCREngineProgIdField = value;
            }
        }
        
        /// <remarks/>
        public string OCRLanguage {
            get {
                return this.oCRLanguageField;
            }
            set {
                this.oCRLanguageField = value;
            }
        }
        
        /// <remarks/>
        public int OCROptimization {
            get {
                return this.oCROptimizationField;
            }
            set {
                this.oCROptimizationField = value;
            }
        }
        
        /// <remarks/>
        public bool OCRDecolumnize {
            get {
                return this.oCRDecolumnizeField;
            }
            set {
                this.oCRDecolumnizeField = value;
            }
        }
        
        /// <remarks/>
        public bool OCRAutoRotate {
            get {
                return this.oCRAutoRotateField;
            }
            set {
                this.oCRAutoRotateField = value;
            }
        }
        
        /// <remarks/>
        public string RecentImportFolder {
            get {
                return this.recentImportFolderField;
            }
            set {
                this.recentImportFolderField = value;
            }
        }
        
        /// <remarks/>
        public bool AttachmentLeaveInMessage {
            get {
                return this.attachmentLeaveInMessageField;
            }
            set {
                this.attachmentLeaveInMessageField = value;
            }
        }
        
        /// <remarks/>
        public bool AttachmentSeparated {
            get {
                return this.attachmentSeparatedField;
            }
            set {
                this.attachmentSeparatedField = value;
            }
        }
        
        /// <remarks/>
        public bool AutoApplyEmailFields {
            get {
                return this.autoApplyEmailFieldsField;
            }
            set {
                this.autoApplyEmailFieldsField = value;
            }
        }
        
        /// <remarks/>
        public bool FileDistribution {
            get {
                return this.fileDistributionField;
            }
            set {
                this.fileDistributionField = value;
            }
        }
        
        /// <remarks/>
        public string EmailDefaultTemplate {
            get {
                return this.emailDefaultTemplateField;
            }
            set {
                this.emailDefaultTemplateField = value;
            }
        }
        
        /// <remarks/>
        public OPLinkType[] EmailLinkTypes {
            get {
                return this.emailLinkTypesField;
            }
            set {
                this.emailLinkTypesField = value;
            }
        }
        
        /// <remarks/>
        public OPOutlookFieldMap[] EmailFieldMap {
            get {
                return this.emailFieldMapField;
            }
            set {
                this.emailFieldMapField = value;
            }
        }
        
        /// <remarks/>
        public bool SignExistingSignature {
            get {
                return this.signExistingSignatureField;
            }
            set {
                this.signExistingSignatureField = value;
            }
        }
        
        /// <remarks/>
        public bool RemoveExistingSignature {
            get {
                return this.removeExistingSignatureField;
            }
            set {
                this.removeExistingSignatureField = value;
            }
        }
        
        /// <remarks/>
        public bool UseDefaultImportSignature {
            get {
                return this.useDefaultImportSignatureField;
            }
            set {
                this.useDefaultImportSignatureField = value;
            }
        }
        
        /// <remarks/>
        public string ImportCertificateThumbprint {
            get {
                return this.importCertificateThumbprintField;
            }
            set {
                this.importCertificateThumbprintField = value;
            }
        }
        
        /// <remarks/>
        public string ImportSignComment {
            get {
                return this.importSignCommentField;
            }
            set {
                this.importSignCommentField = value;
            }
        }
        
        /// <remarks/>
        public string LastSignComment {
            get {
                return this.lastSignCommentField;
            }
            set {
                this.lastSignCommentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] ImportSigningImage {
            get {
                return this.importSigningImageField;
            }
            set {
                this.importSigningImageField = value;
            }
        }
        
        /// <remarks/>
        public string SigningImageDirectory {
            get {
                return this.signingImageDirectoryField;
            }
            set {
                this.signingImageDirectoryField = value;
            }
        }
        
        /// <remarks/>
        public int MetadataDialogStartTab {
            get {
                return this.metadataDialogStartTabField;
            }
            set {
                this.metadataDialogStartTabField = value;
            }
        }
        
        /// <remarks/>
        public bool ColumnGroupedByFoldersAndDocuments {
            get {
                return this.columnGroupedByFoldersAndDocumentsField;
            }
            set {
                this.columnGroupedByFoldersAndDocumentsField = value;
            }
        }
        
        /// <remarks/>
        public bool UseElectronicIcon {
            get {
                return this.useElectronicIconField;
            }
            set {
                this.useElectronicIconField = value;
            }
        }
        
        /// <remarks/>
        public bool VersionTracking {
            get {
                return this.versionTrackingField;
            }
            set {
                this.versionTrackingField = value;
            }
        }
        
        /// <remarks/>
        public bool KeepExtension {
            get {
                return this.keepExtensionField;
            }
            set {
                this.keepExtensionField = value;
            }
        }
        
        /// <remarks/>
        public string CheckoutPath {
            get {
                return this.checkoutPathField;
            }
            set {
                this.checkoutPathField = value;
            }
        }
        
        /// <remarks/>
        public int DefaultVolume {
            get {
                return this.defaultVolumeField;
            }
            set {
                this.defaultVolumeField = value;
            }
        }
        
        /// <remarks/>
        public string DefaultTemplate {
            get {
                return this.defaultTemplateField;
            }
            set {
                this.defaultTemplateField = value;
            }
        }
        
        /// <remarks/>
        public string DefaultDocName {
            get {
                return this.defaultDocNameField;
            }
            set {
                this.defaultDocNameField = value;
            }
        }
        
        /// <remarks/>
        public bool ShowMetadata {
            get {
                return this.showMetadataField;
            }
            set {
                this.showMetadataField = value;
            }
        }
        
        /// <remarks/>
        public bool CopyAcl {
            get {
                return this.copyAclField;
            }
            set {
                this.copyAclField = value;
            }
        }        
        /// <remarks/>
        public string PromptReadonlyWarning {
            get {
                return this.promptReadonlyWarningField;
            }
            set {
                this.promptReadonlyWarningField = value;
            }
        }
        
        /// <remarks/>
        public bool CacheFieldValues {
            get {
                return this.cacheFieldValuesField;
            }
            set {
                this.cacheFieldValuesField = value;
            }
        }
        
        /// <remarks/>
        public int MaxDropDownLength {
            get {
                return this.maxDropDownLengthField;
            }
            set {
                this.maxDropDownLengthField = value;
            }
        }
        
        /// <remarks/>
        public string DefaultImportFolder {
            get {
                return this.defaultImportFolderField;
            }
            set {
                this.defaultImportFolderField = value;
            }
        }
        
        /// <remarks/>
        public int MsgImpOptionFlags {
            get {
                return this.msgImpOptionFlagsField;
            }
            set {
                this.msgImpOptionFlagsField = value;
            }
        }
        
        /// <remarks/>
        public OPLinkType EmailLinkType {
            get {
                return this.emailLinkTypeField;
            }
            set {
                this.emailLinkTypeField = value;
            }
        }
        
        /// <remarks/>
        public bool MailItemLinkToMessage {
            get {
                return this.mailItemLinkToMessageField;
            }
            set {
                this.mailItemLinkToMessageField = value;
            }
        }
        
        /// <remarks/>
        public int DefaultViewWithinLinkTab {
            get {
                return this.defaultViewWithinLinkTabField;
            }
            set {
                this.defaultViewWithinLinkTabField = value;
            }
        }
        
        /// <remarks/>
        public bool ExportEmailSendCopy {
            get {
                return this.exportEmailSendCopyField;
            }
            set {
                this.exportEmailSendCopyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPAuditReason {
        
        private int idField;
        
        private string reasonTextField;
        
        private string commentField;
        
        /// <remarks/>
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string ReasonText {
            get {
                return this.reasonTextField;
            }
            set {
                this.reasonTextField = value;
            }
        }
        
        /// <remarks/>
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPClassificationLevel {
        
        private int levelField;
        
        private string nameField;
        
        /// <remarks/>
        public int Level {
            get {
                return this.levelField;
            }
            set {
                this.levelField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPColumnValue {
        
        private string codeField;
        
        private object rawValueField;
        
        private string stringValueField;
        
        /// <remarks/>
        public string Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        /// <remarks/>
        public object RawValue {
            get {
                return this.rawValueField;
            }
            set {
                this.rawValueField = value;
            }
        }
        
        /// <remarks/>
        public string StringValue {
            get {
                return this.stringValueField;
            }
            set {
                this.stringValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.FlagsAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public enum OPCreateEntryOptions {
        
        /// <remarks/>
        None = 1,
        
        /// <remarks/>
        AutoRename = 2,
        
        /// <remarks/>
        NoElecFile = 4,
        
        /// <remarks/>
        FailIfExists = 8,
        
        /// <remarks/>
        CreateNewVersion = 16,
        
        /// <remarks/>
        CreateLinkGroup = 32,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfByte : OPResult {
        
        private byte[] resultField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPAuditReason : OPResult {
        
        private OPAuditReason[] resultField;
        
        /// <remarks/>
        public OPAuditReason[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPClassificationLevel : OPResult {
        
        private OPClassificationLevel[] resultField;
        
        /// <remarks/>
        public OPClassificationLevel[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPDocumentSignature : OPResult {
        
        private OPDocumentSignature[] resultField;
        
        /// <remarks/>
        public OPDocumentSignature[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPEntryLink : OPResult {
        
        private OPEntryLink[] resultField;
        
        /// <remarks/>
        public OPEntryLink[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPField : OPResult {
        
        private OPField[] resultField;
        
        /// <remarks/>
        public OPField[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPFieldValue : OPResult {
        
        private OPFieldValue[] resultField;
        
        /// <remarks/>
        public OPFieldValue[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPMetadataLocalizedName : OPResult {
        
        private OPMetadataLocalizedName[] resultField;
        
        /// <remarks/>
        public OPMetadataLocalizedName[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPOutlookFieldMap : OPResult {
        
        private OPOutlookFieldMap[] resultField;
        
        /// <remarks/>
        public OPOutlookFieldMap[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPSigDelete : OPResult {
        
        private OPSigDelete[] resultField;
        
        /// <remarks/>
        public OPSigDelete[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPSigVerification : OPResult {
        
        private OPSigVerification[] resultField;
        
        /// <remarks/>
        public OPSigVerification[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPTag : OPResult {
        
        private OPTag[] resultField;
        
        /// <remarks/>
        public OPTag[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPTemplate : OPResult {
        
        private OPTemplate[] resultField;
        
        /// <remarks/>
        public OPTemplate[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPVersionGroup : OPResult {
        
        private OPVersionGroup[] resultField;
        
        /// <remarks/>
        public OPVersionGroup[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfOPVolume : OPResult {
        
        private OPVolume[] resultField;
        
        /// <remarks/>
        public OPVolume[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfArrayOfString : OPResult {
        
        private string[] resultField;
        
        /// <remarks/>
        public string[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfOPDocSigArguments : OPResult {
        
        private OPDocSigArguments resultField;
        
        /// <remarks/>
        public OPDocSigArguments Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfOPDocumentVersion : OPResult {
        
        private OPDocumentVersion resultField;
        
        /// <remarks/>
        public OPDocumentVersion Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfOPDocumentVersionDifferences : OPResult {
        
        private OPDocumentVersionDifferences resultField;
        
        /// <remarks/>
        public OPDocumentVersionDifferences Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfOPTag : OPResult {
        
        private OPTag resultField;
        
        /// <remarks/>
        public OPTag Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfOPVersionHistory : OPResult {
        
        private OPVersionHistory resultField;
        
        /// <remarks/>
        public OPVersionHistory Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDataResultOfString : OPResult {
        
        private string resultField;
        
        /// <remarks/>
        public string Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDocImagesExportResult : OPResult {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDocImportResult : OPResult {
        
        private string docTokenField;
        
        /// <remarks/>
        public string DocToken {
            get {
                return this.docTokenField;
            }
            set {
                this.docTokenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPElectImportResult : OPResult {
        
        private string electFileTokenField;
        
        private string textTokenField;
        
        /// <remarks/>
        public string ElectFileToken {
            get {
                return this.electFileTokenField;
            }
            set {
                this.electFileTokenField = value;
            }
        }
        
        /// <remarks/>
        public string TextToken {
            get {
                return this.textTokenField;
            }
            set {
                this.textTokenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPEntry {
        
        private int idField;
        
        private string nameField;
        
        private string pathField;
        
        private OPEntryType entryTypeField;
        
        private OPEntry parentField;
        
        private OPVolume volumeField;
        
        private int classificationLevelField;
        
        private int effectiveRightField;
        
        private bool isVersionedField;
        
        private int linkGroupIdField;
        
        private string linkCommentField;
        
        private string commentField;
        
        private string extensionField;
        
        private string mimeTypeField;
        
        private string ownerField;
        
        /// <remarks/>
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string Path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }
        
        /// <remarks/>
        public OPEntryType EntryType {
            get {
                return this.entryTypeField;
            }
            set {
                this.entryTypeField = value;
            }
        }
        
        /// <remarks/>
        public OPEntry Parent {
            get {
                return this.parentField;
            }
            set {
                this.parentField = value;
            }
        }
        
        /// <remarks/>
        public OPVolume Volume {
            get {
                return this.volumeField;
            }
            set {
                this.volumeField = value;
            }
        }
        
        /// <remarks/>
        public int ClassificationLevel {
            get {
                return this.classificationLevelField;
            }
            set {
                this.classificationLevelField = value;
            }
        }
        
        /// <remarks/>
        public int EffectiveRight {
            get {
                return this.effectiveRightField;
            }
            set {
                this.effectiveRightField = value;
            }
        }
        
        /// <remarks/>
        public bool IsVersioned {
            get {
                return this.isVersionedField;
            }
            set {
                this.isVersionedField = value;
            }
        }
        
        /// <remarks/>
        public int LinkGroupId {
            get {
                return this.linkGroupIdField;
            }
            set {
                this.linkGroupIdField = value;
            }
        }
        
        /// <remarks/>
        public string LinkComment {
            get {
                return this.linkCommentField;
            }
            set {
                this.linkCommentField = value;
            }
        }
        
        /// <remarks/>
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
        
        /// <remarks/>
        public string Extension {
            get {
                return this.extensionField;
            }
            set {
                this.extensionField = value;
            }
        }
        
        /// <remarks/>
        public string MimeType {
            get {
                return this.mimeTypeField;
            }
            set {
                this.mimeTypeField = value;
            }
        }
        
        /// <remarks/>
        public string Owner {
            get {
                return this.ownerField;
            }
            set {
                this.ownerField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPEntryLink {
        
        private OPEntry sourceField;
        
        private OPEntry targetField;
        
        private OPEntryLinkType oPEntryLinkTypeField;
        
        private string descriptionField;
        
        /// <remarks/>
        public OPEntry Source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        /// <remarks/>
        public OPEntry Target {
            get {
                return this.targetField;
            }
            set {
                this.targetField = value;
            }
        }
        
        /// <remarks/>
        public OPEntryLinkType OPEntryLinkType {
            get {
                return this.oPEntryLinkTypeField;
            }
            set {
                this.oPEntryLinkTypeField = value;
            }
        }
        
        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPEntryLinkType {
        
        private string sourceNameField;
        
        private string targetNameField;
        
        private string descriptionField;
        
        /// <remarks/>
        public string SourceName {
            get {
                return this.sourceNameField;
            }
            set {
                this.sourceNameField = value;
            }
        }
        
        /// <remarks/>
        public string TargetName {
            get {
                return this.targetNameField;
            }
            set {
                this.targetNameField = value;
            }
        }
        
        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPEntryListing {
        
        private int idField;
        
        private string pathField;
        
        private string displayNameField;
        
        private string volumeNameField;
        
        private int classificationLevelField;
        
        private int flagsField;
        
        private OPColumnValue[] columnsField;
        
        private string extensionField;
        
        private string templateField;
        
        private int templateColorField;
        
        private int templateIdField;
        
        /// <remarks/>
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string Path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }
        
        /// <remarks/>
        public string DisplayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        /// <remarks/>
        public string VolumeName {
            get {
                return this.volumeNameField;
            }
            set {
                this.volumeNameField = value;
            }
        }
        
        /// <remarks/>
        public int ClassificationLevel {
            get {
                return this.classificationLevelField;
            }
            set {
                this.classificationLevelField = value;
            }
        }
        
        /// <remarks/>
        public int Flags {
            get {
                return this.flagsField;
            }
            set {
                this.flagsField = value;
            }
        }
        
        /// <remarks/>
        public OPColumnValue[] Columns {
            get {
                return this.columnsField;
            }
            set {
                this.columnsField = value;
            }
        }
        
        /// <remarks/>
        public string Extension {
            get {
                return this.extensionField;
            }
            set {
                this.extensionField = value;
            }
        }
        
        /// <remarks/>
        public string Template {
            get {
                return this.templateField;
            }
            set {
                this.templateField = value;
            }
        }
        
        /// <remarks/>
        public int TemplateColor {
            get {
                return this.templateColorField;
            }
            set {
                this.templateColorField = value;
            }
        }
        
        /// <remarks/>
        public int TemplateId {
            get {
                return this.templateIdField;
            }
            set {
                this.templateIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPEntryResult : OPResult {
        
        private OPEntry resultEntryField;
        
        /// <remarks/>
        public OPEntry ResultEntry {
            get {
                return this.resultEntryField;
            }
            set {
                this.resultEntryField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.FlagsAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public enum OPEntrySecurityFlags {
        
        /// <remarks/>
        None = 1,
        
        /// <remarks/>
        IsVersioned = 2,
        
        /// <remarks/>
        IsCheckedOutByMe = 4,
        
        /// <remarks/>
        IsPlocked = 8,
        
        /// <remarks/>
        IsPlockedByMe = 16,
        
        /// <remarks/>
        IsCreator = 32,
        
        /// <remarks/>
        IsInLinkGroup = 64,
        
        /// <remarks/>
        IsElectDocument = 128,
        
        /// <remarks/>
        IsCheckedOut = 256,
        
        /// <remarks/>
        IsTempLocked = 512,
        
        /// <remarks/>
        IsTempLockedByMe = 1024,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public enum OPEntryType {
        
        /// <remarks/>
        Document,
        
        /// <remarks/>
        Folder,
        
        /// <remarks/>
        Other,
        
        /// <remarks/>
        FolderShortcut,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPError {
        
        private string messageField;
        
        private int errorCodeField;
        
        private string callstackField;
        
        private OPError innerErrorField;
        
        /// <remarks/>
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        /// <remarks/>
        public int ErrorCode {
            get {
                return this.errorCodeField;
            }
            set {
                this.errorCodeField = value;
            }
        }
        
        /// <remarks/>
        public string Callstack {
            get {
                return this.callstackField;
            }
            set {
                this.callstackField = value;
            }
        }
        
        /// <remarks/>
        public OPError InnerError {
            get {
                return this.innerErrorField;
            }
            set {
                this.innerErrorField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPExportResult : OPResult {
        
        private string tokenField;
        
        private long sizeField;
        
        private string extensionField;
        
        private byte[] rangeDataField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public long Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        /// <remarks/>
        public string Extension {
            get {
                return this.extensionField;
            }
            set {
                this.extensionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] RangeData {
            get {
                return this.rangeDataField;
            }
            set {
                this.rangeDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPField {
        private int maxListCountField;
        
        private int idField;
        
        private string nameField;
        
        private OPFieldType typeField;
        
        private OPFieldType originalTypeField;
        
        private OPFieldFormat formatField;
        
        private string formatPatternField;
        
        private OPFieldSecurities securitiesField;
        
        private int sizeField;
        
        private string regexField;
        
        private string regexErrorField;
        
        private bool isRequiredField;
        
        private bool isMultiValuedField;
        
        private bool isFormFieldField;
        
        private bool isParentFormFieldField;
        
        private bool isRestrictedField;
        
        private string defaultValueField;
        
        private string[] listValuesField;
        
        /// <remarks/>
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public OPFieldType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public OPFieldType OriginalType {
            get {
                return this.originalTypeField;
            }
            set {
                this.originalTypeField = value;
            }
        }
        
        /// <remarks/>
        public OPFieldFormat Format {
            get {
                return this.formatField;
            }
            set {
                this.formatField = value;
            }
        }
        
        /// <remarks/>
        public string FormatPattern {
            get {
                return this.formatPatternField;
            }
            set {
                this.formatPatternField = value;
            }
        }
        
        /// <remarks/>
        public OPFieldSecurities Securities {
            get {
                return this.securitiesField;
            }
            set {
                this.securitiesField = value;
            }
        }
        
        /// <remarks/>
        public int Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        /// <remarks/>
        public string Regex {
            get {
                return this.regexField;
            }
            set {
                this.regexField = value;
            }
        }
        
        /// <remarks/>
        public string RegexError {
            get {
                return this.regexErrorField;
            }
            set {
                this.regexErrorField = value;
            }
        }
        
        /// <remarks/>
        public bool IsRequired {
            get {
                return this.isRequiredField;
            }
            set {
                this.isRequiredField = value;
            }
        }
        
        /// <remarks/>
        public bool IsMultiValued {
            get {
                return this.isMultiValuedField;
            }
            set {
                this.isMultiValuedField = value;
            }
        }
        
        /// <remarks/>
        public bool IsFormField {
            get {
                return this.isFormFieldField;
            }
            set {
                this.isFormFieldField = value;
            }
        }
        
        /// <remarks/>
        public bool IsParentFormField {
            get {
                return this.isParentFormFieldField;
            }
            set {
                this.isParentFormFieldField = value;
            }
        }
        
        /// <remarks/>
        public bool IsRestricted {
            get {
                return this.isRestrictedField;
            }
            set {
                this.isRestrictedField = value;
            }
        }
        
        /// <remarks/>
        public string DefaultValue {
            get {
                return this.defaultValueField;
            }
            set {
                this.defaultValueField = value;
            }
        }
        
        /// <remarks/>
        public string[] ListValues {
            get {
                return this.listValuesField;
            }
            set {
                this.listValuesField = value;
            }
        }        
        /// <remarks/>
        public int MaxListCount {
            get {
                return this.maxListCountField;
            }
            set {
                this.maxListCountField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public enum OPFieldFormat {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        Custom,
        
        /// <remarks/>
        ShortDate,
        
        /// <remarks/>
        LongDate,
        
        /// <remarks/>
        ShortDateTime,
        
        /// <remarks/>
        LongDateTime,
        
        /// <remarks/>
        ShortTime,
        
        /// <remarks/>
        LongTime,
        
        /// <remarks/>
        GeneralNumeric,
        
        /// <remarks/>
        Currency,
        
        /// <remarks/>
        Percent,
        
        /// <remarks/>
        Scientific,
        
        /// <remarks/>
        AccountNumber,
        
        /// <remarks/>
        Date,
        
        /// <remarks/>
        Email,
        
        /// <remarks/>
        Number,
        
        /// <remarks/>
        Percentage,
        
        /// <remarks/>
        Phone,
        
        /// <remarks/>
        SocialSecurity,
        
        /// <remarks/>
        Time,
        
        /// <remarks/>
        URL,
        
        /// <remarks/>
        USZip,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.FlagsAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public enum OPFieldSecurities {
        
        /// <remarks/>
        None = 1,
        
        /// <remarks/>
        Read = 2,
        
        /// <remarks/>
        Create = 4,
        
        /// <remarks/>
        Edit = 8,
        
        /// <remarks/>
        Submit = 16,
        
        /// <remarks/>
        Restricted = 32,
        
        /// <remarks/>
        Readonly = 64,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public enum OPFieldType {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        String,
        
        /// <remarks/>
        Date,
        
        /// <remarks/>
        Time,
        
        /// <remarks/>
        DateTime,
        
        /// <remarks/>
        List,
        
        /// <remarks/>
        Numeric,
        
        /// <remarks/>
        Binary,
        
        /// <remarks/>
        Short,
        
        /// <remarks/>
        Long,
        
        /// <remarks/>
        Blob,
        
        /// <remarks/>
        Integer,
        
        /// <remarks/>
        Memo,
        
        /// <remarks/>
        Number,
        
        /// <remarks/>
        OLE,
        
        /// <remarks/>
        Picture,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPFileImportResult : OPResult {
        
        private string fileTokenField;
        
        /// <remarks/>
        public string FileToken {
            get {
                return this.fileTokenField;
            }
            set {
                this.fileTokenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPFileImportStatus : OPResult {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPLinkType {
        
        private int idField;
        
        private string nameField;
        
        private string counterpartNameField;
        
        private bool isSourceField;
        
        /// <remarks/>
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string CounterpartName {
            get {
                return this.counterpartNameField;
            }
            set {
                this.counterpartNameField = value;
            }
        }
        
        /// <remarks/>
        public bool IsSource {
            get {
                return this.isSourceField;
            }
            set {
                this.isSourceField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPListingResult : OPResult {
        
        private OPEntryListing[] resultsField;
        
        /// <remarks/>
        public OPEntryListing[] Results {
            get {
                return this.resultsField;
            }
            set {
                this.resultsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPMetadataLocalizedName {
        
        private string primaryNameField;
        
        private OPLocalizedNameMapping[] localizedMappingField;
        
        /// <remarks/>
        public string PrimaryName {
            get {
                return this.primaryNameField;
            }
            set {
                this.primaryNameField = value;
            }
        }
        
        /// <remarks/>
        public OPLocalizedNameMapping[] LocalizedMapping {
            get {
                return this.localizedMappingField;
            }
            set {
                this.localizedMappingField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPLocalizedNameMapping {
        
        private string languageField;
        
        private string valueField;
        
        /// <remarks/>
        public string Language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }
        
        /// <remarks/>
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.FlagsAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public enum OPMetadataOptions {
        
        /// <remarks/>
        None = 1,
        
        /// <remarks/>
        Fields = 2,
        
        /// <remarks/>
        Template = 4,
        
        /// <remarks/>
        Tags = 8,
        
        /// <remarks/>
        Field = 16,
        
        /// <remarks/>
        Tag = 32,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPMetadataResult : OPResult {
        
        private OPMetadataValue resultMetadataField;
        
        /// <remarks/>
        public OPMetadataValue ResultMetadata {
            get {
                return this.resultMetadataField;
            }
            set {
                this.resultMetadataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPNewVersionGroupOptions {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPNewVersionOptions {
        
        private string labelField;
        
        private string commentField;
        
        /// <remarks/>
        public string Label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
        
        /// <remarks/>
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPOCRedDocImportResult : OPResult {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPOutlookFieldMap {
        
        private string fieldNameField;
        
        private int mappedIdField;
        
        /// <remarks/>
        public string FieldName {
            get {
                return this.fieldNameField;
            }
            set {
                this.fieldNameField = value;
            }
        }
        
        /// <remarks/>
        public int MappedId {
            get {
                return this.mappedIdField;
            }
            set {
                this.mappedIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPPDFImportResult : OPResult {
        
        private string pDFTokenField;
        
        /// <remarks/>
        public string PDFToken {
            get {
                return this.pDFTokenField;
            }
            set {
                this.pDFTokenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPPLockDataResult : OPResult {
        
        private System.DateTime lockDateTimeField;
        
        /// <remarks/>
        public System.DateTime LockDateTime {
            get {
                return this.lockDateTimeField;
            }
            set {
                this.lockDateTimeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPSecurityResult : OPResult {
        
        private OPEntrySecurity securityField;
        
        /// <remarks/>
        public OPEntrySecurity Security {
            get {
                return this.securityField;
            }
            set {
                this.securityField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPStringResult : OPResult {
        
        private string valueField;
        
        /// <remarks/>
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPTag {
        
        private int idField;
        
        private string nameField;
        
        private string descriptionField;
        
        private bool isSecureField;
        
        private string watermarkTextField;
        
        /// <remarks/>
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public bool IsSecure {
            get {
                return this.isSecureField;
            }
            set {
                this.isSecureField = value;
            }
        }
        
        /// <remarks/>
        public string WatermarkText {
            get {
                return this.watermarkTextField;
            }
            set {
                this.watermarkTextField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPFieldGroup {
        private string nameField;
        
        private int groupIdField;
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public int GroupId {
            get {
                return this.groupIdField;
            }
            set {
                this.groupIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPTemplate {
        private OPFieldGroup[] groupsField;
        
        private string[] requiredFieldsField;
        
        private int idField;
        
        private string nameField;
        
        private OPField[] fieldsField;
        
        /// <remarks/>
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public OPField[] Fields {
            get {
                return this.fieldsField;
            }
            set {
                this.fieldsField = value;
            }
        }        
        /// <remarks/>
        public OPFieldGroup[] Groups {
            get {
                return this.groupsField;
            }
            set {
                this.groupsField = value;
            }
        }
        
        /// <remarks/>
        public string[] RequiredFields {
            get {
                return this.requiredFieldsField;
            }
            set {
                this.requiredFieldsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPTemplateResult : OPResult {
        
        private OPTemplate resultTemplateField;
        
        /// <remarks/>
        public OPTemplate ResultTemplate {
            get {
                return this.resultTemplateField;
            }
            set {
                this.resultTemplateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPTextExtractionResult : OPResult {
        
        private string textTokenField;
        
        /// <remarks/>
        public string TextToken {
            get {
                return this.textTokenField;
            }
            set {
                this.textTokenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPTextPageImportResult : OPResult {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public enum OPVerificationStatus {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        UntrustedCounterSignature,
        
        /// <remarks/>
        InvalidSignature,
        
        /// <remarks/>
        UnTrustedSignature,
        
        /// <remarks/>
        UnTrustedCertifcateChain,
        
        /// <remarks/>
        Success,
        
        /// <remarks/>
        AllValid,
        
        /// <remarks/>
        AllInvalid,
        
        /// <remarks/>
        SomeValid,
        
        /// <remarks/>
        SomeInvalid,
        
        /// <remarks/>
        ErrorVerifying,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.FlagsAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public enum OPVersionChanges {
        
        /// <remarks/>
        None = 0,
        
        /// <remarks/>
        Fields = 1,
        
        /// <remarks/>
        Templates = 2,
        
        /// <remarks/>
        ElectFile = 4,
        
        /// <remarks/>
        Page = 8,
        
        /// <remarks/>
        Text = 16,
        
        /// <remarks/>
        Image = 32,
        
        /// <remarks/>
        Annotation = 64,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPVersionDetails {
        
        private string commentField;
        
        private bool saveCommentField;
        
        private string[] addedLabelsField;
        
        private string[] deletedLabelsField;
        
        /// <remarks/>
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
        
        /// <remarks/>
        public bool SaveComment {
            get {
                return this.saveCommentField;
            }
            set {
                this.saveCommentField = value;
            }
        }
        
        /// <remarks/>
        public string[] AddedLabels {
            get {
                return this.addedLabelsField;
            }
            set {
                this.addedLabelsField = value;
            }
        }
        
        /// <remarks/>
        public string[] DeletedLabels {
            get {
                return this.deletedLabelsField;
            }
            set {
                this.deletedLabelsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPVersionGroup {
        
        private int entryIdField;
        
        private string nameField;
        
        private string pathField;
        
        private int versionField;
        
        private string creatorField;
        
        private System.DateTime creationDateField;
        
        private string notesField;
        
        /// <remarks/>
        public int EntryId {
            get {
                return this.entryIdField;
            }
            set {
                this.entryIdField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string Path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }
        
        /// <remarks/>
        public int Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        public string Creator {
            get {
                return this.creatorField;
            }
            set {
                this.creatorField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime CreationDate {
            get {
                return this.creationDateField;
            }
            set {
                this.creationDateField = value;
            }
        }
        
        /// <remarks/>
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPVolume {
        
        private int idField;
        
        private string nameField;
        
        private int sourceLogicIdField;
        
        /// <remarks/>
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public int SourceLogicId {
            get {
                return this.sourceLogicIdField;
            }
            set {
                this.sourceLogicIdField = value;
            }
        }
    }
    
}
