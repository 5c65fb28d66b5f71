/*
 * Defines the connector settings contract: derived classes store every abstract setting, while
 * this base adds boolean views over the string check-in and undo-checkout modes and public
 * session-count methods. The delete and retain flags read and write DeleteOnCheckin or
 * DeleteOnUndoCheckout, so the flag pair for each action shares one stored code and at most one of
 * them reads true. Settings declared with only a getter can only be read through this type.
 * GetSessionCount and UpdateSessionCount just forward to the protected Core methods a subclass
 * must implement.
 */
namespace Obnevio.WebAccess.ClientLib
{
    using Metadata.ComponentModel;
    using System.Collections.Generic;

    public abstract class CommonConnectorOptions
    {
        /// <summary>
        /// Comma-separated list of extensions, written without dots or spaces.
        /// </summary>
        public static readonly string DefaultConversionList = "tif,tiff,bmp,pcx,jpg,jpeg,txt,gif,png";

        internal static readonly string DefaultOCRLanguage = "English";

        /// <summary>
        /// Delete and retain share DeleteOnCheckin, "6" meaning delete and "7" retain. Setting true
        /// stores "6" and overwrites retain; setting false clears only the delete mode.
        /// </summary>
        public bool AlwaysDeleteOnCheckin
        {
            // Compares against the exact string "6"; a null or any other code reads as false.
            get { return DeleteOnCheckin == "6"; }
            set
            {
                // Example: with DeleteOnCheckin at "7", assigning false changes nothing, so
                // AlwaysRetainOnCheckin still reads true.
                if (value) DeleteOnCheckin = "6";
                else if (DeleteOnCheckin == "6") DeleteOnCheckin = string.Empty;
            }
        }

        /// <summary>
        /// Same "6" code as AlwaysDeleteOnCheckin, stored in DeleteOnUndoCheckout; setting false
        /// clears only the delete mode.
        /// </summary>
        public bool AlwaysDeleteOnUndoCheckOut
        {
            // Mirrors AlwaysDeleteOnCheckin but works on DeleteOnUndoCheckout, so the two actions
            // keep independent modes.
            get { return DeleteOnUndoCheckout == "6"; }
            set
            {
                if (value) DeleteOnUndoCheckout = "6";
                else if (DeleteOnUndoCheckout == "6") DeleteOnUndoCheckout = string.Empty;
            }
        }

        public bool AlwaysRetainOnCheckin
        {
            // Reads the retain code "7" from the same DeleteOnCheckin value the delete flag uses.
            get { return DeleteOnCheckin == "7"; }
            set { DeleteOnCheckin = "7"; }
        }

        public bool AlwaysRetainOnUndoCheckOut
        {
            // Retain for undo checkout is the "7" code in DeleteOnUndoCheckout, independent of the
            // check-in mode.
            get { return DeleteOnUndoCheckout == "7"; }
            set { DeleteOnUndoCheckout = "7"; }
        }

        /// <summary>
        /// Backing value for the check-in delete and retain flags above; the subclass decides how
        /// it is stored.
        /// </summary>
        public abstract string DeleteOnCheckin { get; set; }

        public abstract string DeleteOnUndoCheckout { get; set; }

        /// <summary>
        /// Get-only settings like this one can only be read through this type.
        /// </summary>
        public abstract bool CacheFieldValues { get; }

        public abstract int MaxDropDownLength { get; }

        public abstract bool KeepExtension { get; set; }

        public abstract string CheckoutPath { get; set; }

        public abstract int DefaultVolume { get; set; }

        public abstract string DefaultTemplate { get; set; }

        public abstract bool UseElectronicIcon { get; set; }

        public abstract bool ColumnGroupedByFoldersAndDocuments { get; set; }

        public abstract bool VersionTracking { get; set; }

        public abstract bool ShowMetadata { get; set; }

        public abstract string DefaultDocName { get; set; }

        public abstract bool AutonameImportFiles { get; set; }

        public abstract bool AutonameEmails { get; set; }

        public abstract bool CopyAcl { get; set; }

        public abstract bool SignExistingSignature { get; set; }

        public abstract bool RemoveExistingSignature { get; set; }

        public abstract bool UseDefaultImportSignature { get; set; }

        public abstract string ImportCertificateThumbprint { get; set; }

        public abstract string LastCertifcateThumbprint { get; set; }
        
        public abstract string ImportSignComment { get; set; }

        public abstract string LastSignComment { get; set; }

        public abstract byte[] ImportSigningImage { get; set; }

        public abstract byte[] LastImage { get; set; }

        public abstract string SigningImageDirectory { get; set; }

        public abstract int MetadataDialogStartTab { get; set; }

        public abstract string RecentImportFolder { get; set; }

        public abstract bool ForceToRecentImportFolder { get; }

        public abstract bool IndexPages { get; }

        public abstract bool ImportPDFPages { get; }

        public abstract bool KeepPDFFile { get; }

        public abstract bool ImportPreservePdfAnnotations { get; }

        public abstract bool BurnPDFAnnotationsOnLFImage { get; }

        public abstract bool UseAlternatePdfTextMethod { get; }

        public abstract int AlternatePdfTextMethod { get; }

        public abstract int PdfImportResolution { get; }

        public abstract bool PdfImportMonochrome { get; }

        public abstract int ImportSelectedTab { get; set; }

        public abstract int ImportConflictDialog_NonVersioned1 { get; }

        public abstract int ImportConflictDialog_NonVersioned2 { get; }

        public abstract int ImportConflictDialog_Versioned { get; }

        public abstract int ImportNameConflictOption { get; }

        public abstract int ImportNameConflictVersionControlOption { get; }

        public abstract bool SignOnImport { get; }

        public abstract string ImportConversionList { get; }

        public abstract bool ExtractOfficeDocumentText { get; }

        public abstract bool GenerateSearchableText { get; }

        public abstract bool EnableIndexPages { get; }

        public abstract bool AttachmentLeaveInMessage { get; }

        public abstract bool AttachmentSeparated { get; }

        public abstract bool AutoApplyEmailFields { get; }

        public abstract bool FileDistribution { get; }

        public abstract string EmailDefaultTemplate { get; }

        public abstract CommonLinkType EmailLinkType { get; }

        public abstract IList<CommonLinkType> EmailLinkTypes { get; }

        /// <summary>
        /// The subclass defines how each field name maps to an int; this contract fixes only the
        /// parameter and result types.
        /// </summary>
        public abstract IDictionary<string, int> GetEmailFieldMap(IEnumerable<string> fieldNames);

        public abstract string OCREngineProgId { get; }

        public abstract string OCRLanguage { get; }

        public abstract int OCROptimization { get; }

        public abstract bool OCRDecolumnize { get; }

        public abstract bool OCRAutoRotate { get; }

        /// <summary>
        /// Subclasses implement this protected Core pair; callers reach it through the public
        /// methods below.
        /// </summary>
        protected abstract string GetSessionCountCore();

        protected abstract void UpdateSessionCountCore();

        /// <summary>
        /// Returns whatever the subclass reports; the count stays a string and is not parsed here.
        /// </summary>
        public string GetSessionCount()
        {
            return GetSessionCountCore();
        }

        /// <summary>
        /// All work happens in UpdateSessionCountCore; this method adds no checks of its own.
        /// </summary>
        public void UpdateSessionCount()
        {
            UpdateSessionCountCore();
        }
    }
}
