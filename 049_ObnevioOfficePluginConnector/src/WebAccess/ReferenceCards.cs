/*
 * Turns the connection settings a Web Access server returns into the options object the Office
 * plugin reads, through WAConnectorOptions. Its constructor copies a ConnectionSettingsResult into
 * private fields once. Where the result leaves a few values empty, it keeps the field-initializer
 * defaults, and it loads the last signing image and certificate thumbprint from the registry
 * profile. Most properties then return those cached values, and some setters write changes back,
 * either to server settings through SaveSetting and AssociatedConnector or to the registry.
 * GetEmailFieldMap fills an in-memory field map from the service on demand, and QuickSearchOptions
 * reads its stored setting on first use once a connector is present. LFSetting and ConnectionInfo
 * are small holders for a key/value pair and for the details of one connection.
 */
namespace Obnevio.OfficePlugin.Connector.WebAccess
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Web.Services;

    /// <summary>
    /// Holds one key/value pair; the constructor sets both properties and checks neither for null
    /// or empty.
    /// </summary>
    internal class LFSetting
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public LFSetting(string key, string v)
        {
            this.Key = key;
            this.Value = v;
        }
    }
    /// <summary>
    /// Carries the user, repository, password and authentication choice for one connection; it does
    /// no validation and makes no connection itself.
    /// </summary>
    internal class ConnectionInfo
    {
        public bool WindowsAuthentication { get; set; }

        //
        // Summary:
        //     Gets and sets the name repository that is associated with this connection.
        public string Repository { get; set; }

        //
        // Summary:
        //     Gets and sets the name of the user that is associated with this connection.
        public string User { get; set; }
        public string WebDecrypt(Guid uuid)
        {
            return this.Password;
        }
        public string Password { get; set; }
    }
    /// <summary>
    /// Options for one Web Access connection, built from a single server settings snapshot. Getters
    /// read fields filled once in the constructor, so a later change on the server is seen only by
    /// a new instance. Setters that persist update the field first and then save, and SaveSetting
    /// swallows save failures, so the in-memory value can differ from what is stored.
    /// </summary>
    internal sealed class WAConnectorOptions : LFSOWrapper.OPConnectorOptions
    {
        /// <summary>
        /// Connector passed to the constructor; GetEmailFieldMap hands it to
        /// WebAccessService.CallWebAccessService. SaveSetting and the session count methods use
        /// AssociatedConnector instead, which the constructor does not set.
        /// </summary>
        WAConnector connector;
        private bool cacheFieldValues;
        private int maxDropDownLength;
        private bool keepExtension;
        private string checkoutPath;
        private int defaultVolume;
        private string defaultTemplate;
        private string autonameDefDocName;
        private bool showMetadata;
        private bool copyACL;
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
        private string defaultImportFolder;
        private bool forceToSendToOutlookFolder;
        private bool autonameEmails;
        private bool indexPages;
        private bool importPDFPages;
        private bool importPreservePdfAnnotations;
        private bool burnPDFAnnotationsOnLFImage;
        private bool useAlternatePdfTextMethod;
        private int alternatePdfTextMethod;
        private bool pdfImportMonochrome;
        private int importSelectedTab;
        private int importNameConflictOption;
        private int importNameConflictVersionControlOption;
        private bool ocrDecolumnize;
        private bool attSeparated;
        private bool autoApplyEmailFields;
        private bool fileDistribution;
        /// <summary>
        /// Bit set of message import options copied from the server; AutoApplyEmailFields toggles
        /// one bit of it and saves the whole value.
        /// </summary>
        private int msgImpOptionFlags;
        /// <summary>
        /// Can be null when the server sends no link type, so readers of EmailLinkType must allow
        /// for null.
        /// </summary>
        private Obnevio.WebAccess.ClientLib.CommonLinkType emailLinkType;
        private bool mailItemLinkToMessage;
        private int defaultViewWithinLinkTab;
        private string exportEmailSendAs;
        private bool exportEmailSendCopy;

        /// <summary>
        /// Copies every value from result in one pass, and later reads go to these copies. Field
        /// initializers for the fields declared further down have already run, so a field not
        /// assigned here keeps its initializer value, and the two OCR strings keep theirs when
        /// result gives null or empty.
        /// </summary>
        public WAConnectorOptions(Obnevio.WebAccess.ClientLib.WebAccess.ConnectionSettingsResult result, WAConnector connector)
        {
            this.connector = connector;
            this.deleteOnUndoCheckout = result.DeleteOnUndoCheckout;
            this.deleteOnCheckin = result.DeleteOnCheckin;
            this.promptReadonlyWarning = result.PromptReadonlyWarning;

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

            this.cacheFieldValues = result.CacheFieldValues;
            this.maxDropDownLength = result.MaxDropDownLength;

            this.keepPDFFile = result.KeepPDFFile;

            this.importPreservePdfAnnotations = result.ImportPreservePdfAnnotations;
            this.useAlternatePdfTextMethod = result.UseAlternatePdfTextMethod;
            this.alternatePdfTextMethod = result.AlternatePdfTextMethod;

            this.pdfImportMonochrome = result.PdfImportMonochrome;
            this.pdfImportResolution = result.PdfImportResolution;

            // An empty server value never overwrites the defaults: the engine stays String.Empty
            // and the language stays DefaultOCRLanguage.
            if (!String.IsNullOrEmpty(result.OCREngineProgId))
            {
                this.ocrEngineProgId = result.OCREngineProgId;
            }
            if (!String.IsNullOrEmpty(result.OCRLanguage))
            {
                this.ocrLanguage = result.OCRLanguage;
            }
            this.ocrOptimization = result.OCROptimization;
            this.ocrDecolumnize = result.OCRDecolumnize;
            this.ocrAutoRotate = result.OCRAutoRotate;

            //vvvvv outlookSettings vvvvv
            this.defaultImportFolder = result.DefaultImportFolder;
            // The server's RecentImportFolder lands in sendToOutlookFolder, the field behind the
            // RecentImportFolder property, which saves back under the SendToOutlookFolder key.
            this.sendToOutlookFolder = result.RecentImportFolder;
            this.attLeaveInMessage = result.AttachmentLeaveInMessage;
            this.attSeparated = result.AttachmentSeparated;
            this.autoApplyEmailFields = result.AutoApplyEmailFields;
            this.fileDistribution = result.FileDistribution;
            this.msgImpOptionFlags = result.MsgImpOptionFlags;
            this.emailDefaultTemplate = result.EmailDefaultTemplate;
            // A null link type is logged and left null instead of converted. The EmailLinkType
            // setter then accepts any non-null value, because its name comparison is skipped.
            if (result.EmailLinkType != null)
            {
                this.emailLinkType = WebConvert.From(result.EmailLinkType);
            }
            else
            {
                Obnevio.OfficePlugin.Base.Utility.EventLogger.LogWarning("ConnectionSettingsResult.EmailLinkType is null.");
                this.emailLinkType = null;
            }
            this.mailItemLinkToMessage = result.MailItemLinkToMessage;

            // The map seeded here is the cache that GetEmailFieldMap reads and adds to; names not
            // in it are fetched from the service when first asked for.
            this.emailFieldMap = WebConvert.From(result.EmailFieldMap);
            this.emailLinkTypes = WebConvert.From(result.EmailLinkTypes);

            //^^^^^ outlookSettings ^^^^^

            //vvvvv englishSigning englishSigning vvvvv
            this.signExistingSignature = result.SignExistingSignature;
            this.removeExistingSignature = result.RemoveExistingSignature;
            this.useDefaultImportSignature = result.UseDefaultImportSignature;
            this.importCertificateThumbprint = result.ImportCertificateThumbprint;
            this.importSignComment = result.ImportSignComment;
            this.lastSignComment = result.LastSignComment;
            this.importSigningImage = result.ImportSigningImage;
            this.signingImageDirectory = result.SigningImageDirectory;
            // These two are taken from the server here; their setters save back only when the
            // value actually changes.
            this.metadataDialogStartTab = result.MetadataDialogStartTab;
            this.defaultViewWithinLinkTab = result.DefaultViewWithinLinkTab;
            //^^^^^ englishSigning englishSigning ^^^^^ 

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

            // Load last image from registry
            string base64ImageData = RegistryUtil.GetOfficePluginProfileOptionsValue("LastImageData");
            // The profile holds the image as Base64 text written by the LastImage setter. Invalid
            // text makes FromBase64String throw FormatException, which the empty catch absorbs,
            // leaving lastImage as the empty array from its initializer; an empty stored string
            // skips decoding and gives the same result.
            if (!string.IsNullOrEmpty(base64ImageData))
            {
                try
                {
                    this.lastImage = Convert.FromBase64String(base64ImageData);
                }
                catch
                {
                }
            }

            // Load last certificate thumbprint from registry
            this.lastCertifcateThumbprint = RegistryUtil.GetOfficePluginProfileOptionsValue("LastCertificateThumbprint");
            // Always empty on construction, and ExportEmailSendAs has no setter, so it stays empty
            // for the life of the object; ExportEmailSendCopy comes from the server.
            this.exportEmailSendAs = "";
            this.exportEmailSendCopy = result.ExportEmailSendCopy;
        }
        /// <summary>
        /// Connector through which settings are saved and read and session counts are handled.
        /// While it is null, SaveSetting does nothing, the session count methods return empty or do
        /// nothing, and QuickSearchOptions returns its default.
        /// </summary>
        public WAConnector AssociatedConnector { get; set; }

        /// <summary>
        /// These initializers run before the constructor body even though they appear after it, so
        /// wherever the constructor assigns the same field, its value wins.
        /// </summary>
        private string importCertificateThumbprint = String.Empty;
        private string lastCertifcateThumbprint = String.Empty;
        private string importSignComment = String.Empty;
        private string lastSignComment = String.Empty;
        private byte[] importSigningImage = new byte[0];
        private byte[] lastImage = new byte[0];
        private string signingImageDirectory = String.Empty;
        private int metadataDialogStartTab = -1;

        private string importConversionList = String.Empty;

        private bool enableIndexPages = true;

        private bool keepPDFFile = true;
        private int pdfImportResolution = 300;
        private int importConflictDialog_NonVersioned1 = 1;
        private int importConflictDialog_NonVersioned2 = 1;
        private int importConflictDialog_Versioned = 1;

        private string ocrEngineProgId = String.Empty;
        private string ocrLanguage = DefaultOCRLanguage;
        private int ocrOptimization = 1;
        private bool ocrAutoRotate = true;

        // Outlook Settings
        private bool attLeaveInMessage = true;
        private string emailDefaultTemplate = String.Empty;
        /// <summary>
        /// Cache of email field name to number, using the default case-sensitive string comparer,
        /// so "To" and "to" are separate entries.
        /// </summary>
        private Dictionary<string, int> emailFieldMap = new Dictionary<string, int>();
        private List<Obnevio.WebAccess.ClientLib.CommonLinkType> emailLinkTypes = new List<Obnevio.WebAccess.ClientLib.CommonLinkType>();

        private string deleteOnCheckin = String.Empty;
        private string promptReadonlyWarning = String.Empty;
        private string deleteOnUndoCheckout = String.Empty;

        /// <summary>
        /// All is what the getter returns until the stored setting has been read, or when the
        /// stored text does not parse.
        /// </summary>
        private LFSOWrapper.QuickSearchOptions quickSearchOptions = LFSOWrapper.QuickSearchOptions.All;
        private bool quickSearchOptionsLoaded = false;
        public override LFSOWrapper.QuickSearchOptions QuickSearchOptions
        {
            get
            {
                // Loading waits for a connector: with AssociatedConnector null the flag stays
                // false and the next get tries again. Once a connector exists, the flag is set
                // even when TryParse fails, so unparsable text such as "abc" leaves All in place
                // for the life of the object. A stored "3" is parsed with invariant culture and
                // cast to the enum; NumberStyles.Integer allows surrounding whitespace and a
                // leading sign but no thousands separators.
                if (!this.quickSearchOptionsLoaded)
                {
                    if (AssociatedConnector != null)
                    {
                        int value;
                        if (Int32.TryParse(AssociatedConnector.GetSettings("[OfficePlugin]QuickSearchOptions"), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                        {
                            this.quickSearchOptions = (LFSOWrapper.QuickSearchOptions)value;
                        }
                        this.quickSearchOptionsLoaded = true;
                    }
                }

                return this.quickSearchOptions;
            }
            set
            {
                // The setter does not set quickSearchOptionsLoaded. If it runs before any get, the
                // first get with a connector reads the stored setting back and replaces this value
                // when that text parses. The value is saved as integer text in invariant culture,
                // the same form the getter parses.
                this.quickSearchOptions = value;
                this.SaveSetting("[OfficePlugin]QuickSearchOptions", Convert.ToString((int)value, CultureInfo.InvariantCulture));
            }
        }
        /// <summary>
        /// The three hidden-dialog properties keep the user's choice as text and save every
        /// assignment, even an unchanged one, under a [HiddenDialogs] key.
        /// </summary>
        public override string DeleteOnCheckin
        {
            get
            {
                return this.deleteOnCheckin;
            }
            set
            {
                this.deleteOnCheckin = value;
                this.SaveSetting("[HiddenDialogs]DeleteOnCheckIn", value);
            }
        }

        public override string PromptReadonlyWarning
        {
            get
            {
                return this.promptReadonlyWarning;
            }
            set
            {
                this.promptReadonlyWarning = value;
                this.SaveSetting("[HiddenDialogs]ReadOnlyWarning", value);
            }
        }

        public override string DeleteOnUndoCheckout
        {
            get
            {
                return this.deleteOnUndoCheckout;
            }
            set
            {
                this.deleteOnUndoCheckout = value;
                this.SaveSetting("[HiddenDialogs]DeleteModifiedDocOnUndoCheckout", value);
            }
        }

        /// <summary>
        /// CacheFieldValues and MaxDropDownLength have no setters; they only reflect the server
        /// snapshot.
        /// </summary>
        public override bool CacheFieldValues
        {
            get
            {
                return this.cacheFieldValues;
            }
        }
        public override int MaxDropDownLength
        {
            get
            {
                return this.maxDropDownLength;
            }
        }
        /// <summary>
        /// This setter and the plain setters that follow change only the in-memory value and save
        /// nothing, so a new instance built from the server starts from the server's value again.
        /// </summary>
        public override string DefaultDocName
        {
            get
            {
                return autonameDefDocName;
            }
            set
            {
                this.autonameDefDocName = value;
            }
        }
        public override bool AutonameImportFiles
        {
            get
            {
                return this.autonameImportFiles;
            }
            set
            {
                this.autonameImportFiles = value;
            }
        }
        public override bool AutonameEmails
        {
            get
            {
                return this.autonameEmails;
            }
            set
            {
                this.autonameEmails = value;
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
                this.copyACL = value;
            }
        }
        public override bool KeepExtension
        {
            get
            {
                return this.keepExtension;
            }
            set
            {
                this.keepExtension = value;
            }
        }
        public override int DefaultVolume
        {
            get
            {
                return this.defaultVolume;
            }
            set
            {
                this.defaultVolume = value;
            }
        }
        public override string DefaultTemplate
        {
            get
            {
                return this.defaultTemplate;
            }
            set
            {
                this.defaultTemplate = value;
            }
        }

        public override bool UseElectronicIcon
        {
            get
            {
                return this.useElectronicIcon;
            }
            set
            {
                this.useElectronicIcon = value;
            }
        }
        public override bool ColumnGroupedByFoldersAndDocuments
        {
            get
            {
                return this.columnGroupedByFoldersAndDocuments;
            }
            set
            {
                this.columnGroupedByFoldersAndDocuments = value;
            }
        }

        public override bool VersionTracking
        {
            get
            {
                return this.trackingVersion;
            }
            set
            {
                this.trackingVersion = value;
            }
        }

        public override bool ShowMetadata
        {
            get
            {
                return this.showMetadata;
            }
            set
            {
                this.showMetadata = value;
            }
        }

        //vvvvv englishSigning vvvvv
        public override bool SignExistingSignature
        {
            get
            {
                return this.signExistingSignature;
            }
            set
            {
                this.signExistingSignature = value;
            }
        }

        public override bool RemoveExistingSignature
        {
            get
            {
                return this.removeExistingSignature;
            }
            set
            {
                this.removeExistingSignature = value;
            }
        }

        public override bool UseDefaultImportSignature
        {
            get
            {
                return this.useDefaultImportSignature;
            }
            set
            {
                this.useDefaultImportSignature = value;
            }
        }

        public override string ImportCertificateThumbprint
        {
            get
            {
                return this.importCertificateThumbprint;
            }
            set
            {
                this.importCertificateThumbprint = value;
            }
        }

        /// <summary>
        /// Unlike the other signing values, this one goes to the registry profile on every
        /// assignment, unchanged or not, and the constructor reads it back from there rather than
        /// from the server.
        /// </summary>
        public override string LastCertifcateThumbprint
        {
            get
            {
                return this.lastCertifcateThumbprint;
            }
            set
            {
                this.lastCertifcateThumbprint = value;
                RegistryUtil.SetOfficePluginProfileOptionsValue("LastCertificateThumbprint", this.lastCertifcateThumbprint);
            }
        }

        public override string ImportSignComment
        {
            get
            {
                return this.importSignComment;
            }
            set
            {
                this.importSignComment = value;
            }
        }

        public override string LastSignComment
        {
            get
            {
                return this.lastSignComment;
            }
            set
            {
                this.lastSignComment = value;
            }
        }

        public override byte[] ImportSigningImage
        {
            get
            {
                return this.importSigningImage;
            }
            set
            {
                this.importSigningImage = value;
            }
        }

        public override byte[] LastImage
        {
            get
            {
                return this.lastImage;
            }
            set
            {
                // Stored as Base64 text so that a later constructor can restore it. Setting null
                // stores an empty string: this instance then returns null, while a new instance
                // starts from an empty array.
                this.lastImage = value;
                // Save last image to registry
                string base64ImageData = String.Empty;
                if (value != null)
                {
                    base64ImageData = Convert.ToBase64String(value);
                }

                RegistryUtil.SetOfficePluginProfileOptionsValue("LastImageData", base64ImageData);
            }
        }

        public override string SigningImageDirectory
        {
            get
            {
                return this.signingImageDirectory;
            }
            set
            {
                this.signingImageDirectory = value;
            }
        }
        //^^^^^ englishSigning ^^^^^

        public override int MetadataDialogStartTab
        {
            get
            {
                return this.metadataDialogStartTab;
            }
            set
            {
                // Saves only on a change, so assigning the current tab again makes no save call.
                if (this.metadataDialogStartTab != value)
                {
                    this.metadataDialogStartTab = value;
                    SaveSetting("[Settings]MetadataDialogStartTab", value.ToString());
                }
            }
        }

        public override int DefaultViewWithinLinkTab
        {
            get
            {
                return this.defaultViewWithinLinkTab;
            }
            set
            {
                // Same change-only save as MetadataDialogStartTab, under its own [Settings] key.
                if (this.defaultViewWithinLinkTab != value)
                {
                    this.defaultViewWithinLinkTab = value;
                    SaveSetting("[Settings]DefaultViewWithinLinkTab", value.ToString());
                }
            }
        }

        public override string DefaultImportFolder
        {
            get { return defaultImportFolder; }
            set
            {
            }
        }

        public override string RecentImportFolder
        {
            get
            {
                return this.sendToOutlookFolder;
            }
            set
            {
                // The comparison ignores case. Setting "C:\Mail" while "c:\mail" is held changes
                // nothing, so the old casing stays and nothing is saved. Two nulls compare equal,
                // so null over null is a no-op, while null over a folder stores and saves null.
                if (!string.Equals(this.sendToOutlookFolder, value, StringComparison.OrdinalIgnoreCase))
                {
                    this.sendToOutlookFolder = value;
                    SaveSetting("[Settings]SendToOutlookFolder", value);
                }
            }
        }

        public override bool ForceToRecentImportFolder
        {
            get { return this.forceToSendToOutlookFolder; }
        }

        public override bool IndexPages
        {
            get { return this.indexPages; }
        }

        public override int ImportBreak
        {
            // Web Access sends no import break setting: the default of a missing one, 60 lines a page.
            get { return 60; }
        }

        public override bool ImportPDFPages
        {
            get { return this.importPDFPages; }
        }

        public override bool KeepPDFFile
        {
            get { return this.keepPDFFile; }
        }

        public override bool ImportPreservePdfAnnotations
        {
            get { return this.importPreservePdfAnnotations; }
        }

        public override bool BurnPDFAnnotationsOnLFImage
        {
            get { return this.burnPDFAnnotationsOnLFImage; }
        }

        public override bool UseAlternatePdfTextMethod
        {
            get { return this.useAlternatePdfTextMethod; }
        }

        public override int AlternatePdfTextMethod
        {
            get { return this.alternatePdfTextMethod; }
        }

        public override int PdfImportResolution
        {
            get { return this.pdfImportResolution; }
        }

        public override bool PdfImportMonochrome
        {
            get { return this.pdfImportMonochrome; }
        }

        public override int ImportSelectedTab
        {
            get { return this.importSelectedTab; }
            set
            {
                // Saved only when the selected tab changes, like the other tab settings.
                if (this.importSelectedTab != value)
                {
                    this.importSelectedTab = value;
                    SaveSetting("[Settings]ImportSelectedTab", value.ToString());
                }
            }
        }

        public override int ImportConflictDialog_NonVersioned1
        {
            get { return this.importConflictDialog_NonVersioned1; }
        }

        public override int ImportConflictDialog_NonVersioned2
        {
            get { return this.importConflictDialog_NonVersioned2; }
        }

        public override int ImportConflictDialog_Versioned
        {
            get { return this.importConflictDialog_Versioned; }
        }

        public override int ImportNameConflictOption
        {
            get { return this.importNameConflictOption; }
        }

        public override int ImportNameConflictVersionControlOption
        {
            get { return this.importNameConflictVersionControlOption; }
        }

        public override bool SignOnImport
        {
            get { return this.signDocumentsOnImport; }
        }

        public override string ImportConversionList
        {
            get { return this.importConversionList; }
        }

        public override bool ExtractOfficeDocumentText
        {
            get { return this.extractOfficeDocumentText; }
        }

        public override bool GenerateSearchableText
        {
            get { return this.generateSearchableText; }
        }

        public override bool EnableIndexPages
        {
            get { return this.enableIndexPages; }
        }

        public override bool AttachmentLeaveInMessage
        {
            get { return this.attLeaveInMessage; }
        }

        public override bool AttachmentSeparated
        {
            get { return this.attSeparated; }
        }

        public override bool AutoApplyEmailFields
        {
            get { return this.autoApplyEmailFields; }
            set
            {
                // Nothing happens for an unchanged value, so assigning true twice saves once.
                // Otherwise the bool and the message import flags are updated together, so the
                // saved flags agree with the bool. The getter still reads the separate bool, which
                // the constructor took from AutoApplyEmailFields and not from the flag bits.
                if (this.autoApplyEmailFields != value)
                {
                    this.autoApplyEmailFields = value;

                    // Only MSGOPT_APPLYFIELDS is touched: OR sets it and AND with its complement
                    // clears it, leaving every other bit as the server sent it.
                    LFSOWrapper.OutlookFlags flags = (LFSOWrapper.OutlookFlags)this.msgImpOptionFlags;
                    if (value)
                    {
                        flags |= LFSOWrapper.OutlookFlags.MSGOPT_APPLYFIELDS;
                    }
                    else
                    {
                        flags &= ~LFSOWrapper.OutlookFlags.MSGOPT_APPLYFIELDS;
                    }
                    this.msgImpOptionFlags = (int)flags;
                    // The whole flag set is saved as decimal text under MsgImp_OptionFlags, not
                    // just the changed bit.
                    this.SaveSetting("[Settings]MsgImp_OptionFlags", this.msgImpOptionFlags.ToString());
                }
            }
        }

        public override bool FileDistribution
        {
            get { return this.fileDistribution; }
        }

        public override string EmailDefaultTemplate
        {
            get
            {
                return this.emailDefaultTemplate;
            }
        }

        public override Obnevio.WebAccess.ClientLib.CommonLinkType EmailLinkType
        {
            get
            {
                return this.emailLinkType;
            }
            set
            {
                // A null assignment is ignored, so the property can become null only through the
                // constructor. Link types are compared by Name with ordinal, case-sensitive rules.
                // A different object with the same Name leaves the old object in place and saves
                // nothing, while "Mail" against "mail" counts as a change and is saved.
                if (value != null && (this.emailLinkType == null || !string.Equals(this.emailLinkType.Name, value.Name, StringComparison.Ordinal)))
                {
                    this.emailLinkType = value;
                    this.SaveSetting("[Settings]MsgImp_AttachmentLinkType", this.emailLinkType.Name);
                }
            }
        }

        /// <summary>
        /// Assignments stay in memory only; nothing is saved.
        /// </summary>
        public override bool MailItemLinkToMessage
        {
            get
            {
                return this.mailItemLinkToMessage;
            }
            set
            {
                this.mailItemLinkToMessage = value;
            }
        }

        /// <summary>
        /// Returns the internal list itself, so a caller that adds or removes items changes this
        /// object's list.
        /// </summary>
        public override IList<Obnevio.WebAccess.ClientLib.CommonLinkType> EmailLinkTypes
        {
            get
            {
                return this.emailLinkTypes;
            }
        }

        /// <summary>
        /// Returns numbers for the requested names, asking the service only for names not already
        /// cached. For ["To", "Subject"] with only "To" cached, just ["Subject"] is sent. Whatever
        /// pairs come back are added to emailFieldMap, and the result holds "To", plus "Subject" if
        /// the service returned it. Names the service does not answer are left out of the result
        /// and are requested again on the next call. fieldNames is enumerated twice, so it must
        /// yield the same names both times.
        /// </summary>
        public override IDictionary<string, int> GetEmailFieldMap(IEnumerable<string> fieldNames)
        {
            List<string> missFieldNames = new List<string>();
            foreach (string fieldName in fieldNames)
            {
                if (!this.emailFieldMap.ContainsKey(fieldName))
                {
                    missFieldNames.Add(fieldName);
                }
            }

            if (missFieldNames.Count > 0)
            {
                // The service call happens only when something is missing. The callback writes
                // with the indexer, so a returned pair overwrites an existing entry for that name
                // instead of throwing.
                WebAccessService.CallWebAccessService(
                    connector,
                    (service) =>
                    {
                        foreach (KeyValuePair<string, int> kvp in service.GetEmailFieldMap(missFieldNames))
                        {
                            this.emailFieldMap[kvp.Key] = kvp.Value;
                        }
                    }
                );
            }

            // fieldNames must not repeat a name that is in the map: Dictionary.Add throws
            // ArgumentException on the second occurrence. A repeated missing name is also sent to
            // the service twice.
            Dictionary<string, int> result = new Dictionary<string, int>();
            foreach (string fieldName in fieldNames)
            {
                if (this.emailFieldMap.ContainsKey(fieldName))
                {
                    result.Add(fieldName, this.emailFieldMap[fieldName]);
                }
            }

            return result;
        }

        //vvvvv OCR Settings vvvvv
        public override string OCREngineProgId
        {
            get
            {
                return this.ocrEngineProgId;
            }
        }

        public override string OCRLanguage
        {
            get
            {
                return this.ocrLanguage;
            }
        }

        public override int OCROptimization
        {
            get
            {
                return this.ocrOptimization;
            }
        }

        public override bool OCRDecolumnize
        {
            get
            {
                return this.ocrDecolumnize;
            }
        }

        public override bool OCRAutoRotate
        {
            get
            {
                return this.ocrAutoRotate;
            }
        }
        //^^^^^ OCR Settings ^^^^^

        public override string ExportEmailSendAs
        {
            get
            {
                return this.exportEmailSendAs;
            }
        }
        public override bool ExportEmailSendCopy
        {
            get
            {
                return this.exportEmailSendCopy;
            }
        }


        /// <summary>
        /// Sends a key and value to AssociatedConnector; keys carry a bracketed section prefix such
        /// as [Settings] or [HiddenDialogs]. Nothing is sent while AssociatedConnector is null, and
        /// any exception from the save is caught and dropped. Callers therefore never see a
        /// failure, and the field they updated keeps its new value.
        /// </summary>
        public void SaveSetting(string key, string v)
        {
            try
            {
                if(AssociatedConnector != null)
                    AssociatedConnector.SaveSetting(key, v);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns the connector's session count text, or an empty string when there is no
        /// connector or the call throws.
        /// </summary>
        protected override string GetSessionCountCore()
        {
            try
            {
                if(AssociatedConnector != null)
                    return AssociatedConnector.GetSessionCount();
            }
            catch
            {
            }
            return string.Empty;
        }
        /// <summary>
        /// Asks the connector to update the session count; with no connector or on an exception
        /// nothing happens and no error reaches the caller.
        /// </summary>
        protected override void UpdateSessionCountCore()
        {
            try
            {
                if (AssociatedConnector != null)
                    AssociatedConnector.SetSesstionCount();
            }
            catch
            {
            }
        }
    }
}
