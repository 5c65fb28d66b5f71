namespace Obnevio.OfficePlugin.WebAccess.Monitor.OfficeIntegrationServiceWsdl {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class ConnectionSettingsResult : OPResult {
        
        private string deleteOnCheckinField;
        
        private string promptReadonlyWarningField;
        
        private string deleteOnUndoCheckoutField;
        
        private string defaultDocNameField;
        
        private bool autonameImportFilesField;
        
        private bool autonameEmailsField;
        
        private bool copyAclField;
        
        private bool cacheFieldValuesField;
        
        private int maxDropDownLengthField;
        
        private bool keepExtensionField;
        
        private string checkoutPathField;
        
        private int defaultVolumeField;
        
        private string defaultTemplateField;
        
        private bool useElectronicIconField;
        
        private bool columnGroupedByFoldersAndDocumentsField;
        
        private bool versionTrackingField;
        
        private bool showMetadataField;
        
        private bool signExistingSignatureField;
        
        private bool removeExistingSignatureField;
        
        private bool useDefaultImportSignatureField;
        
        private string importCertificateThumbprintField;
        
        private string lastCertifcateThumbprintField;
        
        private string importSignCommentField;
        
        private string lastSignCommentField;
        
        private byte[] importSigningImageField;
        
        private byte[] lastImageField;
        
        private string signingImageDirectoryField;
        
        private int metadataDialogStartTabField;
        
        private int defaultViewWithinLinkTabField;
        
        private bool signOnImportField;
        
        private string importConversionListField;
        
        private bool extractOfficeDocumentTextField;
        
        private bool generateSearchableTextField;
        
        private bool extractOnImportField;
        
        private bool enableIndexPagesField;
        
        private bool indexPagesField;
        
        private bool importPDFPagesField;
        
        private bool keepPDFFileField;
        
        private bool importPreservePdfAnnotationsField;
        
        private bool useAlternatePdfTextMethodField;
        
        private int alternatePdfTextMethodField;
        
        private int pdfImportResolutionField;
        
        private bool pdfImportMonochromeField;
        
        private string defaultImportFolderField;
        
        private string recentImportFolderField;
        
        private int importSelectedTabField;
        
        private int importConflictDialog_NonVersioned1Field;
        
        private int importConflictDialog_NonVersioned2Field;
        
        private int importConflictDialog_VersionedField;
        
        private int importNameConflictOptionField;
        
        private int importNameConflictVersionControlOptionField;
        
        private bool attachmentLeaveInMessageField;
        
        private bool attachmentSeparatedField;
        
        private bool autoApplyEmailFieldsField;
        
        private bool fileDistributionField;
        
        private int msgImpOptionFlagsField;
        
        private string emailDefaultTemplateField;
        
        private OPLinkType emailLinkTypeField;
        
        private bool mailItemLinkToMessageField;
        
        private OPOutlookFieldMap[] emailFieldMapField;
        
        private OPLinkType[] emailLinkTypesField;
        
        private string oCREngineProgIdField;
        
        private string oCRLanguageField;
        
        private int oCROptimizationField;
        
        private bool oCRDecolumnizeField;
        
        private bool oCRAutoRotateField;
        
        private string exportEmailLinkModeField;
        
        private bool exportEmailSendCopyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string DeleteOnCheckin {
            get {
                return this.deleteOnCheckinField;
            }
            set {
                this.deleteOnCheckinField = value;
                this.RaisePropertyChanged("DeleteOnCheckin");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string PromptReadonlyWarning {
            get {
                return this.promptReadonlyWarningField;
            }
            set {
                this.promptReadonlyWarningField = value;
                this.RaisePropertyChanged("PromptReadonlyWarning");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string DeleteOnUndoCheckout {
            get {
                return this.deleteOnUndoCheckoutField;
            }
            set {
                this.deleteOnUndoCheckoutField = value;
                this.RaisePropertyChanged("DeleteOnUndoCheckout");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string DefaultDocName {
            get {
                return this.defaultDocNameField;
            }
            set {
                this.defaultDocNameField = value;
                this.RaisePropertyChanged("DefaultDocName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool AutonameImportFiles {
            get {
                return this.autonameImportFilesField;
            }
            set {
                this.autonameImportFilesField = value;
                this.RaisePropertyChanged("AutonameImportFiles");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool AutonameEmails {
            get {
                return this.autonameEmailsField;
            }
            set {
                this.autonameEmailsField = value;
                this.RaisePropertyChanged("AutonameEmails");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool CopyAcl {
            get {
                return this.copyAclField;
            }
            set {
                this.copyAclField = value;
                this.RaisePropertyChanged("CopyAcl");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public bool CacheFieldValues {
            get {
                return this.cacheFieldValuesField;
            }
            set {
                this.cacheFieldValuesField = value;
                this.RaisePropertyChanged("CacheFieldValues");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public int MaxDropDownLength {
            get {
                return this.maxDropDownLengthField;
            }
            set {
                this.maxDropDownLengthField = value;
                this.RaisePropertyChanged("MaxDropDownLength");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public bool KeepExtension {
            get {
                return this.keepExtensionField;
            }
            set {
                this.keepExtensionField = value;
                this.RaisePropertyChanged("KeepExtension");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string CheckoutPath {
            get {
                return this.checkoutPathField;
            }
            set {
                this.checkoutPathField = value;
                this.RaisePropertyChanged("CheckoutPath");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public int DefaultVolume {
            get {
                return this.defaultVolumeField;
            }
            set {
                this.defaultVolumeField = value;
                this.RaisePropertyChanged("DefaultVolume");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string DefaultTemplate {
            get {
                return this.defaultTemplateField;
            }
            set {
                this.defaultTemplateField = value;
                this.RaisePropertyChanged("DefaultTemplate");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public bool UseElectronicIcon {
            get {
                return this.useElectronicIconField;
            }
            set {
                this.useElectronicIconField = value;
                this.RaisePropertyChanged("UseElectronicIcon");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public bool ColumnGroupedByFoldersAndDocuments {
            get {
                return this.columnGroupedByFoldersAndDocumentsField;
            }
            set {
                this.columnGroupedByFoldersAndDocumentsField = value;
                this.RaisePropertyChanged("ColumnGroupedByFoldersAndDocuments");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public bool VersionTracking {
            get {
                return this.versionTrackingField;
            }
            set {
                this.versionTrackingField = value;
                this.RaisePropertyChanged("VersionTracking");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public bool ShowMetadata {
            get {
                return this.showMetadataField;
            }
            set {
                this.showMetadataField = value;
                this.RaisePropertyChanged("ShowMetadata");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public bool SignExistingSignature {
            get {
                return this.signExistingSignatureField;
            }
            set {
                this.signExistingSignatureField = value;
                this.RaisePropertyChanged("SignExistingSignature");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public bool RemoveExistingSignature {
            get {
                return this.removeExistingSignatureField;
            }
            set {
                this.removeExistingSignatureField = value;
                this.RaisePropertyChanged("RemoveExistingSignature");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public bool UseDefaultImportSignature {
            get {
                return this.useDefaultImportSignatureField;
            }
            set {
                this.useDefaultImportSignatureField = value;
                this.RaisePropertyChanged("UseDefaultImportSignature");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string ImportCertificateThumbprint {
            get {
                return this.importCertificateThumbprintField;
            }
            set {
                this.importCertificateThumbprintField = value;
                this.RaisePropertyChanged("ImportCertificateThumbprint");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public string LastCertifcateThumbprint {
            get {
                return this.lastCertifcateThumbprintField;
            }
            set {
                this.lastCertifcateThumbprintField = value;
                this.RaisePropertyChanged("LastCertifcateThumbprint");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public string ImportSignComment {
            get {
                return this.importSignCommentField;
            }
            set {
                this.importSignCommentField = value;
                this.RaisePropertyChanged("ImportSignComment");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public string LastSignComment {
            get {
                return this.lastSignCommentField;
            }
            set {
                this.lastSignCommentField = value;
                this.RaisePropertyChanged("LastSignComment");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=24)]
        public byte[] ImportSigningImage {
            get {
                return this.importSigningImageField;
            }
            set {
                this.importSigningImageField = value;
                this.RaisePropertyChanged("ImportSigningImage");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=25)]
        public byte[] LastImage {
            get {
                return this.lastImageField;
            }
            set {
                this.lastImageField = value;
                this.RaisePropertyChanged("LastImage");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=26)]
        public string SigningImageDirectory {
            get {
                return this.signingImageDirectoryField;
            }
            set {
                this.signingImageDirectoryField = value;
                this.RaisePropertyChanged("SigningImageDirectory");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=27)]
        public int MetadataDialogStartTab {
            get {
                return this.metadataDialogStartTabField;
            }
            set {
                this.metadataDialogStartTabField = value;
                this.RaisePropertyChanged("MetadataDialogStartTab");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=28)]
        public int DefaultViewWithinLinkTab {
            get {
                return this.defaultViewWithinLinkTabField;
            }
            set {
                this.defaultViewWithinLinkTabField = value;
                this.RaisePropertyChanged("DefaultViewWithinLinkTab");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=29)]
        public bool SignOnImport {
            get {
                return this.signOnImportField;
            }
            set {
                this.signOnImportField = value;
                this.RaisePropertyChanged("SignOnImport");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=30)]
        public string ImportConversionList {
            get {
                return this.importConversionListField;
            }
            set {
                this.importConversionListField = value;
                this.RaisePropertyChanged("ImportConversionList");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=31)]
        public bool ExtractOfficeDocumentText {
            get {
                return this.extractOfficeDocumentTextField;
            }
            set {
                this.extractOfficeDocumentTextField = value;
                this.RaisePropertyChanged("ExtractOfficeDocumentText");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=32)]
        public bool GenerateSearchableText {
            get {
                return this.generateSearchableTextField;
            }
            set {
                this.generateSearchableTextField = value;
                this.RaisePropertyChanged("GenerateSearchableText");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=33)]
        public bool ExtractOnImport {
            get {
                return this.extractOnImportField;
            }
            set {
                this.extractOnImportField = value;
                this.RaisePropertyChanged("ExtractOnImport");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=34)]
        public bool EnableIndexPages {
            get {
                return this.enableIndexPagesField;
            }
            set {
                this.enableIndexPagesField = value;
                this.RaisePropertyChanged("EnableIndexPages");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=35)]
        public bool IndexPages {
            get {
                return this.indexPagesField;
            }
            set {
                this.indexPagesField = value;
                this.RaisePropertyChanged("IndexPages");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=36)]
        public bool ImportPDFPages {
            get {
                return this.importPDFPagesField;
            }
            set {
                this.importPDFPagesField = value;
                this.RaisePropertyChanged("ImportPDFPages");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=37)]
        public bool KeepPDFFile {
            get {
                return this.keepPDFFileField;
            }
            set {
                this.keepPDFFileField = value;
                this.RaisePropertyChanged("KeepPDFFile");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=38)]
        public bool ImportPreservePdfAnnotations {
            get {
                return this.importPreservePdfAnnotationsField;
            }
            set {
                this.importPreservePdfAnnotationsField = value;
                this.RaisePropertyChanged("ImportPreservePdfAnnotations");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=39)]
        public bool UseAlternatePdfTextMethod {
            get {
                return this.useAlternatePdfTextMethodField;
            }
            set {
                this.useAlternatePdfTextMethodField = value;
                this.RaisePropertyChanged("UseAlternatePdfTextMethod");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=40)]
        public int AlternatePdfTextMethod {
            get {
                return this.alternatePdfTextMethodField;
            }
            set {
                this.alternatePdfTextMethodField = value;
                this.RaisePropertyChanged("AlternatePdfTextMethod");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=41)]
        public int PdfImportResolution {
            get {
                return this.pdfImportResolutionField;
            }
            set {
                this.pdfImportResolutionField = value;
                this.RaisePropertyChanged("PdfImportResolution");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=42)]
        public bool PdfImportMonochrome {
            get {
                return this.pdfImportMonochromeField;
            }
            set {
                this.pdfImportMonochromeField = value;
                this.RaisePropertyChanged("PdfImportMonochrome");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=43)]
        public string DefaultImportFolder {
            get {
                return this.defaultImportFolderField;
            }
            set {
                this.defaultImportFolderField = value;
                this.RaisePropertyChanged("DefaultImportFolder");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=44)]
        public string RecentImportFolder {
            get {
                return this.recentImportFolderField;
            }
            set {
                this.recentImportFolderField = value;
                this.RaisePropertyChanged("RecentImportFolder");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=45)]
        public int ImportSelectedTab {
            get {
                return this.importSelectedTabField;
            }
            set {
                this.importSelectedTabField = value;
                this.RaisePropertyChanged("ImportSelectedTab");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=46)]
        public int ImportConflictDialog_NonVersioned1 {
            get {
                return this.importConflictDialog_NonVersioned1Field;
            }
            set {
                this.importConflictDialog_NonVersioned1Field = value;
                this.RaisePropertyChanged("ImportConflictDialog_NonVersioned1");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=47)]
        public int ImportConflictDialog_NonVersioned2 {
            get {
                return this.importConflictDialog_NonVersioned2Field;
            }
            set {
                this.importConflictDialog_NonVersioned2Field = value;
                this.RaisePropertyChanged("ImportConflictDialog_NonVersioned2");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=48)]
        public int ImportConflictDialog_Versioned {
            get {
                return this.importConflictDialog_VersionedField;
            }
            set {
                this.importConflictDialog_VersionedField = value;
                this.RaisePropertyChanged("ImportConflictDialog_Versioned");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=49)]
        public int ImportNameConflictOption {
            get {
                return this.importNameConflictOptionField;
            }
            set {
                this.importNameConflictOptionField = value;
                this.RaisePropertyChanged("ImportNameConflictOption");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=50)]
        public int ImportNameConflictVersionControlOption {
            get {
                return this.importNameConflictVersionControlOptionField;
            }
            set {
                this.importNameConflictVersionControlOptionField = value;
                this.RaisePropertyChanged("ImportNameConflictVersionControlOption");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=51)]
        public bool AttachmentLeaveInMessage {
            get {
                return this.attachmentLeaveInMessageField;
            }
            set {
                this.attachmentLeaveInMessageField = value;
                this.RaisePropertyChanged("AttachmentLeaveInMessage");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=52)]
        public bool AttachmentSeparated {
            get {
                return this.attachmentSeparatedField;
            }
            set {
                this.attachmentSeparatedField = value;
                this.RaisePropertyChanged("AttachmentSeparated");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=53)]
        public bool AutoApplyEmailFields {
            get {
                return this.autoApplyEmailFieldsField;
            }
            set {
                this.autoApplyEmailFieldsField = value;
                this.RaisePropertyChanged("AutoApplyEmailFields");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=54)]
        public bool FileDistribution {
            get {
                return this.fileDistributionField;
            }
            set {
                this.fileDistributionField = value;
                this.RaisePropertyChanged("FileDistribution");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=55)]
        public int MsgImpOptionFlags {
            get {
                return this.msgImpOptionFlagsField;
            }
            set {
                this.msgImpOptionFlagsField = value;
                this.RaisePropertyChanged("MsgImpOptionFlags");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=56)]
        public string EmailDefaultTemplate {
            get {
                return this.emailDefaultTemplateField;
            }
            set {
                this.emailDefaultTemplateField = value;
                this.RaisePropertyChanged("EmailDefaultTemplate");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=57)]
        public OPLinkType EmailLinkType {
            get {
                return this.emailLinkTypeField;
            }
            set {
                this.emailLinkTypeField = value;
                this.RaisePropertyChanged("EmailLinkType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=58)]
        public bool MailItemLinkToMessage {
            get {
                return this.mailItemLinkToMessageField;
            }
            set {
                this.mailItemLinkToMessageField = value;
                this.RaisePropertyChanged("MailItemLinkToMessage");
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=59)]
        public OPOutlookFieldMap[] EmailFieldMap {
            get {
                return this.emailFieldMapField;
            }
            set {
                this.emailFieldMapField = value;
                this.RaisePropertyChanged("EmailFieldMap");
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=60)]
        public OPLinkType[] EmailLinkTypes {
            get {
                return this.emailLinkTypesField;
            }
            set {
                this.emailLinkTypesField = value;
                this.RaisePropertyChanged("EmailLinkTypes");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=61)]
        public string OCREngineProgId {
            get {
                return this.oCREngineProgIdField;
            }
            set {
                this.oCREngineProgIdField = value;
                this.RaisePropertyChanged("OCREngineProgId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=62)]
        public string OCRLanguage {
            get {
                return this.oCRLanguageField;
            }
            set {
                this.oCRLanguageField = value;
                this.RaisePropertyChanged("OCRLanguage");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=63)]
        public int OCROptimization {
            get {
                return this.oCROptimizationField;
            }
            set {
                this.oCROptimizationField = value;
                this.RaisePropertyChanged("OCROptimization");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=64)]
        public bool OCRDecolumnize {
            get {
                return this.oCRDecolumnizeField;
            }
            set {
                this.oCRDecolumnizeField = value;
                this.RaisePropertyChanged("OCRDecolumnize");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=65)]
        public bool OCRAutoRotate {
            get {
                return this.oCRAutoRotateField;
            }
            set {
                this.oCRAutoRotateField = value;
                this.RaisePropertyChanged("OCRAutoRotate");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=66)]
        public string ExportEmailLinkMode {
            get {
                return this.exportEmailLinkModeField;
            }
            set {
                this.exportEmailLinkModeField = value;
                this.RaisePropertyChanged("ExportEmailLinkMode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=67)]
        public bool ExportEmailSendCopy {
            get {
                return this.exportEmailSendCopyField;
            }
            set {
                this.exportEmailSendCopyField = value;
                this.RaisePropertyChanged("ExportEmailSendCopy");
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPDataResultOfArrayOfString : OPResult {
        
        private string[] resultField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public string[] Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
                this.RaisePropertyChanged("Result");
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class AuthenticationResult : OPResult {
        
        private int portField;
        
        private string userNameField;
        
        private string serverNameField;
        
        private bool sharedField;
        
        private int featureRightField;
        
        private int auditClassesField;
        
        private string[] serverFeaturesField;
        
        private bool readOnlyField;
        
        private int privilegesField;
        
        private string userSidField;
        
        private string wAVersionField;
        
        private bool createNewSessionField;
        
        private string localeNameField;
        
        private string timeZoneIdField;
        
        private string calendarTypeField;
        
        private bool cloudModeField;
        
        private string hiddenFeaturesField;
        
        private string repositoryDisplayNameField;
        
        private string accountIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int Port {
            get {
                return this.portField;
            }
            set {
                this.portField = value;
                this.RaisePropertyChanged("Port");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
                this.RaisePropertyChanged("UserName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ServerName {
            get {
                return this.serverNameField;
            }
            set {
                this.serverNameField = value;
                this.RaisePropertyChanged("ServerName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool Shared {
            get {
                return this.sharedField;
            }
            set {
                this.sharedField = value;
                this.RaisePropertyChanged("Shared");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int FeatureRight {
            get {
                return this.featureRightField;
            }
            set {
                this.featureRightField = value;
                this.RaisePropertyChanged("FeatureRight");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int AuditClasses {
            get {
                return this.auditClassesField;
            }
            set {
                this.auditClassesField = value;
                this.RaisePropertyChanged("AuditClasses");
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=6)]
        public string[] ServerFeatures {
            get {
                return this.serverFeaturesField;
            }
            set {
                this.serverFeaturesField = value;
                this.RaisePropertyChanged("ServerFeatures");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public bool ReadOnly {
            get {
                return this.readOnlyField;
            }
            set {
                this.readOnlyField = value;
                this.RaisePropertyChanged("ReadOnly");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public int Privileges {
            get {
                return this.privilegesField;
            }
            set {
                this.privilegesField = value;
                this.RaisePropertyChanged("Privileges");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string UserSid {
            get {
                return this.userSidField;
            }
            set {
                this.userSidField = value;
                this.RaisePropertyChanged("UserSid");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string WAVersion {
            get {
                return this.wAVersionField;
            }
            set {
                this.wAVersionField = value;
                this.RaisePropertyChanged("WAVersion");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public bool CreateNewSession {
            get {
                return this.createNewSessionField;
            }
            set {
                this.createNewSessionField = value;
                this.RaisePropertyChanged("CreateNewSession");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string LocaleName {
            get {
                return this.localeNameField;
            }
            set {
                this.localeNameField = value;
                this.RaisePropertyChanged("LocaleName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string TimeZoneId {
            get {
                return this.timeZoneIdField;
            }
            set {
                this.timeZoneIdField = value;
                this.RaisePropertyChanged("TimeZoneId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string CalendarType {
            get {
                return this.calendarTypeField;
            }
            set {
                this.calendarTypeField = value;
                this.RaisePropertyChanged("CalendarType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public bool CloudMode {
            get {
                return this.cloudModeField;
            }
            set {
                this.cloudModeField = value;
                this.RaisePropertyChanged("CloudMode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string HiddenFeatures {
            get {
                return this.hiddenFeaturesField;
            }
            set {
                this.hiddenFeaturesField = value;
                this.RaisePropertyChanged("HiddenFeatures");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string RepositoryDisplayName {
            get {
                return this.repositoryDisplayNameField;
            }
            set {
                this.repositoryDisplayNameField = value;
                this.RaisePropertyChanged("RepositoryDisplayName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string AccountId {
            get {
                return this.accountIdField;
            }
            set {
                this.accountIdField = value;
                this.RaisePropertyChanged("AccountId");
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentContents", WrapperNamespace="http://www.obnevio.com/webservices/webaccess8/", IsWrapped=true)]
    public class GetDocumentContentsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/", Order=0)]
        public string repositoryName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/", Order=1)]
        public int docId;
        
        public GetDocumentContentsRequest() {
        }
        
        public GetDocumentContentsRequest(string repositoryName, int docId) {
            this.repositoryName = repositoryName;
            this.docId = docId;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentContentsResponse", WrapperNamespace="http://www.obnevio.com/webservices/webaccess8/", IsWrapped=true)]
    public class GetDocumentContentsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetDocumentContentsResult;
        
        public GetDocumentContentsResponse() {
        }
        
        public GetDocumentContentsResponse(byte[] GetDocumentContentsResult) {
            this.GetDocumentContentsResult = GetDocumentContentsResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetDocumentContents", WrapperNamespace="http://www.obnevio.com/webservices/webaccess8/", IsWrapped=true)]
    public class SetDocumentContentsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/", Order=0)]
        public string repositoryName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/", Order=1)]
        public int docId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] contents;
        
        public SetDocumentContentsRequest() {
        }
        
        public SetDocumentContentsRequest(string repositoryName, int docId, byte[] contents) {
            this.repositoryName = repositoryName;
            this.docId = docId;
            this.contents = contents;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetDocumentContentsResponse", WrapperNamespace="http://www.obnevio.com/webservices/webaccess8/", IsWrapped=true)]
    public class SetDocumentContentsResponse {
        
        public SetDocumentContentsResponse() {
        }
    }
}
