/*
 * Holds the Web Access client's user options, filled once from a ConnectionSettingsResult in the
 * constructor and exposed through overrides of CommonConnectorOptions. Most properties are plain
 * field accessors, but five setters (delete on check-in, delete on undo checkout, metadata dialog
 * tab, recent import folder and import tab) also persist the new value. They do this by passing a
 * "[Section]Name" key to SaveSetting, which forwards it to AssociatedConnector. The email field
 * map is a cache that fills as it is used: GetEmailFieldMap asks the server, through a
 * WebAccessService built on the connector field, only for names not yet cached. Session counting
 * is likewise delegated to AssociatedConnector, and its failures are swallowed.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.WebAccess.ClientLib.WebAccess
{
    internal sealed class WAConnectorOptions : CommonConnectorOptions
    {
        /// <summary>
        /// Connector passed to the constructor; GetEmailFieldMap builds its WebAccessService from
        /// it. It is separate from AssociatedConnector, which SaveSetting and the session-count
        /// methods use instead.
        /// </summary>
        private WebAccessClientLib connector;
        /// <summary>
        /// These defaults hold only until the constructor runs, which overwrites each of them
        /// except lastCertifcateThumbprint and lastImage.
        /// </summary>
        private string importCertificateThumbprint = string.Empty;
        private string lastCertifcateThumbprint = string.Empty;
        private string importSignComment = string.Empty;
        private string lastSignComment = string.Empty;
        private byte[] importSigningImage = new byte[] { };
        private byte[] lastImage = new byte[] { };
        private string signingImageDirectory = string.Empty;
        private int metadataDialogStartTab = -1;

        /// <summary>
        /// cacheFieldValues and maxDropDownLength are not assigned by the constructor, so
        /// CacheFieldValues and MaxDropDownLength return false and 0.
        /// </summary>
        private bool cacheFieldValues;
        private int maxDropDownLength;
        private bool showMetadata;
        private bool copyACL;
        private bool keepExtension;
        private string checkoutPath;
        private int defaultVolume;
        private string defaultTemplate;
        private string autonameDefDocName;
        private bool useElectronicIcon;
        private bool autonameImportFiles;

        private bool columnGroupedByFoldersAndDocuments;
        private bool signExistingSignature;
        private bool removeExistingSignature;
        private bool useDefaultImportSignature;
        private bool trackingVersion;
        private bool signDocumentsOnImport;
        private bool extractOfficeDocumentText;
        private bool generateSearchableText;
        private string sendToOutlookFolder;
        private bool forceToSendToOutlookFolder;
        private bool autonameEmails;
        private string importConversionList = string.Empty;
        /// <summary>
        /// Initializers such as true here, or 300 for pdfImportResolution, are replaced by the
        /// constructor with the settings result's values. burnPDFAnnotationsOnLFImage and
        /// forceToSendToOutlookFolder are not copied from the result, so they keep their defaults.
        /// </summary>
        private bool enableIndexPages = true;
        private bool indexPages;
        private bool importPDFPages;
        private bool keepPDFFile = true;
        private bool importPreservePdfAnnotations;
        private bool burnPDFAnnotationsOnLFImage;
        private bool useAlternatePdfTextMethod;
        private int alternatePdfTextMethod;
        private int pdfImportResolution = 300;
        private bool pdfImportMonochrome;
        private int importSelectedTab = 1;
        private int importConflictDialog_NonVersioned1 = 1;
        private int importConflictDialog_NonVersioned2 = 1;
        private int importConflictDialog_Versioned = 1;
        private int importNameConflictOption;
        private int importNameConflictVersionControlOption;
        private string ocrEngineProgId = string.Empty;
        private string ocrLanguage = CommonConnectorOptions.DefaultOCRLanguage;
        private int ocrOptimization = 1;
        private bool ocrDecolumnize;
        private bool ocrAutoRotate = true;
        private bool attLeaveInMessage = true;
        private bool attSeparated;
        private bool autoApplyEmailFields;
        private bool fileDistribution;
        private string emailDefaultTemplate = string.Empty;
        private CommonLinkType emailLinkType;
        /// <summary>
        /// Cache of email field name to integer value. It starts as the server's map copied in the
        /// constructor and grows each time GetEmailFieldMap fetches names it did not hold.
        /// </summary>
        private Dictionary<string, int> emailFieldMap = new Dictionary<string, int>();
        private List<CommonLinkType> emailLinkTypes = new List<CommonLinkType>();

        private string deleteOnCheckin = string.Empty;
        private string deleteOnUndoCheckout = string.Empty;
        /// <summary>
        /// The getter returns the value loaded from the settings result. The setter stores the new
        /// value and persists it under a HiddenDialogs section key.
        /// </summary>
        public override string DeleteOnCheckin
        {
            get
            {
                return deleteOnCheckin;
            }
            set
            {
                deleteOnCheckin = value;
                // Saves on every assignment, even when the value is unchanged, unlike the tab and
                // folder setters further down.
                this.SaveSetting("[HiddenDialogs]DeleteOnCheckIn", value);
            }
        }

        public override string DeleteOnUndoCheckout
        {
            get
            {
                return deleteOnUndoCheckout;
            }
            set
            {
                deleteOnUndoCheckout = value;
                // Same rule as DeleteOnCheckin: stored in memory, then saved on every assignment
                // under its own HiddenDialogs key.
                this.SaveSetting("[HiddenDialogs]DeleteModifiedDocOnUndoCheckout", value);
            }
        }

        /// <summary>
        /// Copies each value straight into the backing fields rather than through the setters, so
        /// loading the settings triggers no SaveSetting calls. It does not assign
        /// AssociatedConnector.
        /// </summary>
        public WAConnectorOptions(ConnectionSettingsResult result,
            WebAccessClientLib connector)
            : base()
        {
            this.connector = connector;

            this.deleteOnUndoCheckout = result.DeleteOnUndoCheckout;
            this.deleteOnCheckin = result.DeleteOnCheckin;
            this.importSelectedTab = result.ImportSelectedTab;
            this.importConflictDialog_NonVersioned1 = result.ImportConflictDialog_NonVersioned1;
            this.importConflictDialog_NonVersioned2 = result.ImportConflictDialog_NonVersioned2;
            this.importConflictDialog_Versioned = result.ImportConflictDialog_Versioned;
            this.importNameConflictOption = result.ImportNameConflictOption;
            this.importNameConflictVersionControlOption = result.ImportNameConflictVersionControlOption;
            this.signDocumentsOnImport = result.SignOnImport;
            this.importConversionList = result.ImportConversionList;
            this.autonameImportFiles = result.AutonameImportFiles;
            this.autonameEmails = result.AutonameEmails;
            this.extractOfficeDocumentText = result.ExtractOfficeDocumentText;
            this.generateSearchableText = result.GenerateSearchableText;
            this.enableIndexPages = result.EnableIndexPages;
            this.indexPages = result.IndexPages;
            this.importPDFPages = result.ImportPDFPages;
            this.keepPDFFile = result.KeepPDFFile;
            this.importPreservePdfAnnotations = result.ImportPreservePdfAnnotations;
            this.useAlternatePdfTextMethod = result.UseAlternatePdfTextMethod;
            this.alternatePdfTextMethod = result.AlternatePdfTextMethod;
            this.pdfImportMonochrome = result.PdfImportMonochrome;
            this.pdfImportResolution = result.PdfImportResolution;
            // A null or empty engine id or language counts as absent and leaves the field default
            // in place; ocrLanguage then stays CommonConnectorOptions.DefaultOCRLanguage.
            if (!string.IsNullOrEmpty(result.OCREngineProgId))
            {
                this.ocrEngineProgId = result.OCREngineProgId;
            }

            if (!string.IsNullOrEmpty(result.OCRLanguage))
            {
                this.ocrLanguage = result.OCRLanguage;
            }

            this.ocrOptimization = result.OCROptimization;
            this.ocrDecolumnize = result.OCRDecolumnize;
            this.ocrAutoRotate = result.OCRAutoRotate;
            // The server's recent import folder is kept in sendToOutlookFolder, which backs the
            // RecentImportFolder property.
            this.sendToOutlookFolder = result.RecentImportFolder;
            this.attLeaveInMessage = result.AttachmentLeaveInMessage;
            this.attSeparated = result.AttachmentSeparated;
            this.autoApplyEmailFields = result.AutoApplyEmailFields;
            this.fileDistribution = result.FileDistribution;
            this.emailDefaultTemplate = result.EmailDefaultTemplate;
            // Expects at least one entry in EmailLinkTypes. Its first converted entry becomes the
            // default EmailLinkType, and the whole collection is converted again below for
            // EmailLinkTypes.
            this.emailLinkType = WebAccessConverter.From(result.EmailLinkTypes[0]);
            this.emailFieldMap = WebAccessConverter.From(result.EmailFieldMap);
            this.emailLinkTypes = WebAccessConverter.From(result.EmailLinkTypes);

            this.signExistingSignature = result.SignExistingSignature;
            this.removeExistingSignature = result.RemoveExistingSignature;
            this.useDefaultImportSignature = result.UseDefaultImportSignature;
            this.importCertificateThumbprint = result.ImportCertificateThumbprint;
            this.importSignComment = result.ImportSignComment;
            this.lastSignComment = result.LastSignComment;
            this.importSigningImage = result.ImportSigningImage;
            this.signingImageDirectory = result.SigningImageDirectory;
            this.metadataDialogStartTab = result.MetadataDialogStartTab;
            this.columnGroupedByFoldersAndDocuments = result.ColumnGroupedByFoldersAndDocuments;
            this.useElectronicIcon = result.UseElectronicIcon;
            this.trackingVersion = result.VersionTracking;
            this.keepExtension = result.KeepExtension;
            this.checkoutPath = result.CheckoutPath;
            this.defaultVolume = result.DefaultVolume;
            this.defaultTemplate = result.DefaultTemplate;
            this.autonameDefDocName = result.DefaultDocName;
            this.showMetadata = result.ShowMetadata;
            this.copyACL = result.CopyAcl;
        }

        /// <summary>
        /// Independent of the connector field: it stays null until a caller assigns it. While it is
        /// null, SaveSetting, GetSessionCountCore and UpdateSessionCountCore do nothing.
        /// </summary>
        public WebAccessClientLib AssociatedConnector { get; set; }

        public override bool CacheFieldValues
        {
            get
            {
                return cacheFieldValues;
            }
        }

        public override int MaxDropDownLength
        {
            get
            {
                return maxDropDownLength;
            }
        }

        /// <summary>
        /// Backed by autonameDefDocName, loaded from result.DefaultDocName. Setting it, like the
        /// other plain setters here, changes only the in-memory value and saves nothing.
        /// </summary>
        public override string DefaultDocName
        {
            get
            {
                return autonameDefDocName;
            }
            set
            {
                autonameDefDocName = value;
            }
        }

        public override bool AutonameImportFiles
        {
            get
            {
                return autonameImportFiles;
            }
            set
            {
                autonameImportFiles = value;
            }
        }

        public override bool AutonameEmails
        {
            get
            {
                return autonameEmails;
            }
            set
            {
                autonameEmails = value;
            }
        }

        public override bool CopyAcl
        {
            get
            {
                return copyACL;
            }
            set
            {
                copyACL = value;
            }
        }

        public override bool KeepExtension
        {
            get
            {
                return keepExtension;
            }
            set
            {
                keepExtension = value;
            }
        }

        public override string CheckoutPath
        {
            get
            {
                return checkoutPath;
            }
            set
            {
                checkoutPath = value;
            }
        }

        public override int DefaultVolume
        {
            get
            {
                return defaultVolume;
            }
            set
            {
                defaultVolume = value;
            }
        }

        public override string DefaultTemplate
        {
            get
            {
                return defaultTemplate;
            }
            set
            {
                defaultTemplate = value;
            }
        }

        public override bool UseElectronicIcon
        {
            get
            {
                return useElectronicIcon;
            }

            set
            {
                useElectronicIcon = value;
            }
        }

        public override bool ColumnGroupedByFoldersAndDocuments
        {
            get
            {
                return columnGroupedByFoldersAndDocuments;
            }

            set
            {
                columnGroupedByFoldersAndDocuments = value;
            }
        }

        /// <summary>
        /// Backed by trackingVersion, which the constructor loads from result.VersionTracking.
        /// </summary>
        public override bool VersionTracking
        {
            get
            {
                return trackingVersion;
            }
            set
            {
                trackingVersion = value;
            }
        }

        public override bool ShowMetadata
        {
            get
            {
                return showMetadata;
            }
            set
            {
                showMetadata = value;
            }
        }

        public override bool SignExistingSignature
        {
            get
            {
                return signExistingSignature;
            }

            set
            {
                signExistingSignature = value;
            }
        }

        public override bool RemoveExistingSignature
        {
            get
            {
                return removeExistingSignature;
            }

            set
            {
                removeExistingSignature = value;
            }
        }

        public override bool UseDefaultImportSignature
        {
            get
            {
                return useDefaultImportSignature;
            }

            set
            {
                useDefaultImportSignature = value;
            }
        }

        public override string ImportCertificateThumbprint
        {
            get
            {
                return importCertificateThumbprint;
            }

            set
            {
                importCertificateThumbprint = value;
            }
        }

        public override string LastCertifcateThumbprint
        {
            get
            {
                return lastCertifcateThumbprint;
            }

            set
            {
                lastCertifcateThumbprint = value;
            }
        }

        public override string ImportSignComment
        {
            get
            {
                return importSignComment;
            }

            set
            {
                importSignComment = value;
            }
        }

        public override string LastSignComment
        {
            get
            {
                return lastSignComment;
            }

            set
            {
                lastSignComment = value;
            }
        }

        /// <summary>
        /// Returns the stored array itself rather than a copy, so a caller that edits its bytes
        /// changes the option held here.
        /// </summary>
        public override byte[] ImportSigningImage
        {
            get
            {
                return importSigningImage;
            }

            set
            {
                importSigningImage = value;
            }
        }

        public override byte[] LastImage
        {
            get
            {
                return lastImage;
            }

            set
            {
                lastImage = value;
                var imageString = string.Empty;
                if (value != null)
                {
                    imageString = System.Convert.ToBase64String(value);
                }
            }
        }

        public override string SigningImageDirectory
        {
            get
            {
                return signingImageDirectory;
            }

            set
            {
                signingImageDirectory = value;
            }
        }

        /// <summary>
        /// Getter starts at the value from the settings result.
        /// </summary>
        public override int MetadataDialogStartTab
        {
            get
            {
                return metadataDialogStartTab;
            }

            set
            {
                // Only a changed value is stored and saved, so reassigning the current tab writes
                // nothing. For example, going from -1 to 2 saves the string "2" under the Settings
                // section key.
                if (metadataDialogStartTab != value)
                {
                    metadataDialogStartTab = value;

                    this.SaveSetting("[Settings]MetadataDialogStartTab", value.ToString());
                }
            }
        }

        /// <summary>
        /// Reads and writes the sendToOutlookFolder field and persists it under the Settings
        /// section key SendToOutlookFolder.
        /// </summary>
        public override string RecentImportFolder
        {
            get
            {
                return sendToOutlookFolder;
            }

            set
            {
                // The comparison ignores case, so changing only letter case, such as Docs to docs,
                // neither updates the field nor saves. A null field and a null value also count as
                // equal, so assigning null leaves everything unchanged.
                if (!string.Equals(sendToOutlookFolder, value, StringComparison.OrdinalIgnoreCase))
                {
                    sendToOutlookFolder = value;

                    this.SaveSetting("[Settings]SendToOutlookFolder", value);
                }
            }
        }

        public override bool ForceToRecentImportFolder
        {
            get
            {
                return forceToSendToOutlookFolder;
            }
        }

        /// <summary>
        /// IndexPages and the read-only options after it have no setter. Each one keeps what the
        /// constructor copied from the settings result, or its field default where nothing was
        /// copied.
        /// </summary>
        public override bool IndexPages
        {
            get
            {
                return indexPages;
            }
        }

        public override bool ImportPDFPages
        {
            get
            {
                return importPDFPages;
            }
        }

        public override bool KeepPDFFile
        {
            get
            {
                return keepPDFFile;
            }
        }

        public override bool ImportPreservePdfAnnotations
        {
            get
            {
                return importPreservePdfAnnotations;
            }
        }

        public override bool BurnPDFAnnotationsOnLFImage
        {
            get
            {
                return burnPDFAnnotationsOnLFImage;
            }
        }

        public override bool UseAlternatePdfTextMethod
        {
            get
            {
                return useAlternatePdfTextMethod;
            }
        }

        public override int AlternatePdfTextMethod
        {
            get
            {
                return alternatePdfTextMethod;
            }
        }

        public override int PdfImportResolution
        {
            get
            {
                return pdfImportResolution;
            }
        }

        public override bool PdfImportMonochrome
        {
            get
            {
                return pdfImportMonochrome;
            }
        }

        public override int ImportSelectedTab
        {
            get
            {
                return importSelectedTab;
            }

            set
            {
                // Same change-only rule as MetadataDialogStartTab; the new value is saved as its
                // decimal string.
                if (importSelectedTab != value)
                {
                    importSelectedTab = value;

                    this.SaveSetting("[Settings]ImportSelectedTab", value.ToString());
                }
            }
        }

        public override int ImportConflictDialog_NonVersioned1
        {
            get
            {
                return importConflictDialog_NonVersioned1;
            }
        }

        public override int ImportConflictDialog_NonVersioned2
        {
            get
            {
                return importConflictDialog_NonVersioned2;
            }
        }

        public override int ImportConflictDialog_Versioned
        {
            get
            {
                return importConflictDialog_Versioned;
            }
        }

        public override int ImportNameConflictOption
        {
            get
            {
                return importNameConflictOption;
            }
        }

        public override int ImportNameConflictVersionControlOption
        {
            get
            {
                return importNameConflictVersionControlOption;
            }
        }

        public override bool SignOnImport
        {
            get
            {
                return signDocumentsOnImport;
            }
        }

        public override string ImportConversionList
        {
            get
            {
                return importConversionList;
            }
        }

        public override bool ExtractOfficeDocumentText
        {
            get
            {
                return extractOfficeDocumentText;
            }
        }

        public override bool GenerateSearchableText
        {
            get
            {
                return generateSearchableText;
            }
        }

        public override bool EnableIndexPages
        {
            get
            {
                return enableIndexPages;
            }
        }

        public override bool AttachmentLeaveInMessage
        {
            get
            {
                return attLeaveInMessage;
            }
        }

        public override bool AttachmentSeparated
        {
            get
            {
                return attSeparated;
            }
        }

        public override bool AutoApplyEmailFields
        {
            get
            {
                return autoApplyEmailFields;
            }
        }

        public override bool FileDistribution
        {
            get
            {
                return fileDistribution;
            }
        }

        public override string EmailDefaultTemplate
        {
            get
            {
                return emailDefaultTemplate;
            }
        }

        public override CommonLinkType EmailLinkType
        {
            get
            {
                return emailLinkType;
            }
        }

        /// <summary>
        /// Returns the internal list rather than a copy, so callers that modify it change these
        /// options.
        /// </summary>
        public override IList<CommonLinkType> EmailLinkTypes
        {
            get
            {
                return emailLinkTypes;
            }
        }

        /// <summary>
        /// Answers from the emailFieldMap cache, fetching only uncached names from the server in
        /// one batch. It then returns a new dictionary holding just the requested names that are
        /// mapped. Example: with cache {A:1} and names [A, B], only B is requested; the server
        /// returns {B:5}, the cache becomes {A:1, B:5} and the result is {A:1, B:5}. A name the
        /// server does not return is left out of the result and requested again on the next call.
        /// </summary>
        public override IDictionary<string, int> GetEmailFieldMap(IEnumerable<string> fieldNames)
        {
            List<string> list = new List<string>();

            foreach (string name in fieldNames)
            {
                if (!emailFieldMap.ContainsKey(name))
                {
                    list.Add(name);
                }
            }

            // No service is created, and no server call is made, when every requested name is
            // already cached.
            if (list.Count > 0)
            {
                using (WebAccessService service = new WebAccessService(this.connector))
                {
                    foreach (KeyValuePair<string, int> pair in service.GetEmailFieldMap(list))
                    {
                        // Uses Add rather than the indexer, so a returned key that is already
                        // cached throws ArgumentException. Pairs added before that point stay in
                        // the cache.
                        emailFieldMap.Add(pair.Key, pair.Value);
                    }
                }
            }

            Dictionary<string, int> dic = new Dictionary<string, int>();
            // fieldNames is enumerated a second time here, so it must yield the same names again.
            // A mapped name listed twice makes dic.Add throw on its second occurrence.
            foreach (string key in fieldNames)
            {
                if (emailFieldMap.ContainsKey(key))
                {
                    dic.Add(key, emailFieldMap[key]);
                }
            }

            return dic;
        }

        public override string OCREngineProgId
        {
            get
            {
                return ocrEngineProgId;
            }
        }

        public override string OCRLanguage
        {
            get
            {
                return ocrLanguage;
            }
        }

        public override int OCROptimization
        {
            get
            {
                return ocrOptimization;
            }
        }

        public override bool OCRDecolumnize
        {
            get
            {
                return ocrDecolumnize;
            }
        }

        public override bool OCRAutoRotate
        {
            get
            {
                return ocrAutoRotate;
            }
        }

        /// <summary>
        /// Forwards a "[Section]Name" key and its string value to AssociatedConnector. Any
        /// exception is swallowed, so a failed save leaves the in-memory property changed but not
        /// persisted.
        /// </summary>
        public void SaveSetting(string key, string v)
        {
            try
            {
                if (this.AssociatedConnector != null)
                {
                    this.AssociatedConnector.SaveSetting(key, v);
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the connector's session count string, or an empty string when
        /// AssociatedConnector is null or the call throws.
        /// </summary>
        protected override string GetSessionCountCore()
        {
            try
            {
                if (this.AssociatedConnector != null)
                {
                    return this.AssociatedConnector.GetSessionCount();
                }
            }
            catch { }

            return string.Empty;
        }

        /// <summary>
        /// Asks AssociatedConnector to update the session count. It does nothing when no connector
        /// is assigned and ignores any exception.
        /// </summary>
        protected override void UpdateSessionCountCore()
        {
            try
            {
                if (this.AssociatedConnector != null)
                {
                    this.AssociatedConnector.SetSesstionCount();
                }
            }
            catch { }
        }
    }
}
