/*
 * Reads the Office plug-in's connector settings from the profile of an ISession and exposes them
 * as overrides of OPConnectorOptions. Nearly all values are loaded once, in the constructor. Some
 * setters write straight back through the Utility profile helpers, while others only change the
 * in-memory copy. Long base64 signing images are split across numbered profile keys behind a
 * "MULTI-ATTR:" count header. The constructor reassembles that layout and SetProfileMultiAttribute
 * writes it. Quick-search options and e-mail field mappings are read lazily, and the autoname
 * counter must be read by GetSessionCountCore before UpdateSessionCountCore will advance it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.RepositoryAccess;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
    /// <summary>
    /// Keeps the session it was built with for every later profile read and write. Dispose only
    /// drops that reference.
    /// </summary>
    internal sealed class LFSOConnectorOptions : OPConnectorOptions, IDisposable
    {
        /// <summary>
        /// Prefix of a profile value that holds no data itself, only the number of chunks the real
        /// value was split into. For example, "MULTI-ATTR:3" means the data lives in the base key
        /// with 0, 1 and 2 appended.
        /// </summary>
        private const string MULTIATTRIBUTE = "MULTI-ATTR:";

        /// <summary>
        /// Builds a chunk key by appending the index to the base key, so "LastImageData" and 0 give
        /// "LastImageData0". This matches the key + i form that SetProfileMultiAttribute writes.
        /// </summary>
        private const string MULTIFORMAT = "{0}{1}";

        /// <summary>
        /// Session that every profile read and write goes through; it is set in the constructor and
        /// cleared by Dispose.
        /// </summary>
        private ISession lfdatabase;

        private bool cacheFieldValues;

        private int maxDropDownLength;

        private bool keepExtension;

        /// <summary>
        /// Zero when ImportVolume is missing or not an integer, because the constructor's TryParse
        /// writes 0 into this field on failure.
        /// </summary>
        private int defaultVolume;

        private string defaultTemplate;

        private string autonameDefDocName;

        private bool copyACL;

        private bool useElectronicIcon;

        private bool autonameImportFiles;

        private bool signDocumentsOnImport;

        private bool showMetadata;

        private bool columnGroupedByFoldersAndDocuments;

        private bool extractOfficeDocumentText;

        private bool generateSearchableText;

        /// <summary>
        /// Backing field of RecentImportFolder. It holds a single backslash when the
        /// SendToOutlookFolder setting is empty.
        /// </summary>
        private string sendToOutlookFolder;

        private string defaultImportFolder;

        private bool forceToSendToOutlookFolder;

        private bool autonameEmails;

        private bool trackingVersion;

        private bool signExistingSignature;

        private bool removeExistingSignature;

        private bool useDefaultImportSignature;

        private bool enableIndexPages;

        private bool indexPages;

        private bool importPDFPages;

        private bool importPreservePdfAnnotations;

        private bool burnPDFAnnotationsOnLFImage;

        private bool useAlternatePdfTextMethod;

        private int alternatePdfTextMethod;

        private bool pdfImportMonochrome;

        private int importNameConflictOption;

        private int importNameConflictVersionControlOption;

        private bool ocrDecolumnize;

        private bool attSeparated;

        private bool autoApplyEmailFields;

        private bool fileDistribution;

        /// <summary>
        /// Raw OutlookFlags word from MsgImp_OptionFlags. The attachment, file-list and
        /// apply-fields booleans are decoded from it once, and AutoApplyEmailFields rewrites its
        /// apply-fields bit before saving the whole word.
        /// </summary>
        private int msgImpOptionFlags;

        private CommonLinkType emailLinkType;

        private bool mailItemLinkToMessage;

        /// <summary>
        /// Set each time GetSessionCountCore hands out the counter. UpdateSessionCountCore advances
        /// the stored counter only while this is true, so an update with no get before it does
        /// nothing.
        /// </summary>
        private bool usedSessionCount;

        /// <summary>
        /// Cached counter text, null until the first read. It is kept as a string so that leading
        /// zeros in the stored value survive.
        /// </summary>
        private string sessionCount;

        private int defaultViewWithinLinkTab;

        private string repositoryDisplayName;

        private string exportEmailSendAs;

        private bool exportEmailSendCopy;

        /// <summary>
        /// Raw MImportBreak value. ImportBreak substitutes 60 whenever this is zero or negative.
        /// </summary>
        private int importBreak;

        private QuickSearchOptions quickSearchOptions;

        /// <summary>
        /// Becomes true after the first QuickSearchOptions get, whether or not the stored value
        /// parsed.
        /// </summary>
        private bool quickSearchOptionsLoaded;

        private string importConversionList = string.Empty;

        private string importCertificateThumbprint = string.Empty;

        private string lastCertifcateThumbprint = string.Empty;

        private string importSignComment = string.Empty;

        private string lastSignComment = string.Empty;

        private byte[] importSigningImage = new byte[0];

        private byte[] lastImage = new byte[0];

        private string signingImageDirectory = string.Empty;

        /// <summary>
        /// Stays -1 when MetadataDialogStartTab is absent or not an integer.
        /// </summary>
        private int metadataDialogStartTab = -1;

        private bool keepPDFFile = true;

        /// <summary>
        /// Kept when PdfImportResolution is missing or does not parse as an integer.
        /// </summary>
        private int pdfImportResolution = 300;

        private int importSelectedTab = 1;

        /// <summary>
        /// The three conflict-dialog fields start at 1 and keep it unless their own profile setting
        /// parses.
        /// </summary>
        private int importConflictDialog_NonVersioned1 = 1;

        private int importConflictDialog_NonVersioned2 = 1;

        private int importConflictDialog_Versioned = 1;

        private string ocrEngineProgId = string.Empty;

        private string ocrLanguage = DefaultOCRLanguage;

        private int ocrOptimization = 1;

        private bool ocrAutoRotate = true;

        /// <summary>
        /// Stays true unless a nonzero MsgImp_OptionFlags word is read; in that case the
        /// MSGOPT_ATCH_LEAVE bit decides.
        /// </summary>
        private bool attLeaveInMessage = true;

        private string emailDefaultTemplate = string.Empty;

        /// <summary>
        /// Per-field cache filled lazily by GetEmailFieldMap. Only names whose MsgImp_Field_
        /// setting parsed as an integer are stored.
        /// </summary>
        private Dictionary<string, int> emailFieldMap = new Dictionary<string, int>();

        /// <summary>
        /// Filled in the constructor with two entries per repository entry link type, one for each
        /// direction.
        /// </summary>
        private List<CommonLinkType> emailLinkTypes = new List<CommonLinkType>();

        private string deleteOnCheckin = string.Empty;

        private string deleteOnUndoCheckout = string.Empty;

        private string promptReadonlyWarning = string.Empty;

        /// <summary>
        /// Loaded lazily from the OfficePlugin profile section on first access rather than in the
        /// constructor.
        /// </summary>
        public override QuickSearchOptions QuickSearchOptions
        {
            get
            {
                if (!quickSearchOptionsLoaded)
                {
                    // A missing or non-numeric setting fails the parse and leaves the field at its
                    // default enum value, 0.
                    if (int.TryParse(Utility.GetProfileOfficePlugin(lfdatabase, "QuickSearchOptions", ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out var @int))
                    {
                        quickSearchOptions = (QuickSearchOptions)@int;
                    }

                    // Marked loaded even when parsing fails, so a bad setting is not looked up
                    // again on every get.
                    quickSearchOptionsLoaded = true;
                }

                return quickSearchOptions;
            }

            set
            {
                quickSearchOptions = value;
                // Written with the invariant culture so the getter's invariant parse reads it
                // back. The loaded flag is left as is, so a first get after a set reads back this
                // same stored value.
                Utility.SetProfileOfficePlugin(lfdatabase, "QuickSearchOptions", Convert.ToString((int)value, CultureInfo.InvariantCulture));
            }
        }

        public override string DeleteOnCheckin
        {
            get
            {
                return deleteOnCheckin;
            }

            set
            {
                deleteOnCheckin = value;
                // Written immediately under the HiddenDialogs category; the constructor reads the
                // same key back through GetProfileHiddenDialogs.
                Utility.SetProfile(lfdatabase, "HiddenDialogs", "DeleteOnCheckIn", value);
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
                // Stored under a key name that differs from the property name; the constructor
                // reads the same DeleteModifiedDocOnUndoCheckout key.
                Utility.SetProfile(lfdatabase, "HiddenDialogs", "DeleteModifiedDocOnUndoCheckout", value);
            }
        }

        /// <summary>
        /// This reads and writes its own field, backed by the ReadOnlyWarning profile key.
        /// </summary>
        public override string PromptReadonlyWarning
        {
            get
            {
                return promptReadonlyWarning;
            }

            set
            {
                promptReadonlyWarning = value;
                Utility.SetProfile(lfdatabase, "HiddenDialogs", "ReadOnlyWarning", value);
            }
        }

        /// <summary>
        /// Read-only; loaded once in the constructor and never written back.
        /// </summary>
        public override bool CacheFieldValues => cacheFieldValues;

        public override int MaxDropDownLength => maxDropDownLength;

        /// <summary>
        /// The setter only changes the cached value and writes nothing to the profile, so a change
        /// lasts for this instance only.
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
                // Unlike ImportCertificateThumbprint, this setter persists at once under
                // Signing/LastCertificateThumbprint, the key the constructor reads.
                Utility.SetProfile(lfdatabase, "Signing", "LastCertificateThumbprint", value);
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
                // A null image is saved as an empty string, which the next constructor turns back
                // into the empty array. Any other image is saved as base64. For example, 3000
                // bytes become 4000 characters, which SetProfileMultiAttribute splits into two
                // chunks.
                string v = string.Empty;
                if (value != null)
                {
                    v = Convert.ToBase64String(value);
                }

                SetProfileMultiAttribute(lfdatabase, "Signing", "LastImageData", v);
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

        public override int MetadataDialogStartTab
        {
            get
            {
                return metadataDialogStartTab;
            }

            set
            {
                // Writes to the profile only when the value actually changes, so repeated
                // assignment of the same tab costs nothing.
                if (metadataDialogStartTab != value)
                {
                    metadataDialogStartTab = value;
                    Utility.SetProfileSetting(lfdatabase, "MetadataDialogStartTab", value.ToString());
                }
            }
        }

        public override int DefaultViewWithinLinkTab
        {
            get
            {
                return defaultViewWithinLinkTab;
            }

            set
            {
                if (defaultViewWithinLinkTab != value)
                {
                    defaultViewWithinLinkTab = value;
                    Utility.SetProfileSetting(lfdatabase, "DefaultViewWithinLinkTab", value.ToString());
                }
            }
        }

        public override string DefaultImportFolder
        {
            get
            {
                return defaultImportFolder;
            }

            // Assignments are ignored. The value only ever comes from DefaultEmailImportFolder at
            // construction.
            set
            {
            }
        }

        public override string RecentImportFolder
        {
            get
            {
                return sendToOutlookFolder;
            }

            set
            {
                // Compared ignoring case, so a path that differs only in letter case neither
                // updates the field nor writes the profile.
                if (!string.Equals(sendToOutlookFolder, value, StringComparison.OrdinalIgnoreCase))
                {
                    sendToOutlookFolder = value;
                    Utility.SetProfileSetting(lfdatabase, "SendToOutlookFolder", value);
                }
            }
        }

        public override bool ForceToRecentImportFolder => forceToSendToOutlookFolder;

        public override bool IndexPages => indexPages;

        public override int ImportBreak
        {
            get
            {
                // An unset or unparsable MImportBreak leaves importBreak at 0, giving 60. A stored
                // 25 gives 25, and -5 gives 60.
                if (importBreak > 0)
                {
                    return importBreak;
                }

                return 60;
            }
        }

        public override bool ImportPDFPages => importPDFPages;

        public override bool KeepPDFFile => keepPDFFile;

        public override bool ImportPreservePdfAnnotations => importPreservePdfAnnotations;

        public override bool BurnPDFAnnotationsOnLFImage => burnPDFAnnotationsOnLFImage;

        public override bool UseAlternatePdfTextMethod => useAlternatePdfTextMethod;

        public override int AlternatePdfTextMethod => alternatePdfTextMethod;

        public override int PdfImportResolution => pdfImportResolution;

        public override bool PdfImportMonochrome => pdfImportMonochrome;

        public override int ImportSelectedTab
        {
            get
            {
                return importSelectedTab;
            }

            set
            {
                // Same change-only write pattern as MetadataDialogStartTab, using the
                // ImportSelectedTab key that the constructor parses.
                if (importSelectedTab != value)
                {
                    importSelectedTab = value;
                    Utility.SetProfileSetting(lfdatabase, "ImportSelectedTab", value.ToString());
                }
            }
        }

        public override int ImportConflictDialog_NonVersioned1 => importConflictDialog_NonVersioned1;

        public override int ImportConflictDialog_NonVersioned2 => importConflictDialog_NonVersioned2;

        public override int ImportConflictDialog_Versioned => importConflictDialog_Versioned;

        public override int ImportNameConflictOption => importNameConflictOption;

        public override int ImportNameConflictVersionControlOption => importNameConflictVersionControlOption;

        public override bool SignOnImport => signDocumentsOnImport;

        public override string ImportConversionList => importConversionList;

        public override bool ExtractOfficeDocumentText => extractOfficeDocumentText;

        public override bool GenerateSearchableText => generateSearchableText;

        /// <summary>
        /// False when the repository indexes automatically, as decided near the end of the
        /// constructor.
        /// </summary>
        public override bool EnableIndexPages => enableIndexPages;

        public override bool AttachmentLeaveInMessage => attLeaveInMessage;

        public override bool AttachmentSeparated => attSeparated;

        public override bool AutoApplyEmailFields
        {
            get
            {
                return autoApplyEmailFields;
            }

            set
            {
                // Only the MSGOPT_APPLYFIELDS bit of the shared flag word is touched. Any other
                // bits loaded in the constructor are kept and saved together with it.
                if (autoApplyEmailFields != value)
                {
                    autoApplyEmailFields = value;
                    OutlookFlags outlookFlags = (OutlookFlags)msgImpOptionFlags;
                    if (value)
                    {
                        outlookFlags |= OutlookFlags.MSGOPT_APPLYFIELDS;
                    }
                    else
                    {
                        outlookFlags &= ~OutlookFlags.MSGOPT_APPLYFIELDS;
                    }

                    msgImpOptionFlags = (int)outlookFlags;
                    Utility.SetProfileSetting(lfdatabase, "MsgImp_OptionFlags", msgImpOptionFlags.ToString());
                }
            }
        }

        public override bool FileDistribution => fileDistribution;

        public override string EmailDefaultTemplate => emailDefaultTemplate;

        public override CommonLinkType EmailLinkType
        {
            get
            {
                return emailLinkType;
            }

            set
            {
                // Null is ignored, and names are compared ordinally, so another instance with the
                // same Name is not saved again. emailLinkType is never null here because the
                // constructor always assigns one. MailItemLinkToMessage is left unchanged.
                if (value != null && !string.Equals(emailLinkType.Name, value.Name))
                {
                    emailLinkType = value;
                    Utility.SetProfileSetting(lfdatabase, "MsgImp_AttachmentLinkType", emailLinkType.Name);
                }
            }
        }

        public override bool MailItemLinkToMessage
        {
            get
            {
                return mailItemLinkToMessage;
            }

            set
            {
                mailItemLinkToMessage = value;
            }
        }

        /// <summary>
        /// Returns the list object itself, so callers see exactly the entries built in the
        /// constructor.
        /// </summary>
        public override IList<CommonLinkType> EmailLinkTypes => emailLinkTypes;

        /// <summary>
        /// Returns mappings only for the requested names, reading each one from MsgImp_Field_ plus
        /// the name on first request and serving it from emailFieldMap afterwards.
        /// </summary>
        public override IDictionary<string, int> GetEmailFieldMap(IEnumerable<string> fieldNames)
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            foreach (string fieldName in fieldNames)
            {
                // A name already cached skips the profile read. A missing or non-integer setting
                // is not cached, so it is looked up again on the next call.
                if (!emailFieldMap.ContainsKey(fieldName) && int.TryParse(Utility.GetProfileSetting(lfdatabase, string.Format("MsgImp_Field_{0}", fieldName)), out var value))
                {
                    emailFieldMap.Add(fieldName, value);
                }

                if (emailFieldMap.ContainsKey(fieldName))
                {
                    // Names without a parsed mapping are left out of the result rather than given
                    // a default. A repeated name in fieldNames makes Add throw, because the key is
                    // already present.
                    result.Add(fieldName, emailFieldMap[fieldName]);
                }
            }

            return result;
        }

        public override string OCREngineProgId => ocrEngineProgId;

        public override string OCRLanguage => ocrLanguage;

        public override int OCROptimization => ocrOptimization;

        public override bool OCRDecolumnize => ocrDecolumnize;

        public override bool OCRAutoRotate => ocrAutoRotate;

        /// <summary>
        /// Normalised in the constructor to at least two characters, with a space added after a
        /// single character.
        /// </summary>
        public string RedactCharacter { get; set; }

        public bool ExportImagePdfLossless { get; set; }

        public bool ExportImageIncludeAnnotations { get; set; }

        public bool ExportImageIncludeRedacts { get; set; }

        public bool ExportImageConvertPdfAnnotations { get; set; }

        public bool ExportImagePdfA { get; set; }

        public bool ExportTextRedactText { get; set; }

        public string RepositoryDisplayName => repositoryDisplayName;

        public override string ExportEmailSendAs => exportEmailSendAs;

        public override bool ExportEmailSendCopy => exportEmailSendCopy;

        /// <summary>
        /// Reads every setting eagerly, in a fixed sequence, from the given session. Values that
        /// are missing or fail to parse keep their field initializers, except where noted.
        /// </summary>
        public LFSOConnectorOptions(ISession lfdb)
        {
            lfdatabase = lfdb;
            deleteOnUndoCheckout = Utility.GetProfileHiddenDialogs(lfdatabase, "DeleteModifiedDocOnUndoCheckout");
            promptReadonlyWarning = Utility.GetProfileHiddenDialogs(lfdatabase, "ReadOnlyWarning");
            deleteOnCheckin = Utility.GetProfileHiddenDialogs(lfdatabase, "DeleteOnCheckIn");
            signExistingSignature = Utility.GetProfileSettingYesNo(lfdatabase, "SignExistingSignatures");
            removeExistingSignature = Utility.GetProfileSettingYesNo(lfdatabase, "RemoveExistingSignatures");
            useDefaultImportSignature = Utility.GetProfileSettingYesNo(lfdatabase, "UseDefaultImportSignature");
            importCertificateThumbprint = Utility.GetProfileSigning(lfdatabase, "ImportCertificateThumbprint");
            lastCertifcateThumbprint = Utility.GetProfileSigning(lfdatabase, "LastCertificateThumbprint");
            importSignComment = Utility.GetProfileSigning(lfdatabase, "ImportComment");
            lastSignComment = Utility.GetProfileSigning(lfdatabase, "LastComment");
            // The import signing image may be stored inline as base64 or as a MULTI-ATTR header
            // with numbered chunks. Both forms end up here as one base64 string.
            string value = Utility.GetProfileSigning(lfdatabase, "ImportImageData");
            if (value != null && value.StartsWith(MULTIATTRIBUTE))
            {
                // For example, "MULTI-ATTR:2" reads ImportImageData0 and ImportImageData1 and
                // concatenates them. int.Parse throws FormatException if the text after the prefix
                // is not a number.
                int pieceCount = int.Parse(value.Substring(MULTIATTRIBUTE.Length));
                System.Text.StringBuilder pieces = new System.Text.StringBuilder();
                for (int i = 0; i < pieceCount; i++)
                {
                    string key = string.Format(MULTIFORMAT, "ImportImageData", i);
                    pieces.Append(Utility.GetProfileSigning(lfdatabase, key));
                }

                value = pieces.ToString();
            }

            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    // Malformed base64 is swallowed by the empty catch, leaving importSigningImage
                    // as the empty array from its initializer.
                    importSigningImage = Convert.FromBase64String(value);
                }
                catch
                {
                }
            }

            string value2 = Utility.GetProfileSigning(lfdatabase, "LastImageData");
            // Same two-form decoding as the import image, applied to the key that the LastImage
            // setter writes.
            if (value2 != null && value2.StartsWith(MULTIATTRIBUTE))
            {
                int lastPieceCount = int.Parse(value2.Substring(MULTIATTRIBUTE.Length));
                System.Text.StringBuilder lastPieces = new System.Text.StringBuilder();
                for (int j = 0; j < lastPieceCount; j++)
                {
                    string key2 = string.Format(MULTIFORMAT, "LastImageData", j);
                    lastPieces.Append(Utility.GetProfileSigning(lfdatabase, key2));
                }

                value2 = lastPieces.ToString();
            }

            if (!string.IsNullOrEmpty(value2))
            {
                try
                {
                    lastImage = Convert.FromBase64String(value2);
                }
                catch
                {
                }
            }

            signingImageDirectory = Utility.GetProfileOption(lfdatabase, "SigningImageDirectory");
            cacheFieldValues = Utility.GetProfileSettingYesNo(lfdatabase, "CacheFieldValues");
            maxDropDownLength = Utility.GetProfileSettingInt(lfdatabase, "MaxDropDownLength");
            keepExtension = Utility.GetProfileOptionYesNo(lfdatabase, "RetainFileExtensions", defaultVal: false);
            // On a failed parse, TryParse sets defaultVolume to 0.
            int.TryParse(Utility.GetProfileSetting(lfdatabase, "ImportVolume"), NumberStyles.Integer, CultureInfo.InvariantCulture, out defaultVolume);
            defaultTemplate = Utility.GetProfileSetting(lfdatabase, "ImportTemplateName");
            RedactCharacter = Utility.GetProfileSetting(lfdatabase, "ExportTextRedactChar");
            // An empty setting becomes "X ", a single character such as "*" becomes "* ", and two
            // or more characters are kept unchanged.
            if (string.IsNullOrEmpty(RedactCharacter))
            {
                RedactCharacter = "X ";
            }
            else if (RedactCharacter.Length < 2)
            {
                RedactCharacter += " ";
            }

            autonameDefDocName = Utility.GetProfileSetting(lfdatabase, "AutonameDefDocName");
            copyACL = Utility.GetProfileSettingYesNo(lfdatabase, "CopyACL");
            // Inverted: UseDocumentIcons set to yes means the electronic icon is not used.
            useElectronicIcon = !Utility.GetProfileSettingYesNo(lfdatabase, "UseDocumentIcons");
            ExportImagePdfLossless = Utility.GetProfileSettingYesNo(lfdatabase, "ExportImagePdfLossless");
            autonameImportFiles = Utility.GetProfileSettingYesNo(lfdatabase, "AutonameImportFiles");
            signDocumentsOnImport = Utility.GetProfileSettingYesNo(lfdatabase, "SignOnImport");
            // These two default to true when the setting is absent, unlike most yes/no settings
            // read here.
            showMetadata = Utility.GetProfileSettingYesNo(lfdatabase, "MImportShowTemplate", defaultVal: true);
            columnGroupedByFoldersAndDocuments = Utility.GetProfileSettingYesNo(lfdatabase, "ColumnGroupedByFoldersAndDocuments", defaultVal: true);
            ExportImageIncludeAnnotations = Utility.GetProfileSettingYesNo(lfdatabase, "ExportImageIncludeAnnotations");
            ExportImageIncludeRedacts = Utility.GetProfileSettingYesNo(lfdatabase, "ExportImageIncludeRedacts");
            ExportImageConvertPdfAnnotations = Utility.GetProfileSettingYesNo(lfdatabase, "ExportImageConvertPdfAnnotations");
            ExportImagePdfA = Utility.GetProfileSettingYesNo(lfdatabase, "ExportImagePdfA");
            ExportTextRedactText = Utility.GetProfileSettingYesNo(lfdatabase, "ExportTextRedactText");
            importConversionList = Utility.GetProfileOption(lfdatabase, "ImportConversionList");
            extractOfficeDocumentText = Utility.GetProfileOfficePluginYesNo(lfdatabase, "TextExtraction", defaultVal: false);
            sendToOutlookFolder = Utility.GetProfileSetting(lfdatabase, "SendToOutlookFolder");
            if (string.IsNullOrEmpty(sendToOutlookFolder))
            {
                // A single backslash is used when no folder is stored.
                sendToOutlookFolder = "\\";
            }

            defaultImportFolder = Utility.GetProfileSetting(lfdatabase, "DefaultEmailImportFolder");
            forceToSendToOutlookFolder = Utility.GetProfileSettingYesNo(lfdatabase, "ForceSendToOutlookFolder");
            autonameEmails = Utility.GetProfileSettingYesNo(lfdatabase, "AutonameEmails");
            RepositoryOptions repositoryOptions = new RepositoryOptions(lfdatabase);
            // Taken from the repository-wide VersionTrackingDisabled option, inverted, rather than
            // from a per-user setting.
            trackingVersion = !repositoryOptions.VersionTrackingDisabled;
            repositoryOptions.TryGetValue("DisplayName", out repositoryDisplayName);
            importPDFPages = Utility.GetProfileSettingYesNo(lfdatabase, "ImportPDFPages");
            keepPDFFile = Utility.GetProfileSettingYesNo(lfdatabase, "KeepPDFFile", defaultVal: true);
            importPreservePdfAnnotations = Utility.GetProfileSettingYesNo(lfdatabase, "ImportPreservePdfAnnotations");
            burnPDFAnnotationsOnLFImage = Utility.GetProfileSettingYesNo(lfdatabase, "BurnPDFAnnotationsOnLFImage");
            useAlternatePdfTextMethod = Utility.GetProfileSettingYesNo(lfdatabase, "UseAlternatePdfTextMethod");
            pdfImportMonochrome = Utility.GetProfileSettingYesNo(lfdatabase, "PdfImportMonochrome");
            string profileSetting = Utility.GetProfileSetting(lfdatabase, "AlternatePdfTextMethod");
            // result is reused for each numeric setting below. Each field is assigned only when
            // its own parse succeeds, so a failed parse keeps the initializer instead of the 0
            // that TryParse writes.
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
            {
                alternatePdfTextMethod = result;
            }

            profileSetting = Utility.GetProfileSetting(lfdatabase, "PdfImportResolution");
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                pdfImportResolution = result;
            }

            profileSetting = Utility.GetProfileSetting(lfdatabase, "ImportSelectedTab");
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                importSelectedTab = result;
            }

            profileSetting = Utility.GetProfileSetting(lfdatabase, "ImportConflictDialog_NonVersioned1");
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                importConflictDialog_NonVersioned1 = result;
            }

            profileSetting = Utility.GetProfileSetting(lfdatabase, "ImportConflictDialog_NonVersioned2");
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                importConflictDialog_NonVersioned2 = result;
            }

            profileSetting = Utility.GetProfileSetting(lfdatabase, "ImportConflictDialog_Versioned");
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                importConflictDialog_Versioned = result;
            }

            profileSetting = Utility.GetProfileSetting(lfdatabase, "MImportFlags");
            bool indexOnImport = false;
            // A zero or unparsable MImportFlags leaves both generateSearchableText and
            // indexOnImport false.
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) && result != 0)
            {
                ImportFlags importFlags = (ImportFlags)result;
                generateSearchableText = (importFlags & ImportFlags.MI_OCR) == ImportFlags.MI_OCR;
                indexOnImport = (importFlags & ImportFlags.MI_INDEX) == ImportFlags.MI_INDEX;
            }

            profileSetting = Utility.GetProfileSetting(lfdatabase, "MImportBreak");
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                importBreak = result;
            }

            IndexConfiguration indexConfiguration = new IndexConfiguration(lfdatabase);
            // When the repository indexes automatically, page indexing is forced on and
            // EnableIndexPages reports false, overriding the MI_INDEX bit. Otherwise that bit
            // alone decides IndexPages.
            if (indexConfiguration.WillAutoIndex)
            {
                enableIndexPages = false;
                indexPages = true;
            }
            else
            {
                enableIndexPages = true;
                indexPages = indexOnImport;
            }

            profileSetting = Utility.GetProfileSetting(lfdatabase, "ImportNameConflictOption");
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                importNameConflictOption = result;
            }

            profileSetting = Utility.GetProfileSetting(lfdatabase, "ImportNameConflictVersionControlOption");
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                importNameConflictVersionControlOption = result;
            }

            profileSetting = Utility.GetProfileSetting(lfdatabase, "MsgImp_OptionFlags");
            // A zero word is treated like a missing one: msgImpOptionFlags stays 0, attachments
            // keep leaving in the message, and the other three flags stay false.
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) && result != 0)
            {
                msgImpOptionFlags = result;
                OutlookFlags outlookFlags = (OutlookFlags)msgImpOptionFlags;
                attLeaveInMessage = (outlookFlags & OutlookFlags.MSGOPT_ATCH_LEAVE) == OutlookFlags.MSGOPT_ATCH_LEAVE;
                attSeparated = (outlookFlags & OutlookFlags.MSGOPT_ATCH_FILE) == OutlookFlags.MSGOPT_ATCH_FILE;
                fileDistribution = (outlookFlags & OutlookFlags.MSGOPT_FILELIST) == OutlookFlags.MSGOPT_FILELIST;
                autoApplyEmailFields = (outlookFlags & OutlookFlags.MSGOPT_APPLYFIELDS) == OutlookFlags.MSGOPT_APPLYFIELDS;
            }

            profileSetting = Utility.GetProfileSetting(lfdatabase, "MetadataDialogStartTab");
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                metadataDialogStartTab = result;
            }

            profileSetting = Utility.GetProfileSetting(lfdatabase, "DefaultViewWithinLinkTab");
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                defaultViewWithinLinkTab = result;
            }

            // Each entry link type yields a pair. The first keeps the source and target labels in
            // order with isSource true; the second swaps them with isSource false. The using block
            // disposes the reader.
            using (EntryLinkTypeInfoReader entryLinkTypeInfoReader = EntryLinkType.EnumAll(lfdb))
            {
                foreach (EntryLinkTypeInfo item in entryLinkTypeInfoReader)
                {
                    emailLinkTypes.Add(new CommonLinkType(item.Id, item.SourceLabel, item.TargetLabel, isSource: true));
                    emailLinkTypes.Add(new CommonLinkType(item.Id, item.TargetLabel, item.SourceLabel, isSource: false));
                }
            }

            string profileSetting2 = Utility.GetProfileSetting(lfdb, "MsgImp_AttachmentLinkType");
            if (!string.IsNullOrEmpty(profileSetting2))
            {
                // The loop variable shadows the field, which is why the field is assigned through
                // this. The first entry whose Name matches ordinally wins and also turns on
                // MailItemLinkToMessage.
                foreach (CommonLinkType emailLinkType in emailLinkTypes)
                {
                    if (string.Equals(profileSetting2, emailLinkType.Name))
                    {
                        this.emailLinkType = emailLinkType;
                        mailItemLinkToMessage = true;
                        break;
                    }
                }
            }

            if (this.emailLinkType == null)
            {
                // With no saved name or no match, the first listed link type is chosen. If the
                // repository has none, a placeholder with id 1 and empty labels is used, so
                // EmailLinkType is never null. Linking to the message is then off.
                this.emailLinkType = ((emailLinkTypes.Count > 0) ? emailLinkTypes[0] : new CommonLinkType(1, "", "", isSource: false));
                mailItemLinkToMessage = false;
            }

            emailDefaultTemplate = Utility.GetProfileSetting(lfdatabase, "MsgImp_Template");
            profileSetting = Utility.GetProfileOCR(lfdatabase, "OCREngineProgId");
            // Empty OCR settings keep the initial values: an empty ProgId and DefaultOCRLanguage.
            if (!string.IsNullOrEmpty(profileSetting))
            {
                ocrEngineProgId = profileSetting;
            }

            profileSetting = Utility.GetProfileOCR(lfdatabase, "Language");
            if (!string.IsNullOrEmpty(profileSetting))
            {
                ocrLanguage = profileSetting;
            }

            profileSetting = Utility.GetProfileOCR(lfdatabase, "Optimization");
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                ocrOptimization = result;
            }

            profileSetting = Utility.GetProfileOCR(lfdatabase, "ForceSingleColumn");
            if (int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                // Only a stored 0 gives true; any other integer, such as 1, gives false.
                ocrDecolumnize = result == 0;
            }
            else
            {
                // A missing or non-integer ForceSingleColumn also turns decolumnizing on.
                ocrDecolumnize = true;
            }

            exportEmailSendAs = Utility.GetProfileSetting(lfdatabase, "ExportEmailSendAs");
            exportEmailSendCopy = Utility.GetProfileSettingYesNo(lfdatabase, "ExportEmailSendCopy");
        }

        /// <summary>
        /// Values of up to 3000 characters are stored directly under key. Longer ones get a
        /// MULTI-ATTR:n header under key plus n chunks named key0, key1 and so on, the layout the
        /// constructor reassembles.
        /// </summary>
        private static void SetProfileMultiAttribute(ISession lfdb, string category, string key, string v)
        {
            if (v != null && v.Length <= 3000)
            {
                Utility.SetProfile(lfdb, category, key, v);
                return;
            }

            // Ceiling division: 7000 characters give (6999 / 3000) + 1 = 3 chunks of 3000, 3000
            // and 1000, while exactly 6000 gives 2.
            int chunkCount = (v.Length - 1) / 3000 + 1;
            Utility.SetProfile(lfdb, category, key, MULTIATTRIBUTE + chunkCount.ToString(CultureInfo.InvariantCulture));
            for (int i = 0; i < chunkCount; i++)
            {
                // The last chunk takes the remainder with Substring(start), since it may be
                // shorter than 3000.
                if (i == chunkCount - 1)
                {
                    Utility.SetProfile(lfdb, category, key + i.ToString(CultureInfo.InvariantCulture), v.Substring(i * 3000));
                }
                else
                {
                    Utility.SetProfile(lfdb, category, key + i.ToString(CultureInfo.InvariantCulture), v.Substring(i * 3000, 3000));
                }
            }
        }

        /// <summary>
        /// Returns the autoname counter as stored text, reading AutonameCounter once and caching
        /// it. A missing or non-integer value is replaced by "1", which is written back. Every call
        /// flags the counter as used.
        /// </summary>
        protected override string GetSessionCountCore()
        {
            usedSessionCount = true;
            if (sessionCount == null)
            {
                string profileSetting = Utility.GetProfileSetting(lfdatabase, "AutonameCounter");
                if (!int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
                {
                    profileSetting = "1";
                    Utility.SetProfileSetting(lfdatabase, "AutonameCounter", profileSetting);
                }

                sessionCount = profileSetting;
            }

            return sessionCount;
        }

        /// <summary>
        /// Advances the stored counter by one only if GetSessionCountCore ran since the last
        /// update. It then caches the new text, so the next get returns it without a profile read.
        /// </summary>
        protected override void UpdateSessionCountCore()
        {
            if (usedSessionCount)
            {
                usedSessionCount = false;
                string profileSetting = Utility.GetProfileSetting(lfdatabase, "AutonameCounter");
                // Reads the profile rather than the cache, so the increment starts from the
                // currently stored value. If that value is not an integer, the counter becomes
                // "2".
                if (!int.TryParse(profileSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
                {
                    profileSetting = "2";
                    Utility.SetProfileSetting(lfdatabase, "AutonameCounter", profileSetting);
                }
                else
                {
                    string s = (result + 1).ToString();
                    // Zero padding is kept: "0009" gives "10", padded with two zeros to "0010".
                    // When the digit count grows, as with "999" to "1000", padCount is negative
                    // and no zeros are added.
                    int padCount = profileSetting.Length - s.Length;
                    System.Text.StringBuilder padded = new System.Text.StringBuilder();
                    for (int i = 0; i < padCount; i++)
                    {
                        padded.Append("0");
                    }

                    padded.Append(s);
                    s = padded.ToString();
                    profileSetting = s;
                    Utility.SetProfileSetting(lfdatabase, "AutonameCounter", profileSetting);
                }

                sessionCount = profileSetting;
            }
        }

        /// <summary>
        /// Only drops the session reference. The caller-supplied session is not closed or disposed
        /// here.
        /// </summary>
        public void Dispose()
        {
            lfdatabase = null;
            GC.SuppressFinalize(this);
        }
    }
}
