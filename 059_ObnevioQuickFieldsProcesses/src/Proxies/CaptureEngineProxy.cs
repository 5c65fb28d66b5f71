/*
 * Connects a separately hosted capture engine to the batch processor and keeps nearly all of its
 * settings in the base class's string-keyed property set instead of in fields. Settings come in
 * through LoadProperties and ReadAdditionalXml, which rebuild the field and tag filter lists and
 * the post-processing groups and then copy them back into engine properties as XML or flags. The
 * setup dialog reads these same properties, and only when the user confirms does it write them
 * back through SetFilters and SetPostProcessingProperties. Before scanning, EnsureValidConnection
 * builds a ConnectionProfile from the stored keys and may show a login dialog. During a transfer,
 * OnMessage creates a PostProcessingRunner on the begin message, feeds it tokens and documents,
 * and disposes it on the end message.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using static Obnevio.BatchProcessor.ComponentModel.EngineProxy;
using Obnevio.BatchProcessor.ComponentModel.SELDEVEX;
using Obnevio.BatchProcessor.Scanning;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.Project;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Obnevio.QuickFields.Processes.Proxies
{
	[SRDisplayName("SELDEVEX")]
	[SRDescription("SELDEVEX_Description")]
	public class CaptureEngineProxy : EngineProxyWithProgress, ISupportTokens
	{
		#region Private properties
		/// <summary>
		/// Backing value for SinglePageTimeout. It starts at 50000 and changes only through that
		/// property's setter.
		/// </summary>
		private int m_SinglePageTimeout = 50000;
		#endregion

		#region ObneVio Capture Engine Properties
		/// <summary>
		/// Each constant below is a key into the base indexer. Reading or writing a setting always
		/// goes through base[key], so renaming a constant changes which engine property is used.
		/// </summary>
		private const string Prop_Server = "SERVER";
		private const string Prop_Database = "DATABASE";
		private const string Prop_Username = "USERNAME";
		private const string Prop_UseSSL = "USESSL";
		private const string Prop_Password = "PASSWORD";
		private const string Prop_SaveLogin = "SAVELOGIN";
		private const string Prop_HasLoggedIn = "LOGGEDINONCE";
		private const string Prop_UseCloud = "USECLOUD";
		private const string Prop_UseLfds = "USELFDS";

		// Basic Options

		private const string Prop_OutputDirectory = "OUTPUTDIRECTORY";
		private const string Prop_ShowExtended = "SHOWEXTENDED";

		// Document Settings

		private const string Prop_KeepEntriesSeparate = "STOPDOCUMENT";

		// Retrieval Limits

		private const string Prop_QueueLimit = "QUEUESIZE";
		/// <summary>
		/// ResetQueue sets this key to true. COUNT and PAGECOUNT below are loaded into and saved
		/// from the retrieval-limits tab.
		/// </summary>
		private const string Prop_QueueReset = "QUEUERESET";
		private const string Prop_DocumentLimit = "COUNT";
		private const string Prop_PageLimit = "PAGECOUNT";

		// Filters

		private const string Prop_UseDirectoryFilter = "USESEARCHFOLDER";
		/// <summary>
		/// SetFilters writes an empty string here when the path filter is off, and
		/// ShowSetupProxyDialog turns the path filter on only for a non-empty value.
		/// </summary>
		private const string Prop_SearchDirectory = "SEARCHFOLDER";
		private const string Prop_SearchDocument = "SEARCHDOCUMENT";
		private const string Prop_IncludeSubfolders = "INCLUDESUBFOLDERS";
		private const string Prop_TemplateFilter = "TEMPLATE";
		private const string Prop_TemplateFilters = "TEMPLATES";
		private const string Prop_DocFilters = "DOCFILTERS";
		/// <summary>
		/// The singular ADD keys are given one string each, while the plural keys beside them are
		/// read back as object arrays that fill the dialog's suggestion lists.
		/// </summary>
		private const string Prop_AddDocFilter = "ADDDOCFILTER";
		private const string Prop_SearchDirectories = "SEARCHDIRECTORIES";
		private const string Prop_AddSearchDirectory = "ADDSEARCHDIRECTORY";
		/// <summary>
		/// The three IGNORE keys hold inverted flags. UseFieldsFilter and UseTagsFilter negate
		/// them, and IgnoreTemplateFilter uses its key directly.
		/// </summary>
		private const string Prop_IgnoreTemplateFilter = "IGNORETEMPLATECRITERIA";
		private const string Prop_IgnoreFieldsFilter = "IGNOREFIELDSCRITERIA";
		private const string Prop_IgnoreTagsFilter = "IGNORETAGSCRITERIA";
		private const string Prop_NoTemplateFilter = "RETRIEVEBATCH";
		/// <summary>
		/// Receive the serialized criteria from PublishTagXml and PublishFieldXml whenever the
		/// matching filter is enabled.
		/// </summary>
		private const string Prop_TagsFilterXml = "TAGSXML";
		private const string Prop_FieldsFilterXml = "FIELDSXML";
		private const string Prop_RetrieveTypeDocument = "RETRIEVEDOCUMENT";
		private const string Prop_RetrieveTypeEDoc = "RETRIEVEELECT";
		private const string Prop_RetrieveTypeShortcut = "RETRIEVEDOCSHORTCUT";
		private const string Prop_RetrieveTypeEDocShortcut = "RETRIEVEELECTSHORTCUT";
		private const string Prop_SearchText = "ADVSEARCHCMD";

		// Search Options

		private const string Prop_SearchUseFuzzyWordPercent = "PERCENTAGEWORD";
		/// <summary>
		/// A value of zero for both fuzzy keys means fuzzy search is off. When the dialog opens, a
		/// positive letter count takes precedence over the percentage.
		/// </summary>
		private const string Prop_SearchUseFuzzyNumLetters = "NUMLETTERS";
		private const string Prop_SearchEnableStemming = "ENABLESTEMMING";
		private const string Prop_SearchComparisonCollation = "COMPARISONCOLLATION";

		// Additional Retrieval

		private const string Prop_RetrieveEDocFile = "RETRIEVEEDOCFILE";
		private const string Prop_RetrieveImages = "RETRIEVEIMAGE";
		private const string Prop_RetrieveText = "RETRIEVETEXT";
		private const string Prop_RetrieveAnnotations = "RETRIEVEANNOTATIONS";
		private const string Prop_RetrieveFields = "RETRIEVEFIELDS";
		private const string Prop_RetrieveTags = "RETRIEVETAGS";
		private const string Prop_RetrieveRotation = "RETRIEVEROTATION";

		// PDFs

		private const string Prop_ImportPDF = "PDFIMPORT";
		private const string Prop_ImportPDFText = "PDFIMPORTTEXT";
		private const string Prop_FlattenPDFFields = "PDFFLATTENFIELDS";
		private const string Prop_ImportPDFEdoc = "PDFKEEPEDOC";
		private const string Prop_ImportPDFImages = "PDFIMPORTIMAGES";
		private const string Prop_ImportPDFMonoImages = "PDFIMPORTMONOCHROME";
		private const string Prop_ImportPDFAnnotations = "PDFIMPORTANNOTS";
		private const string Prop_ImportPDFOverwritePages = "PDFOVERWRITEPAGES";
		private const string Prop_ImportPDFUseCustomDPI = "PDFUSECUSTOMDPI";
		private const string Prop_ImportPDFCustomDPI = "PDFIMAGEDPI";

		// Post Processing

		private const string Prop_HasPostProcesses = "HASPOSTPROCESSES";
		private const string Prop_ConfirmDelete = "CONFIRMDOCUMENT";

		// Legacy Post Processing

		private const string Prop_RemoveDocuments = "REMOVEDOCUMENT";
		/// <summary>
		/// These legacy keys are read to build post-processing groups when saved XML has no group
		/// collection. SetPostProcessingProperties later rewrites the four REMOVE keys from the
		/// delete group.
		/// </summary>
		private const string Prop_RemoveEDocs = "REMOVEELECT";
		private const string Prop_RemoveDocShortcuts = "REMOVEDOCSHORTCUT";
		private const string Prop_RemoveEDocShortcuts = "REMOVEELECTSHORTCUT";
		private const string Prop_MoveDocuments = "MOVEDOCUMENT";
		private const string Prop_MoveDocShortcuts = "MOVEDOCSHORTCUT";
		private const string Prop_MoveEDocs = "MOVEELECT";
		private const string Prop_MoveEDocShortcuts = "MOVEELECTSHORTCUT";
		private const string Prop_AddTagDocuments = "TAGDOCUMENT";
		private const string Prop_AddTagEDocs = "TAGELECT";
		private const string Prop_AddTagDocShortcuts = "TAGDOCSHORTCUT";
		private const string Prop_AddTagEDocShortcuts = "TAGELECTSHORTCUT";
		private const string Prop_DestinationDirectories = "DESTINATIONDIRECTORIES";
		private const string Prop_AddDestinationDirectory = "ADDDESTINATIONDIRECTORY";

		#endregion

		#region Constructor
		/// <summary>
		/// Registers the four fixed tokens and a default profile ID, then reads the engine's
		/// process ID from the property set that the base constructor has made available.
		/// </summary>
		public CaptureEngineProxy()
			: base("SELDEVEX.BPEngineEx.1")
		{
			tokens.Add(new Token(Resources.SourcePathToken, TokenType.FileName, this));
			tokens.Add(new Token(Resources.FileExtensionToken, TokenType.FileName, this));
			tokens.Add(new Token(Resources.DateCreated, TokenType.Date, this));
			tokens.Add(new Token(Resources.DateModified, TokenType.Date, this));

			CanScanIntoDocument = false;
			// Stays empty until LoadProperties finds a usable profile or a dialog stores a
			// different one.
			ConnectionProfileID = Guid.Empty;

			InitializeProcessId();
		}
		#endregion

		#region Overrides
		private int processId;

		private void InitializeProcessId()
		{
			try
			{
				// Convert.ToInt32 turns null into 0. Any other failure is swallowed, so processId
				// stays 0, which turns off the process kill in Dispose.
				processId = (Convert.ToInt32(base["PROCESSID"]));
			}
			catch { }
		}

		protected override BPToolbar CreateEngineToolbar()
		{
			return new CaptureEngineToolbar();
		}

		public override bool SupportsDialog(EngineDialogs dialog)
		{
			return dialog == EngineDialogs.Setup;
		}

		public override bool ProxySupportsDialog(EngineDialogs dialogType)
		{
			// Qf engine always try to use SELDEVEX setup dialog. 
			// If we not allow Qf engine to use SELDEVEX dialog type, engine throw exception.
			return dialogType == EngineDialogs.Setup || dialogType == EngineDialogs.Options;
		}

		public override bool Presort
		{
			// Convert.ToBoolean turns a missing (null) value into false, so entries are not kept
			// separate unless the key is set.
			get { return Convert.ToBoolean(base[Prop_KeepEntriesSeparate]); }
		}

		public override bool SupportsPDFImport
		{
			get
			{
				return true;
			}
		}

		public override bool ImportPDF
		{
			get { return Convert.ToBoolean(base[Prop_ImportPDF]); }
		}

		public override bool ImportPDFText
		{
			get { return Convert.ToBoolean(base[Prop_ImportPDFText]); }
		}

		public override bool ImportPDFKeepEdoc
		{
			get { return Convert.ToBoolean(base[Prop_ImportPDFEdoc]); }
		}

		public override bool SupportsQueueLimits
		{
			get
			{
				return true;
			}
		}

		public override int SinglePageTimeout
		{
			get
			{
				return m_SinglePageTimeout;
			}
			set
			{
				m_SinglePageTimeout = value;
			}
		}

		internal bool UseTagsFilter
		{
			// Inverted storage: when IGNORETAGSCRITERIA is missing or false, the tag filter counts
			// as in use.
			get { return !Convert.ToBoolean(base[Prop_IgnoreTagsFilter]); }
			set { base[Prop_IgnoreTagsFilter] = !value; }
		}

		internal bool UseFieldsFilter
		{
			get { return !Convert.ToBoolean(base[Prop_IgnoreFieldsFilter]); }
			set { base[Prop_IgnoreFieldsFilter] = !value; }
		}

		internal string SearchDirectory
		{
			get { return (string)base[Prop_SearchDirectory]; }
			set
			{
				// The setter calls MarkModified only when the value changes.
				// ShowOptionsProxyDialog goes through this setter, but SetFilters writes the key
				// directly.
				if (((string)base[Prop_SearchDirectory]) != value)
				{
					base[Prop_SearchDirectory] = value;
					MarkModified();
				}
			}
		}

		internal string AdvancedSearchText
		{
			get { return (string)base[Prop_SearchText]; }
			set
			{
				if (((string)base[Prop_SearchText]) != value)
				{
					base[Prop_SearchText] = value;
					MarkModified();
				}
			}
		}

		internal string TemplateFilter
		{
			get { return (string)base[Prop_TemplateFilter]; }
			set
			{
				if (((string)base[Prop_TemplateFilter]) != value)
				{
					base[Prop_TemplateFilter] = value;
					MarkModified();
				}
			}
		}

		internal bool IgnoreTemplateFilter
		{
			// A missing value counts as ignoring the template. In that case ShowSetupProxyDialog
			// sends an empty template to the dialog.
			get { return base[Prop_IgnoreTemplateFilter] == null ? true : (bool)base[Prop_IgnoreTemplateFilter]; }
			set
			{
				if (((bool)base[Prop_IgnoreTemplateFilter]) != value)
				{
					base[Prop_IgnoreTemplateFilter] = value;
					MarkModified();
				}
			}
		}

		internal bool NoTemplateAssignedFilter
		{
			get { return (bool)base[Prop_NoTemplateFilter]; }
			set
			{
				if (((bool)base[Prop_NoTemplateFilter]) != value)
				{
					base[Prop_NoTemplateFilter] = value;
					MarkModified();
				}
			}
		}

		internal object[] TemplateFilters
		{
			get
			{
				// May show a login dialog as a side effect. When the connection check fails, it
				// returns an empty array instead of the engine's list.
				if (EnsureValidConnection())
				{
					return (object[])base[Prop_TemplateFilters];
				}

				return new object[0];
			}
		}

		internal string DocFilter
		{
			// Maps a missing name filter to an empty string, so callers never see null.
			get { return base[Prop_SearchDocument] == null ? string.Empty : (string)base[Prop_SearchDocument]; }
			set
			{
				if (((string)base[Prop_SearchDocument]) != value)
				{
					base[Prop_SearchDocument] = value;
					MarkModified();
				}
			}
		}

		internal object[] EntryNameSuggestions
		{
			get { return (object[])base[Prop_DocFilters]; }
		}

		internal void AddDocFilter(string docFilter)
		{
			base[Prop_AddDocFilter] = docFilter;
		}

		internal object[] EntryPathSuggestions
		{
			get { return (object[])base[Prop_SearchDirectories]; }
		}

		internal void AddSearchDirectory(string searchDirectory)
		{
			base[Prop_AddSearchDirectory] = searchDirectory;
		}

		internal object[] DestinationDirectories
		{
			get { return (object[])base[Prop_DestinationDirectories]; }
		}

		internal bool HasConnectionProfile
		{
			get
			{
				// GetConnectionProfile returns null when the server or repository is blank. Both
				// that case and a profile that reports IsEmpty give false.
				var profile = this.GetConnectionProfile(true);
                return !(profile == null || profile.IsEmpty());
            }
		}

        /// <summary>
        /// Gets a new Guid whenever a profile is loaded or replaced, so different IDs from two
        /// reads mean the connection settings were set again in between.
        /// </summary>
        internal Guid ConnectionProfileID { get; private set; }

        internal void AddDestinationDirectory(string destinationDirectory)
		{
			base[Prop_AddDestinationDirectory] = destinationDirectory;
		}

		protected override void Dispose(bool dispose)
		{
			try
			{
				// Only in silent mode with a known process ID is the engine process killed before
				// base disposal. Errors such as the process having already exited are ignored.
				if (BPManager.Application.IsSilent && this.processId > 0)
				{
					// Kill engine process
					Process killMe = Process.GetProcessById(this.processId);
					killMe.Kill();
				}
			}
			catch { }

			base.Dispose(dispose);
		}

		protected override void LoadProperties(string text)
		{
			// The base class parses the property text first. The same text is then scanned again
			// for the criteria collections, which this class stores in its own lists.
			base.LoadProperties(text);
			if (this.GetConnectionProfile(true) != null)
			{
				// Whenever server and repository are present after loading, a new ID is assigned,
				// even if they match earlier values.
				ConnectionProfileID = Guid.NewGuid();
			}

			using (var sr = new StringReader(text))
			{
				using (XmlReader xmlReader = XmlReader.Create(sr))
				{
					// The true argument tells FieldFilter to read the older layout found in raw
					// property text.
					if (xmlReader.ReadToFollowing("FieldCriteriaCollection"))
					{
						ReadFieldXml(xmlReader, true);
					}

					// ReadFieldXml can leave the reader already on TagCriteriaCollection. Calling
					// ReadToFollowing from there would skip past it, so the current name is
					// checked first.
					if (xmlReader.Name == "TagCriteriaCollection" || xmlReader.ReadToFollowing("TagCriteriaCollection"))
					{
						ReadTagXml(xmlReader);
					}
				}
			}
		}

		protected override void ReadAdditionalXml(XmlReader reader, Version version, IServiceProvider provider)
		{
			// Expects the base class to leave the reader on the first element after its own
			// content. The checks follow the order in which WriteAdditionalXml writes: fields,
			// tags, post-processing.
			base.ReadAdditionalXml(reader, version, provider);
			if (reader.Name == "FieldCriteriaCollection")
			{
				ReadFieldXml(reader, false);
			}

			if (reader.Name == "TagCriteriaCollection")
			{
				ReadTagXml(reader);
			}

			if (reader.Name == "PostProcessingGroupCollection")
			{
				this.postProcessingActions.ReadXml(reader, version, provider);
			}
			else
			{
				// Without a group collection, groups are built from the legacy flag and path keys
				// instead.
				RetrieveLegacyPostProcessingActions();
			}

			// Runs on both paths so that the delete groups are merged and the REMOVE and
			// HASPOSTPROCESSES keys match the groups.
			SetPostProcessingProperties();
		}

		private void RetrieveLegacyPostProcessingActions()
		{
			// Builds at most one group per entry type, each holding a single action chosen by
			// GetLegacyPostProcessingAction.
			GetLegacyPostProcessingAction(Prop_RemoveDocuments, Prop_MoveDocuments, Prop_AddTagDocuments, EntryTypes.Documents);
			GetLegacyPostProcessingAction(Prop_RemoveEDocs, Prop_MoveEDocs, Prop_AddTagEDocs, EntryTypes.EDocuments);
			GetLegacyPostProcessingAction(Prop_RemoveDocShortcuts, Prop_MoveDocShortcuts, Prop_AddTagDocShortcuts, EntryTypes.DocumentShortcuts);
			GetLegacyPostProcessingAction(Prop_RemoveEDocShortcuts, Prop_MoveEDocShortcuts, Prop_AddTagEDocShortcuts, EntryTypes.EDocumentShortcuts);
		}

		private void ReadFieldXml(XmlReader reader, bool legacy)
		{
			// Replaces rather than merges: earlier criteria are dropped before reading.
			fieldFilters.Clear();

			if (reader.IsEmptyElement)
			{
				// A self-closing collection is consumed with a single Read, leaving the list
				// empty.
				reader.Read();
			}
			else
			{
				reader.ReadStartElement();
				// Each FieldFilter.ReadXml must move past its own element. Otherwise the reader's
				// name stays FieldCriteria and the loop does not end.
				while (reader.Name == "FieldCriteria")
				{
					FieldFilter filter = new FieldFilter();
					filter.ReadXml(reader, legacy);

					//Removed All Fields restiction
					if (filter.FieldType != FieldType.AllFields)
						fieldFilters.Add(filter);
				}

				reader.ReadEndElement();
			}

			// The published FIELDSXML is refreshed only while the field filter is enabled.
			if (this.UseFieldsFilter)
			{
				this.PublishFieldXml();
			}
		}

		private void ReadTagXml(XmlReader reader)
		{
			// Same structure as ReadFieldXml: clear the list, read each TagCriteria element, and
			// publish only when the tag filter is enabled.
			tagFilters.Clear();

			if (reader.IsEmptyElement)
			{
				reader.Read();
			}
			else
			{
				reader.ReadStartElement();
				while (reader.Name == "TagCriteria")
				{
					TagFilter filter = new TagFilter();
					filter.ReadXml(reader);
					tagFilters.Add(filter);
				}

				reader.ReadEndElement();
			}
			if (this.UseTagsFilter)
			{
				this.PublishTagXml();
			}
		}

		protected override void WriteAdditionalXml(XmlWriter writer, IServiceProvider provider)
		{
			base.WriteAdditionalXml(writer, provider);
			// The false argument selects the project-file form of each field criterion, while
			// PublishFieldXml uses the engine form.
			WriteFieldFiltersXml(writer, false);
			WriteTagFiltersXml(writer);
			this.postProcessingActions.WriteXml(writer, provider);
		}

		private void PublishTagXml()
		{
			base[Prop_TagsFilterXml] = GetTagXml();
		}

		private string GetTagXml()
		{
			using (var sr = new StringWriter())
			{
				// The writer is disposed before the StringWriter is read, so its buffered output
				// has been flushed into the string.
				using (XmlWriter writer = XmlWriter.Create(sr))
				{
					WriteTagFiltersXml(writer);
				}

				return sr.ToString();
			}
		}

		private void WriteTagFiltersXml(XmlWriter writer)
		{
			// An empty list still writes the collection as an empty element, so ReadTagXml finds
			// it and takes its IsEmptyElement branch.
			if (tagFilters.Count == 0)
			{
				writer.WriteElementString("TagCriteriaCollection", null);
			}
			else
			{
				writer.WriteStartElement("TagCriteriaCollection");
				foreach (TagFilter tagItem in tagFilters)
				{
					tagItem.WriteXml(writer);
				}
				writer.WriteEndElement();
			}
		}

		private void PublishFieldXml()
		{
			base[Prop_FieldsFilterXml] = GetFieldXml();
		}

		private string GetFieldXml()
		{
			using (var sr = new StringWriter())
			{
				using (XmlWriter writer = XmlWriter.Create(sr))
				{
					// Serializes with isPublishing true. This form is stored in FIELDSXML and
					// differs from the one written to the project file.
					WriteFieldFiltersXml(writer, true);
				}

				return sr.ToString();
			}
		}

		private void WriteFieldFiltersXml(XmlWriter writer, bool isPublishing)
		{
			if (fieldFilters.Count == 0)
			{
				writer.WriteElementString("FieldCriteriaCollection", null);
			}
			else
			{
				writer.WriteStartElement("FieldCriteriaCollection");
				foreach (FieldFilter fieldItem in fieldFilters)
				{
					fieldItem.WriteXml(writer, isPublishing);
				}
				writer.WriteEndElement();
			}
		}

		private bool HasLoggedIn
		{
			// Stored in the property set, so it persists with the other settings. The setter
			// writes only on change and does not call MarkModified.
			get { return (bool)base[Prop_HasLoggedIn]; }
			set
			{
				if (((bool)base[Prop_HasLoggedIn]) != value)
				{
					base[Prop_HasLoggedIn] = value;
				}
			}
		}

		private bool RequiresLogin
		{
			// A missing or false SAVELOGIN means the user must log in before connecting.
			get { return !Convert.ToBoolean(base[Prop_SaveLogin]); }
		}
		#endregion

		#region Interface Implementations
		public override void ShowSetupProxyDialog()
		{
			// Fills every tab from the stored properties, then writes all of them back only when
			// the dialog returns OK. Cancel leaves the settings untouched.
			using (SELDEVEXSetupDialog dlg = new SELDEVEXSetupDialog())
			{
                // Passes false for securePassword, unlike the other calls to GetConnectionProfile,
                // which use the default of true.
                ConnectionProfile profile = this.GetConnectionProfile(true, false);
				string searchQuery = AdvancedSearchText;
				bool useSearchQuery = !string.IsNullOrEmpty(searchQuery);
				dlg.TabFilters.UseSearchFilter = useSearchQuery;

				List<string> paths = new List<string>(EntryPathSuggestions.Cast<string>());
				dlg.TabFilters.SetEntryPathSuggestions(paths.ToArray());

				List<string> names = new List<string>(EntryNameSuggestions.Cast<string>());
				dlg.TabFilters.SetEntryNameSuggestions(names.ToArray());

				SELDEVEXFilter filter = new SELDEVEXFilter();
				// The first assignment is immediately replaced: the path filter ends up enabled
				// exactly when a search directory is stored.
				filter.UsePathFilter = true;
				filter.Path = base[Prop_SearchDirectory] as string;
				filter.UsePathFilter = !string.IsNullOrEmpty(filter.Path);
				filter.IncludeSubfolders = Convert.ToBoolean(base[Prop_IncludeSubfolders]);
				filter.Name = base[Prop_SearchDocument] as string;
				filter.UseFieldsFilter = UseFieldsFilter;
				filter.Fields = this.fieldFilters;
				filter.UseTagsFilter = UseTagsFilter;
				filter.Tags = this.tagFilters;
				filter.EntryTypes = GetFilterTypes();

				// The three template states map onto the filter with IgnoreTemplateFilter taking
				// precedence. SetFilters performs the reverse mapping when the dialog is
				// confirmed.
				if (IgnoreTemplateFilter)
				{
					filter.Template = String.Empty;
				}
				else if (NoTemplateAssignedFilter)
				{
					filter.UseNoTemplateFilter = true;
				}
				else
				{
					filter.Template = this.TemplateFilter;
				}
				dlg.TabFilters.Filter = filter;
				dlg.TabFilters.SearchQuery = searchQuery;

				// For example, 2 letters and 30 percent turns fuzzy search on and shows only the
				// letter count of 2. With 0 letters and 30 percent, the percentage is shown
				// instead.
				int fuzzyNumLetters = (int)base[Prop_SearchUseFuzzyNumLetters];
				int fuzzyPercentWord = (int)base[Prop_SearchUseFuzzyWordPercent];
				if (fuzzyNumLetters == 0 && fuzzyPercentWord == 0)
				{
					dlg.TabFilters.UseFuzzySearch = false;
				}
				else
				{
					dlg.TabFilters.UseFuzzySearch = true;

					if (fuzzyNumLetters > 0)
					{
						dlg.TabFilters.FuzzySearchNumLetters = fuzzyNumLetters;
					}
					else
					{
						dlg.TabFilters.FuzzySearchPercentOfWord = fuzzyPercentWord;
					}
				}

				dlg.TabFilters.EnableStemming = Convert.ToBoolean(base[Prop_SearchEnableStemming]);
				dlg.TabFilters.ComparisonCollation = base[Prop_SearchComparisonCollation] as string;

				dlg.TabDocData.KeepEntriesSeparate = Presort;
				dlg.TabDocData.RetrieveText = Convert.ToBoolean(base[Prop_RetrieveText]);
				dlg.TabDocData.RetrieveAnnotations = Convert.ToBoolean(base[Prop_RetrieveAnnotations]);
				dlg.TabDocData.RetrieveImages = Convert.ToBoolean(base[Prop_RetrieveImages]);
				dlg.TabDocData.RetrieveTags = Convert.ToBoolean(base[Prop_RetrieveTags]);
				dlg.TabDocData.RetrieveRotation = Convert.ToBoolean(base[Prop_RetrieveRotation]);
				dlg.TabDocData.RetrieveFields = Convert.ToBoolean(base[Prop_RetrieveFields]);
				dlg.TabDocData.RetrieveEDoc = Convert.ToBoolean(base[Prop_RetrieveEDocFile]);

				dlg.TabDocData.ImportPDFImages = Convert.ToBoolean(base[Prop_ImportPDFImages]);
				dlg.TabDocData.ImportPDFOverwritePages = Convert.ToBoolean(base[Prop_ImportPDFOverwritePages]);
				dlg.TabDocData.ImportPDFUseCustomDPI = Convert.ToBoolean(base[Prop_ImportPDFUseCustomDPI]);
				dlg.TabDocData.ImportPDFCustomDPI = (int)base[Prop_ImportPDFCustomDPI];
				dlg.TabDocData.ImportPDFMonoImages = Convert.ToBoolean(base[Prop_ImportPDFMonoImages]);
				dlg.TabDocData.ImportPDFText = Convert.ToBoolean(base[Prop_ImportPDFText]);
				dlg.TabDocData.FlattenPDFFields = Convert.ToBoolean(base[Prop_FlattenPDFFields]);
				dlg.TabDocData.ImportPDFAnnotations = Convert.ToBoolean(base[Prop_ImportPDFAnnotations]);
				dlg.TabDocData.ImportPDFKeepEDoc = Convert.ToBoolean(base[Prop_ImportPDFEdoc]);

				dlg.TabPostProcessing.ConfirmDeletion = Convert.ToBoolean(base[Prop_ConfirmDelete]);

				// A snapshot taken before the dialog opens. After OK, only post-processing paths
				// missing from this snapshot are added as new destination suggestions.
				List<string> destinationDirectories = new List<string>(DestinationDirectories.Cast<string>());
				dlg.TabPostProcessing.SetFolderPathSuggestions(destinationDirectories.ToArray());
				dlg.TabPostProcessing.PostProcesses = this.postProcessingActions;

				// The queue limit lives in application settings and is shared by every instance,
				// not stored per engine.
				dlg.TabRetrievalLimits.QueueLimit = QFSettings.Current.SELDEVEXQueueLimit;
				dlg.TabRetrievalLimits.DocLimit = (int)base[Prop_DocumentLimit];
				dlg.TabRetrievalLimits.PageLimit = (int)base[Prop_PageLimit];

				dlg.SetConnectionProfile(profile, this.HasLoggedIn);

				if (dlg.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
				{
					var newProfile = dlg.GetConnectionProfile();

					if (dlg.IsDirty)
					{
						MarkModified();
					}

					// Comparing with the profile from before the dialog detects edits. A change
					// rewrites every connection key, including the SAML token and session key, and
					// assigns a new profile ID.
					if (profile == null || !profile.Equals(newProfile))
					{
						ConnectionProfileID = Guid.NewGuid();
						base[Prop_Server] = newProfile.Server;
						base[Prop_Database] = newProfile.Repository;
						base[Prop_UseSSL] = newProfile.UseSSL;
						base[Prop_SaveLogin] = !newProfile.RequireLogin;
						base[Prop_Username] = newProfile.User;
						base[Prop_Password] = newProfile.Password;
						base[Prop_UseCloud] = newProfile.UseCloud;
						base[Prop_UseLfds] = newProfile.UseLfds;
						base["SAMLTOKEN"] = newProfile.SamlToken;
						base["SESSIONKEY"] = newProfile.SessionKey;
					}

					// Set after any OK, even with an unchanged profile, so GetConnectionProfile
					// will later include the stored password.
					this.HasLoggedIn = true;

					// Turning the search filter off clears the saved query rather than keeping it.
					if (dlg.TabFilters.UseSearchFilter)
					{
						AdvancedSearchText = dlg.TabFilters.SearchQuery;
					}
					else
					{
						AdvancedSearchText = string.Empty;
					}

					SetFilters(dlg.TabFilters.Filter);

					base[Prop_SearchUseFuzzyNumLetters] = dlg.TabFilters.FuzzySearchNumLetters;
					base[Prop_SearchUseFuzzyWordPercent] = dlg.TabFilters.FuzzySearchPercentOfWord;
					base[Prop_SearchComparisonCollation] = dlg.TabFilters.ComparisonCollation;
					base[Prop_SearchEnableStemming] = dlg.TabFilters.EnableStemming;

					base[Prop_KeepEntriesSeparate] = dlg.TabDocData.KeepEntriesSeparate;
					base[Prop_RetrieveText] = dlg.TabDocData.RetrieveText;
					base[Prop_RetrieveAnnotations] = dlg.TabDocData.RetrieveAnnotations;
					base[Prop_RetrieveImages] = dlg.TabDocData.RetrieveImages;
					base[Prop_RetrieveTags] = dlg.TabDocData.RetrieveTags;
					base[Prop_RetrieveRotation] = dlg.TabDocData.RetrieveRotation;
					base[Prop_RetrieveFields] = dlg.TabDocData.RetrieveFields;
					base[Prop_RetrieveEDocFile] = dlg.TabDocData.RetrieveEDoc;

					base[Prop_ImportPDF] = dlg.TabDocData.ImportPDFs;
					base[Prop_ImportPDFOverwritePages] = dlg.TabDocData.ImportPDFOverwritePages;
					base[Prop_ImportPDFImages] = dlg.TabDocData.ImportPDFImages;
					base[Prop_ImportPDFUseCustomDPI] = dlg.TabDocData.ImportPDFUseCustomDPI;
					base[Prop_ImportPDFCustomDPI] = dlg.TabDocData.ImportPDFCustomDPI;
					base[Prop_ImportPDFMonoImages] = dlg.TabDocData.ImportPDFMonoImages;
					base[Prop_FlattenPDFFields] = dlg.TabDocData.FlattenPDFFields;
					base[Prop_ImportPDFText] = dlg.TabDocData.ImportPDFText;
					base[Prop_ImportPDFAnnotations] = dlg.TabDocData.ImportPDFAnnotations;
					base[Prop_ImportPDFEdoc] = dlg.TabDocData.ImportPDFKeepEDoc;

					base[Prop_ConfirmDelete] = dlg.TabPostProcessing.ConfirmDeletion;

					// The dialog's collection replaces the current one, then delete groups are
					// merged and the REMOVE flags are rewritten from it.
					this.postProcessingActions = dlg.TabPostProcessing.PostProcesses;
					SetPostProcessingProperties();

					AddDestinationDirectories(destinationDirectories);

					QFSettings.Current.SELDEVEXQueueLimit = dlg.TabRetrievalLimits.QueueLimit;
					base[Prop_DocumentLimit] = dlg.TabRetrievalLimits.DocLimit;
					base[Prop_PageLimit] = dlg.TabRetrievalLimits.PageLimit;
				}
			}
		}

		public override void ShowOptionsProxyDialog()
		{
			// Browses repository folders only after the connection checks out. An empty result,
			// such as a cancelled browse, leaves SearchDirectory unchanged.
			if (EnsureValidConnection())
			{
				var profile = this.GetConnectionProfile(true);
				if (profile != null)
				{
					using (var repo = new Lfs90ConnectionFactory().CreateRepositoryInformationProvider(profile.ToConnectionInfo()))
					{
						string s = repo.BrowseForFolder(BPManager.Instance.MainForm, base[Prop_SearchDirectory] as string);
						if (!string.IsNullOrEmpty(s))
						{
							SearchDirectory = s;
						}
					}
				}
			}
		}

		private bool EnsureValidConnection()
		{
            ConnectionProfile profile = this.GetConnectionProfile(true);
			// In interactive mode, an unsaved login that has not been entered yet sends the user
			// to the login dialog before any validation. Silent mode always goes on to validate.
			if (RequiresLogin && !HasLoggedIn && !BPManager.Application.IsSilent)
			{
				return ShowRequestLoginDialog();
			}
			else
			{
				try
				{
					var info = profile.ToConnectionInfo();
					ConnectionManager.Validate(info);

					// LFDS connections fetch a new SAML token, non-cloud connections clear it, and
					// cloud connections keep the stored one.
					if (info.UseLFDS)
					{
						var samlToken = info.GetLFDSSAML();
						base["SAMLTOKEN"] = samlToken;
					}
					else if (!info.IsCloud)
					{
						base["SAMLTOKEN"] = string.Empty;
					}
				}
				catch (Exception ex)
				{
					// Interactive failures show the error and then offer a login with the current
					// profile. In silent mode the exception propagates to the caller, such as
					// StartScanning.
					if (!BPManager.Application.IsSilent)
					{
						BPManager.ShowErrorBox(ex.Message);
						BaseProject.ShowErrorMessage(ex);
						return ShowRequestLoginDialog(profile);
					}
					else
					{
						// Bubble up the exceptions
						throw;
					}
				}
				// Reached only when validation did not throw.
				return true;
			}
		}

		private bool ShowRequestLoginDialog(ConnectionProfile profile = null)
		{
			profile = profile ?? this.GetConnectionProfile(true);
			using (var dlg = new LoginDialog2())
			{
				// The second argument is true only when a profile exists and reports
				// LoginInformationAvailable as false. A null profile gives null == false, which is
				// false.
				dlg.LoadFromProfile(profile, profile?.LoginInformationAvailable == false);
				if (dlg.ShowDialogRtl(BPManager.Instance.MainForm) == DialogResult.OK)
				{
                    ConnectionProfile newProfile = new ConnectionProfile(false);
					// Returns true only when the dialog is confirmed and SetConnectionProfile
					// succeeds. Cancel or a rejected profile falls through to false.
					if (dlg.SetConnectionProfile(newProfile))
					{
						if (profile == null || !profile.Equals(newProfile))
						{
							ConnectionProfileID = Guid.NewGuid();
							MarkModified();
							base[Prop_Server] = newProfile.Server;
							base[Prop_Database] = newProfile.Repository;
							base[Prop_UseSSL] = newProfile.UseSSL;
							base[Prop_SaveLogin] = !newProfile.RequireLogin;
							base[Prop_Username] = newProfile.User;
							base[Prop_Password] = newProfile.Password;
							base[Prop_UseCloud] = newProfile.UseCloud;
							base[Prop_UseLfds] = newProfile.UseLfds;
							base["SESSIONKEY"] = newProfile.SessionKey;
							var info = newProfile.ToConnectionInfo();
							// Unlike EnsureValidConnection, the cloud case here copies the token
							// from the new connection info rather than keeping the stored one.
							if (info.UseLFDS)
							{
								var samlToken = info.GetLFDSSAML();
								base["SAMLTOKEN"] = samlToken;
							}
							else if (info.IsCloud)
							{
								base["SAMLTOKEN"] = info.SamlToken;
							}
							else
							{
								base["SAMLTOKEN"] = string.Empty;
							}
						}

						// Set even when the entered profile equals the stored one, so later calls
						// to EnsureValidConnection skip this dialog.
						this.HasLoggedIn = true;

						return true;
					}
				}
			}
			return false;
		}

		private void SetPostProcessingProperties()
		{
			bool anyPostProcessing = false;
			PostProcessingGroup deleteGroup = null;

			// Iterates over an array copy because groups are removed from the collection during
			// the loop.
			foreach (var group in this.postProcessingActions.Groups.ToArray())
			{
				// Emptiness is checked before a group can be removed, so a merged delete group
				// still counts toward HASPOSTPROCESSES.
				if (!group.IsEmpty)
				{
					anyPostProcessing = true;
				}

				foreach (var action in group.Actions)
				{
					if (action is DeleteAction)
					{
						if (deleteGroup == null)
						{
							deleteGroup = group;
						}
						else
						{
							// Combine any additional delete actions into the first delete group.
							this.postProcessingActions.RemoveGroup(group);
							// For example, group A deletes Documents and group B deletes
							// EDocuments: B is removed and A becomes Documents|EDocuments, so
							// REMOVEDOCUMENT and REMOVEELECT become true.
							deleteGroup.EntryTypes |= group.EntryTypes;
						}
						// Only the first DeleteAction in a group matters, so a group is merged or
						// kept at most once.
						break;
					}
				}
			}

            base[Prop_HasPostProcesses] = anyPostProcessing;

            // With no delete group the mask is 0, so all four REMOVE flags are written false.
            EntryTypes deleteGroupEntryTypes = deleteGroup != null ? deleteGroup.EntryTypes : 0;
            base[Prop_RemoveDocuments] = deleteGroupEntryTypes.HasFlag(EntryTypes.Documents);
			base[Prop_RemoveEDocs] = deleteGroupEntryTypes.HasFlag(EntryTypes.EDocuments);
			base[Prop_RemoveDocShortcuts] = deleteGroupEntryTypes.HasFlag(EntryTypes.DocumentShortcuts);
			base[Prop_RemoveEDocShortcuts] = deleteGroupEntryTypes.HasFlag(EntryTypes.EDocumentShortcuts);
		}

		private void SetFilters(SELDEVEXFilter filter)
		{
			// The path and name are recorded as suggestions before being stored, so they show up
			// in later dialog sessions.
			AddSearchDirectory(filter.Path);
			AddDocFilter(filter.Name);
			base[Prop_UseDirectoryFilter] = true;
			base[Prop_SearchDirectory] = filter.UsePathFilter ? filter.Path : String.Empty;
			base[Prop_IncludeSubfolders] = filter.IncludeSubfolders;
			base[Prop_SearchDocument] = filter.Name;

			// Reverses the mapping in ShowSetupProxyDialog. An empty template means ignore the
			// template filter, and any other text becomes the stored template.
			if (filter.UseNoTemplateFilter)
			{
				NoTemplateAssignedFilter = true;
				IgnoreTemplateFilter = false;
			}
			else if (filter.Template == string.Empty)
			{
				IgnoreTemplateFilter = true;
				NoTemplateAssignedFilter = false;
			}
			else
			{
				IgnoreTemplateFilter = false;
				NoTemplateAssignedFilter = false;
				this.TemplateFilter = filter.Template;
			}

			this.UseFieldsFilter = filter.UseFieldsFilter;
			// The list is replaced by the filter's own instance, not copied. When the filter is
			// disabled, only the ignore flag changes and FIELDSXML is not rewritten.
			this.fieldFilters = filter.Fields;
			if (filter.UseFieldsFilter)
			{
				this.PublishFieldXml();
			}

			this.UseTagsFilter = filter.UseTagsFilter;
			this.tagFilters = filter.Tags;
			if (filter.UseTagsFilter)
			{
				this.PublishTagXml();
			}

			SetFilterTypes(filter.EntryTypes);
		}

		private void SetFilterTypes(EntryTypes types)
		{
			// Each flag is tested on its own. For example, Documents|EDocuments sets
			// RETRIEVEDOCUMENT and RETRIEVEELECT to true and both shortcut keys to false.
			base[Prop_RetrieveTypeDocument] = (((int)types & (int)EntryTypes.Documents) == (int)EntryTypes.Documents);
			base[Prop_RetrieveTypeShortcut] = (((int)types & (int)EntryTypes.DocumentShortcuts) == (int)EntryTypes.DocumentShortcuts);
			base[Prop_RetrieveTypeEDoc] = (((int)types & (int)EntryTypes.EDocuments) == (int)EntryTypes.EDocuments);
			base[Prop_RetrieveTypeEDocShortcut] = (((int)types & (int)EntryTypes.EDocumentShortcuts) == (int)EntryTypes.EDocumentShortcuts);
		}

		private EntryTypes GetFilterTypes()
		{
			// The inverse of SetFilterTypes: starts from no types and ORs in one flag for each
			// RETRIEVE key that is true.
			EntryTypes types = 0;
			if (Convert.ToBoolean(base[Prop_RetrieveTypeDocument]))
			{
				types |= EntryTypes.Documents;
			}
			if (Convert.ToBoolean(base[Prop_RetrieveTypeShortcut]))
			{
				types |= EntryTypes.DocumentShortcuts;
			}
			if (Convert.ToBoolean(base[Prop_RetrieveTypeEDoc]))
			{
				types |= EntryTypes.EDocuments;
			}
			if (Convert.ToBoolean(base[Prop_RetrieveTypeEDocShortcut]))
			{
				types |= EntryTypes.EDocumentShortcuts;
			}
			return types;
		}

		private void AddDestinationDirectories(List<string> previousPaths)
		{
			foreach (var path in this.postProcessingActions.Paths)
			{
				// Compares against the pre-dialog snapshot, so a path that is already suggested is
				// not added twice.
				if (!previousPaths.Contains(path))
				{
					this.AddDestinationDirectory(path);
				}
			}
		}

		private void GetLegacyPostProcessingAction(string removeProperty, string moveProperty, string addTagProperty, EntryTypes entryType)
		{
			PostProcessingGroup group = new PostProcessingGroup();

			group.EntryTypes = entryType;

			// The order sets precedence: delete wins over move, and move wins over tagging. Only
			// one action ever goes into a legacy group.
			if (Convert.ToBoolean(base[removeProperty]))
			{
				group.AddProcess(new DeleteAction());
			}
			else
			{
				string path = base[moveProperty] as string;
				if (!String.IsNullOrEmpty(path))
				{
					MoveAction action = new MoveAction();
					action.Path = path;
					group.AddProcess(action);
				}
				else
				{
					string tag = base[addTagProperty] as string;
					if (!String.IsNullOrEmpty(tag))
					{
						AssignTagsAction action = new AssignTagsAction();
						PostProcessTag ppTag = new PostProcessTag();
						// The legacy key holds one tag name, which becomes a single tag set on the
						// entry.
						ppTag.ShouldSet = true;
						ppTag.Name = tag;
						action.AddTag(ppTag);
						group.AddProcess(action);
					}
				}
			}

			// Entry types with no legacy action add no group.
			if (!group.IsEmpty)
			{
				this.postProcessingActions.AddGroup(group);
			}
		}

		public override void SetQueueLimit()
		{
			base[Prop_QueueLimit] = QFSettings.Current.SELDEVEXQueueLimit;
		}

		public override void ResetQueue()
		{
			base[Prop_QueueReset] = true;
		}

		public override void MarkInUse()
		{
			// The value is discarded; only the read through the base indexer happens.
			_ = ImportPDFKeepEdoc;
		}

		/// <summary>
		/// Holds the Presort value across one single-page scan. OnBeforeScanSinglePage and
		/// OnAfterScanSinglePage must run in pairs, or the saved value is overwritten with false.
		/// </summary>
		private bool restorePresort;
		protected override void OnBeforeScanSinglePage()
		{
			base.OnBeforeScanSinglePage();
			restorePresort = Presort;
			base[Prop_KeepEntriesSeparate] = false;
		}

		protected override void OnAfterScanSinglePage()
		{
			base.OnAfterScanSinglePage();
			base[Prop_KeepEntriesSeparate] = restorePresort;
		}

		/// <summary>
		/// Exists only between the transfer begin and end messages, and is null outside that
		/// window.
		/// </summary>
		private PostProcessingRunner postProcessor;

		protected override void OnMessage(object sender, MessageArgs e)
		{
			if (e.Message == Obnevio.BatchProcessor.ComponentModel.Message.DriverAction)
			{
				if (e.MessageType == TransferActionMessage.SELDEVEX_TransferBegin)
				{
					// forUI is false here, so the runner's profile always carries the decrypted
					// password and does not require login.
					postProcessor = new PostProcessingRunner(this.postProcessingActions, GetConnectionProfile(false), SendError);
					return;
				}
				else if (e.MessageType == TransferActionMessage.SELDEVEX_TransferTokenReset)
				{
					postProcessor.ClearTokens();
				}
				else if (e.MessageType == TransferActionMessage.SELDEVEX_TransferToken)
				{
					// Splits at the first colon only. "Name:a:b" adds token "Name" with value
					// "a:b", and text without a colon is ignored.
					string[] parts = e.Text.Split(new char[] { ':' }, 2);
					if (parts.Count() == 2)
					{
						postProcessor.AddToken(parts[0], parts[1]);
					}
				}
				else if (e.MessageType == TransferActionMessage.SELDEVEX_TransferDocument)
				{
					// Expects exactly three integers, such as "12:5:1", which runs entry 12,
					// parent 5, type 1. Any other count is ignored, and non-numeric parts make
					// Convert throw.
					string[] documents = e.Text.Split(new char[] { ':' });
					if (documents.Count() == 3)
					{
						int entryId = Convert.ToInt32(documents[0]);
						int parentId = Convert.ToInt32(documents[1]);
						int entryType = Convert.ToInt32(documents[2]);
						postProcessor.Run(entryId, parentId, entryType);
					}
					return;
				}
				else if (e.MessageType == TransferActionMessage.SELDEVEX_TransferEnd)
				{
					// Runs only when begin was seen. The token branches above fall through to base
					// handling, while begin, document and end messages stop here.
					if (postProcessor != null)
					{
						postProcessor.Dispose();
						postProcessor = null;
					}
					return;
				}
			}

			base.OnMessage(sender, e);
		}

		private void SendError(string error)
		{
			// Goes straight to base.OnMessage, so errors from the runner skip this class's
			// DriverAction handling.
			MessageArgs args = new MessageArgs(Obnevio.BatchProcessor.ComponentModel.Message.Error, error, 0);
			base.OnMessage(this, args);
		}

		private ConnectionProfile GetConnectionProfile(bool forUI, bool securePassword = true)
		{
			ConnectionProfile connectionProfile;

            string server = base[Prop_Server] as string;
            string repository = base[Prop_Database] as string;
			// Both server and repository are required. Missing either one means there is no
			// profile at all.
			if (String.IsNullOrEmpty(server) || String.IsNullOrEmpty(repository))
				return null;

			connectionProfile = new ConnectionProfile(securePassword);
			connectionProfile.Server = server;
			connectionProfile.Repository = repository;
			connectionProfile.UseSSL = Convert.ToBoolean(base[Prop_UseSSL]);
			connectionProfile.User = base[Prop_Username] as string;
			// A non-UI profile can always log in. A UI profile can log in only when SAVELOGIN is
			// set, and otherwise it is marked as requiring login.
			bool canLogin = !forUI || Convert.ToBoolean(base[Prop_SaveLogin]);

			// So that if the user has already entered password
			connectionProfile.RequireLogin = !canLogin;
			// A UI profile without a saved login still gets the password once the user has logged
			// in during this session.
			if (canLogin || this.HasLoggedIn)
			{
				connectionProfile.Password = SELDEVEXHelper.DecryptPassword(base[Prop_Password] as string);
			}
			else
			{
				// Remove the saved password so that they have to reauthenticate when trying to retrieve data
				connectionProfile.Password = string.Empty;
			}
			connectionProfile.UseCloud = Convert.ToBoolean(base[Prop_UseCloud]);
			connectionProfile.UseLfds = Convert.ToBoolean(base[Prop_UseLfds]);
			connectionProfile.SamlToken = base["SAMLTOKEN"] as string;
			connectionProfile.SessionKey = base["SESSIONKEY"] as string;
			return connectionProfile;
		}

		protected override void NotifyDialogShown(EngineDialogs dialog)
		{
			// Calls MarkModified again before notifying the base when the engine already reports
			// changes.
			if (IsModified)
			{
				MarkModified();
			}

			base.NotifyDialogShown(dialog);
		}
		#endregion

		#region ISupportTokens
		/// <summary>
		/// Fires when one of the process token's name is modified.
		/// </summary>
		public event TokenNameChangedEventHandler TokenNameChanged;

		/// <summary>
		/// Occurs when a process token is deleted.
		/// </summary>
		public event TokenDeletedEventHandler TokenRemoved;

		/// <summary>
		/// OnTokenNameChanged, raises the TokenNameChanged event
		/// </summary>
		/// <param name="oldName">Old name of token has been changed</param>
		/// <param name="newName">New name of token has been changed</param>
		protected virtual void OnTokenNameChanged(string oldName, string newName)
		{
			if (TokenNameChanged != null)
			{
				TokenNameChanged(oldName, newName);
			}
		}

		/// <summary>
		/// OnTokenRemoved, raises the TokenRemoved event
		/// </summary>
		/// <param name="tokenName">Old name of token has been removed</param>
		protected virtual void OnTokenRemoved(string tokenName)
		{
			if (TokenRemoved != null)
			{
				TokenRemoved(tokenName);
			}
		}

		/// <summary>
		/// Not supported. Adds a token to the process tokens collection
		/// </summary>
		/// <param name="token">A token to be added</param>
		/// <returns>Always returns false</returns>
		public virtual bool AddToken(Token token)
		{
			return false;
		}

		/// <summary>
		/// Not supported. Removes a token from the process tokens collection
		/// </summary>
		/// <param name="token">A token to be removed</param>
		/// <returns>Always returns false</returns>
		public virtual bool RemoveToken(Token token)
		{
			return false;
		}

		/// <summary>
		/// Not supported. Removes all of the process tokens from the process tokens collection
		/// </summary>
		public virtual void ClearTokens()
		{
		}

		/// <summary>
		/// Gets the token with a specific token name
		/// </summary>
		/// <param name="tokenName">Name of a specific token</param>
		/// <returns>A token object or NULL if a corresponding token can not be found</returns>
		public virtual Token GetToken(string tokenName)
		{
			foreach (Token token in GetTokens())
			{
				// Case-insensitive, and the first match wins. GetTokens puts the four fixed tokens
				// first, so they take precedence over engine tokens with the same name.
				if (string.Compare(token.Name, tokenName, true) == 0)
					return token;
			}

			return null;
		}

		/// <summary>
		/// Gets all of the tokens which have been already added to the current process
		/// </summary>
		/// <returns>A read only collection of all the process tokens</returns>
		public ReadOnlyCollection<Token> GetTokens()
		{
			List<Token> tokenList = GetEngineTokens();

			if (tokenList != null && tokenList.Count > 0)
			{
				// The fixed tokens are put in front of the list from GetEngineTokens. When no
				// engine tokens come back, only the fixed list is returned.
				tokenList.InsertRange(0, this.tokens);
				return tokenList.AsReadOnly();
			}
			else
			{
				return this.tokens.AsReadOnly();
			}
		}

		/// <summary>
		/// Returns a ReadOnlyCollection of Token objects available for use in this SessionItem
		/// </summary>
		/// <param name="currentItemKey">A key of a current item used as a reference while validating tokens</param>
		/// <returns>A read only collection of Tokens</returns>
		public ReadOnlyCollection<Token> GetAvailableTokens(string currentItemKey)
		{
			return GetTokens();
		}
		#endregion

		public override void StartScanning()
		{
			try
			{
				// In silent mode the result of the connection check is not used. A failure that
				// throws stops the scan through the exception instead.
				if (BPManager.Application.IsSilent)
				{
					EnsureValidConnection();

					base.StartScanning();
				}
				else if (EnsureValidConnection())
				{
					// This is required because the RefreshThread(IntPtr) does not handle
					// modal dialogs from the main UI thread launched by Engines.
					// Setting this property allows us to know to safely invoke through handle in BaseProject.ShowErrorMessage.
					BaseProject.ModalWindowDisplaying = true;

					// The interactive path scans only when the connection is valid and the engine
					// object exists. Otherwise it returns without scanning.
					if (base.BPEngineEx != null)
					{
						using (new RefreshThread(BPManager.Instance.MainForm.Handle))
						{
							base.StartScanning();
						}
					}
				}
			}
			finally
			{
				BaseProject.ModalWindowDisplaying = false;
			}
		}

		#region Private fields
		/// <summary>
		/// Holds the four tokens added in the constructor and nothing else, because AddToken,
		/// RemoveToken and ClearTokens leave it unchanged.
		/// </summary>
		private readonly List<Token> tokens = new List<Token>();
		/// <summary>
		/// Both filter lists are replaced by reference in SetFilters, and the post-processing
		/// collection by reference after the setup dialog.
		/// </summary>
		private List<TagFilter> tagFilters = new List<TagFilter>();
		private List<FieldFilter> fieldFilters = new List<FieldFilter>();
		private PostProcessingGroupCollection postProcessingActions = new PostProcessingGroupCollection();
		#endregion
	}
}
