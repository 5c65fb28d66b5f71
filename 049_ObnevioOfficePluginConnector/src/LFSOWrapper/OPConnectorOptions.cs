using System.Collections.Generic;

using Obnevio.Metadata.Services;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
	/// <summary>
	/// Abstract settings contract; subclasses decide where each option is stored, and read-only
	/// members are ones this contract never writes back.
	/// </summary>
	public abstract class OPConnectorOptions : ISessionCountTokenService
	{
		public abstract QuickSearchOptions QuickSearchOptions { get; set; }

		public abstract string DeleteOnCheckin { get; set; }
		public abstract string DeleteOnUndoCheckout { get; set; }
		public abstract string PromptReadonlyWarning { get; set; }
		public abstract bool CacheFieldValues { get; }
		public abstract int MaxDropDownLength { get; }

		public bool AlwaysDeleteOnCheckin
		{
			// DeleteOnCheckin holds a code, not a flag: "6" means always delete and "7" means
			// always retain, so these two properties and AlwaysRetainOnCheckin read the same
			// field.
			get { return DeleteOnCheckin == "6"; }
			// Setting false clears only the delete mode.
			set
			{
				if (value) DeleteOnCheckin = "6";
				else if (DeleteOnCheckin == "6") DeleteOnCheckin = string.Empty;
			}
		}
		public bool AlwaysDeleteOnUndoCheckOut
		{
			// Same "6"/"7" coding as DeleteOnCheckin, kept in DeleteOnUndoCheckout for undoing a
			// checkout.
			get { return DeleteOnUndoCheckout == "6"; }
			set
			{
				if (value) DeleteOnUndoCheckout = "6";
				else if (DeleteOnUndoCheckout == "6") DeleteOnUndoCheckout = string.Empty;
			}
		}
		public bool AlwaysRetainOnCheckin
		{
			get { return DeleteOnCheckin == "7"; }
			// Setting this replaces any "6" stored by AlwaysDeleteOnCheckin, so the delete and
			// retain getters are never both true.
			set { DeleteOnCheckin = "7"; }
		}
		public bool AlwaysRetainOnUndoCheckOut
		{
			get { return DeleteOnUndoCheckout == "7"; }
			set { DeleteOnUndoCheckout = "7"; }
		}

		/// <summary>
		/// Check to save as same extension as the file being saved.
		/// </summary>
		public abstract bool KeepExtension { get; set; }
		/// <summary>
		/// This is the default volume for opening and saving files.
		/// </summary>
		public abstract int DefaultVolume { get; set; }
		/// <summary>
		/// The default template name to use for the document.
		/// </summary>
		public abstract string DefaultTemplate { get; set; }
		/// <summary>
		/// Check that the default icon is the electronic document icon.
		/// </summary>
		public abstract bool UseElectronicIcon { get; set; }
		public abstract bool ColumnGroupedByFoldersAndDocuments { get; set; }
		/// <summary>
		/// Check this to track version changes.
		/// </summary>
		public abstract bool VersionTracking { get; set; }
		/// <summary>
		/// Check this to display and apply metadata to the document upon saving.
		/// </summary>
		public abstract bool ShowMetadata { get; set; }
		/// <summary>
		/// The default file name to use when saving a document.
		/// </summary>
		public abstract string DefaultDocName { get; set; }
		/// <summary>
		/// Check this to prevent naming conflicts
		/// when saving multiple documents at once.
		/// </summary>
		public abstract bool AutonameImportFiles { get; set; }
		public abstract bool AutonameEmails { get; set; }
		/// <summary>
		/// Copies the permissions of the existing document when using
		/// the default template.
		/// </summary>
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

		/// <summary>
		/// This is the tab that appears first when that the
		/// metadata (checkin) dialogue is displayed.
		/// </summary>
		public abstract int MetadataDialogStartTab { get; set; }

		/// <summary>
		/// This is the tab that appears first when that the
		/// metadata (checkin) dialogue is displayed from a
		/// View URL.
		/// </summary>
		public abstract int DefaultViewWithinLinkTab { get; set; }

		/// <summary>
		/// This is the folder containing the default repository
		/// path to which documents are checked in.
		/// </summary>
		public abstract string DefaultImportFolder { get; set; }

		/// <summary>
		/// This is the last folder accessed from the repository
		/// path to which documents are checked in.
		/// </summary>
		public abstract string RecentImportFolder { get; set; }

		public abstract bool ForceToRecentImportFolder { get; }
		public abstract bool IndexPages { get; }
		public abstract int ImportBreak { get; }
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
		public abstract bool AutoApplyEmailFields { get; set; }
		public abstract bool FileDistribution { get; }
		public abstract string EmailDefaultTemplate { get; }
		public abstract CommonLinkType EmailLinkType { get; set; }
		public abstract bool MailItemLinkToMessage { get; set; }
		public abstract IList<CommonLinkType> EmailLinkTypes { get; }
		/// <summary>
		/// Maps each given field name to an int chosen by the implementation; the caller supplies
		/// the names to look up.
		/// </summary>
		public abstract IDictionary<string, int> GetEmailFieldMap(IEnumerable<string> fieldNames);

		public abstract string ExportEmailSendAs { get; }
		public abstract bool ExportEmailSendCopy { get; }

		public abstract string OCREngineProgId { get; }
		/// <summary>
		/// Used when no OCR language is configured.
		/// </summary>
		internal static readonly string DefaultOCRLanguage = "English";
		public abstract string OCRLanguage { get; }
		public abstract int OCROptimization { get; }
		public abstract bool OCRDecolumnize { get; }
		public abstract bool OCRAutoRotate { get; }

		/// <summary>
		/// Comma-separated extension list with no dots, in the same form as ImportConversionList.
		/// </summary>
		public static readonly string DefaultConversionList = "tif,tiff,bmp,pcx,jpg,jpeg,txt,gif,png";

		// Reserved for user attributes
		internal static readonly string UserAttributeAutoUpdateToken = "AutoUpdateToken";
		internal static readonly string UserAttributeUseNextVersion = "UseNextVersionNumber";

		/// <summary>
		/// The public session count methods only forward to these core members, so subclasses
		/// supply the storage without exposing it.
		/// </summary>
		protected abstract string GetSessionCountCore();

		public string GetSessionCount()
		{
			return GetSessionCountCore();
		}

		protected abstract void UpdateSessionCountCore();

		public void UpdateSessionCount()
		{
			UpdateSessionCountCore();
		}
	}
}
