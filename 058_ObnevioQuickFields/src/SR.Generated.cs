/*
 * Gathers string constants in one sealed class: XML element and attribute names, command and
 * toolbar keys, folder and file names, and composite format strings. Four computed properties
 * build file-dialog filter strings by joining localized text from the generated Resources class
 * with fixed extension patterns. A private, lazily created singleton holds one ResourceManager for
 * the assembly's Resources base name. The public Resources property, GetObject and GetString all
 * reach that manager through the private Instance property, so the first such call creates it and
 * every later call reuses it. Constants are substituted at compile time, while the filters and
 * resource lookups are evaluated on each call.
 */
using System;
using System.Resources;
namespace Obnevio.QuickFields
{
    //Wrapper for string resources to all access to all base level strings. Note you can still access all localizable
    //strings using Resources.X or Obnevio.QuickFields.Resources.X.  This class was added for performance
    //and size optimization, allowing simple constant lookup in the generated code.
    internal sealed class SR
    {
        /// <summary>
        /// Null until the Instance property is first read; Instance is the only code that assigns
        /// it, and every later read of Instance returns this same object.
        /// </summary>
        private static SR instance;
        /// <summary>
        /// Assigned once in the constructor and never replaced, so GetObject, GetString and the
        /// public Resources property all share one manager and the resource sets it caches per
        /// culture.
        /// </summary>
        private System.Resources.ResourceManager resources;

        // Internal folders
        internal const string TemporarySessionFolder = "TemporarySessions";
        /// <summary>
        /// Has neither a leading nor a trailing backslash, so joining it to a root needs a
        /// separator between them; Path.Combine(root, BaseFolderPath) supplies one and yields the
        /// root followed by the two nested folders.
        /// </summary>
        internal const string BaseFolderPath = @"Obnevio\Quick Fields";
        /// <summary>
        /// Although named a folder name, the value repeats BaseFolderPath's text and adds one more
        /// level, so it is a full relative path; the two are separate literals, so changing
        /// BaseFolderPath leaves this one where it was.
        /// </summary>
        internal const string SessionVariablesFolderName = @"Obnevio\Quick Fields\SessionVariables";
        /// <summary>
        /// A composite format with one slot: string.Format(SessionVariablesFilePath, "abc") gives
        /// "abc.xml". The verbatim prefix has no effect here, because the text holds no backslash.
        /// </summary>
        internal const string SessionVariablesFilePath = @"{0}.xml";

        // Toolbar keys
        internal const string SampleImagesDropDown = "SampleImagesDropDown";
        /// <summary>
        /// The value is an identifier, not display text. Callers bind to the constant's name at
        /// compile time, so renaming the constant is harmless, but changing its value changes the
        /// key that gets looked up.
        /// </summary>
        internal const string SampleImagesSeparator = "SampleImagesSeparator";

        // Process progids
        internal const string TokenIdentifierProgID = "TokenIdentifier.BPProcessEx.1";
        /// <summary>
        /// Both process values have the three-part COM ProgID shape, ending in a numeric version,
        /// which makes them version-dependent ProgIDs; QFSessionProgID further down has only two
        /// dot-separated parts.
        /// </summary>
        internal const string ConditionalProgId = "Conditional.BPProcessEx.1";

        // Display Mode attribute
        internal const string DisplayMode = "DisplayMode";

        // List items
        internal const string ValidationMarks = "ValidationMarks";

        internal const string MainMenuName = "MainMenu";

        // Master forms
        internal const string MasterFormsDirectory = @"Obnevio\Quick Fields\Master Forms\";

        // Document property names
        internal const string DocumentTemplatePropertyName = "Template";
        /// <summary>
        /// The prefix differs from DocumentFieldsPropertyName only by the trailing s, so
        /// StartsWith(DocumentFieldPropertyPrefix) also returns true for "Fields"; code that must
        /// tell a prefixed field property from the collection name has to test the whole name
        /// first.
        /// </summary>
        internal const string DocumentFieldPropertyPrefix = "Field";
        internal const string DocumentFieldsPropertyName = "Fields";
        /// <summary>
        /// DocumentTemplatePropertyName, this constant and the Template constant in the Document
        /// Xml group all hold "Template". They are separate literals, so changing one does not
        /// change the others.
        /// </summary>
        internal const string DocumentPropertiesTemplatePropertyName = "Template";
        internal const string DocumentPropertiesTagPropertyName = "Tag";
        internal const string DocumentPropertiesDocumentNamePropertyName = "DocumentName";

        /// <summary>
        /// Unlike the two process ProgIDs above, it carries no trailing version number, so it has
        /// the two-part, version-independent ProgID shape.
        /// </summary>
        internal const string QFSessionProgID = "BPContainer81.BPSession";

        // Core Process types
        internal const string OutputProcessType = "Obnevio.BatchProcessor.QuickFields.Output.QuickFieldsOutputProcess, " +
                                "Obnevio.QuickFields.OutputToLF";
        internal const string ProcessingQueue = "ProcessingQueue";


        internal const string EntryID = "EntryID";

        // toolbar image keys
        internal const string BookmarkImageKey = "Bookmark";

        internal const string PageNumber = "PageNumber";

        // ProcessWizard Strings
        internal const string Condition = "Condition";
        internal const string Negated = "Negated";
        internal const string IsConjunction = "IsConjunction";

        /// <summary>
        /// Only a bare file name; the directory it is read from or written to is not part of the
        /// constant.
        /// </summary>
        internal const string DefaultTechTipFile = "TechTip.xml";

        internal const string ProfileId = "ProfileId";

        internal const string DocClassName = "DocClassName";

        // Online Xml attributes
        internal const string SendingDocumentOptions = "SendingDocumentOptions";
        internal const string SendingPageOptions = "SendingPageOptions";
        internal const string UpdatingMetadataOptions = "UpdatingMetadataOptions";

        // Process Profiles Path
        internal const string PPFolderPath = @"\Obnevio\Quick Fields\";
        /// <summary>
        /// Starts and ends with a backslash, so plain concatenation works: root + PPFolderPath +
        /// PPFilename gives a full path when the root has no trailing separator. Passed as the
        /// second argument of Path.Combine, a value that starts with a backslash counts as rooted,
        /// and the first argument is dropped.
        /// </summary>
        internal const string PPFilename = "ProcessProfiles.xml";

        internal const string Bookmarked = "Bookmarked";

        // Profile Xml element names
        internal const string ProcessProfileManager = "ProcessProfileManager";
        internal const string ProcessProfile = "ProcessProfile";
        internal const string MigratedAttribute = "Migrated";

        // Command keys
        internal const string ActionAddProcess = "Action.AddProcess";
        /// <summary>
        /// Command values use a dotted Category.Name form, but neighbouring constants do not all
        /// share a category. ViewProcessResults uses View and DisplayControlKey has no dot at all,
        /// so the group a constant sits in tells nothing about its value.
        /// </summary>
        internal const string ActionEditProcess = "Action.EditProcess";
        internal const string ActionDelProcess = "Action.DelProcess";
        internal const string ActionAssignDocument = "Action.AssignDocument";
        internal const string ActionAssignDocumentToDocumentClass = "Action.AssignDocumentToDocumentClass";
        internal const string ActionScanIntoDocument = "Action.ScanIntoDocument";
        internal const string ActionAssignFolder = "Action.AssignFolder";
        internal const string ActionAssignDocumentLast = "Action.AssignDocumentLast";
        internal const string ActionChangeTemplate = "Action.ChangeTemplate";
        internal const string ActionCreateDocument = "Action.CreateDocument";
        internal const string ActionSplitDocument = "Action.SplitDocument";
        internal const string ActionMoveToNewFolder = "Action.MoveToNewFolder";
        internal const string ActionInsertLocalEnhancement = "Action.InsertLocalEnhancement";
        internal const string ActionInsertConditionalProcess = "Action.InsertConditionalProcess";
        internal const string ViewProcessResults = "View.ProcessResults";
        internal const string DisplayControlKey = "DisplayControl";
        internal const string ActionClearFields = "Action.ClearFields";
        internal const string ActionClearTags = "Action.ClearTags";

        // Thumbnail Menu keys
        internal const string EditDeletePage = "Edit.DeletePage";
        /// <summary>
        /// The thumbnail keys reuse the Edit and View categories of the main commands, so their
        /// values must stay distinct from those below. For example, "Edit.DeletePage" and
        /// "Edit.Delete" differ, and a duplicated value would make two commands share one key.
        /// </summary>
        internal const string EditThumbnailRotateLeft = "Edit.ThumbnailRotateLeft";
        internal const string EditThumbnailRotateRight = "Edit.ThumbnailRotateRight";
        internal const string ViewZoomInThumbnails = "View.ZoomInThumbnails";
        internal const string ViewZoomOutThumbnails = "View.ZoomOutThumbnails";
        internal const string ViewToggleThumbnailMode = "View.ToggleThumbnailMode";

        // Extension TreeView 
        internal const string ExtensionCommands = "ExtensionCommands";

        // Attribute names
        internal const string Color = "Color";
        /// <summary>
        /// Each absolute name has a Fraction twin with a different attribute name. Since XML allows
        /// distinct attribute names side by side, both forms can appear on one element without
        /// clashing.
        /// </summary>
        internal const string Top = "Top";
        internal const string Left = "Left";
        internal const string Height = "Height";
        internal const string Width = "Width";
        internal const string TopFraction = "TopFraction";
        internal const string LeftFraction = "LeftFraction";
        internal const string HeightFraction = "HeightFraction";
        internal const string WidthFraction = "WidthFraction";

        // We can derive width/height from size, but we cannot derive size from width/height
        internal const string Size = "Size";

        // ZoomField xml element name
        internal const string ZoomField = "ZoomField";
        internal const string ZoomMultiplier = "ZoomMultiplier";

        // Common Attribute Names
        internal const string Visible = "Visible";
        internal const string FieldName = "FieldName";

        // Identification tokens
        internal const string UserNameToken = "Username";
        /// <summary>
        /// DocumentIDToken ("ID"), the Id constant ("Id") and EntryID all differ in letter case.
        /// XML names are case-sensitive, so "ID" and "Id" name different attributes or elements,
        /// and a lookup with the wrong constant finds nothing.
        /// </summary>
        internal const string DocumentIDToken = "ID";

        internal const string ParentToken = "Parent";

        // storage xml tag names
        internal const string StorageMethod = "StorageMethod";
        /// <summary>
        /// Values here do not follow the identifiers: StorageStartTime holds "Value", the same text
        /// as the Value constant in the Tag Xml group, while StorageStartTimeReadable holds
        /// "StorageStartTime". When matching stored XML, go by the value, not the constant's name.
        /// </summary>
        internal const string StorageSchedule = "Schedule";
        /// <summary>
        /// The only lower-case value in the storage group; because of case sensitivity, "send" and
        /// "Send" are different XML names.
        /// </summary>
        internal const string SendAttribute = "send";
        internal const string StorageStartTime = "Value";
        internal const string StorageStartTimeReadable = "StorageStartTime";
        internal const string StorageDaysOfWeek = "DaysOfWeek";
        internal const string StorageDay = "Day";
        internal const string StorageAccount = "Account";
        internal const string StorageUserName = "User";
        internal const string StoragePassWord = "Password";

        internal const string ZoomFieldsTabKey = "ZoomFields";

        // Key for the base unidentified document class
        internal const string UnidentifiedDocumentClass = "UnidentifiedDocumentClass";

        internal const string SupportSiteLink = "https://support.vendor.example/index.aspx?product=QF&version=8";

        // Delimiter for the zoom combo box
        internal const string ZoomComboDelimiter = "|";
        /// <summary>
        /// Both are one-character strings rather than chars, so they concatenate directly: "150" +
        /// ZoomComboPercentSign gives "150%". Splitting on the delimiter needs the string overload
        /// of Split or a char taken from it.
        /// </summary>
        internal const string ZoomComboPercentSign = "%";

        // Format string for text to overlay on images when exporting them.
        internal const string ExportStampRenameFormat = "{0} ({1}){2}";

        // Keys for HelpMenu
        internal const string ReactivateLicense = "Help.Reactivate";
        /// <summary>
        /// Both help keys use the Help category, like HelpAbout and HelpContents further down,
        /// whereas EditHelpAbout places a help command under Edit.
        /// </summary>
        internal const string HelpVisitSupport = "Help.VisitSupport";

        // Set Sample image keys
        internal const string SampleEDoc = "Sample.pdf";

        // The title used when showing "Task Successful" message boxes
        internal const string SuccessMessageBoxTitle = "Success";
        #region File & Directory Names and paths

        // Application
        internal const string ApplicationName = "Quick Fields";

        // Settings
        internal const string SettingsPath = @"\Obnevio\Quick Fields\";
        /// <summary>
        /// SettingsPath has exactly the same text as PPFolderPath. Joined to the same root, both
        /// give one folder, and within it only the file names, Settings.xml and
        /// ProcessProfiles.xml, keep the files apart.
        /// </summary>
        internal const string SettingsFile = "Settings.xml";

        // Recently Opened Sessions
        internal const string RecentSessionsFile = "Sessions.xml";
        /// <summary>
        /// One slot between fixed parts: string.Format(LayoutFile, "Main") returns
        /// "Layout.Main.xml". The argument is inserted as is, so characters that are not allowed in
        /// file names pass straight into the result.
        /// </summary>
        internal const string LayoutFile = "Layout.{0}.xml";

        // Documentation
        internal const string DocumentationPath = @"\Obnevio\Documentation\";
        /// <summary>
        /// A relative folder with a trailing backslash and no leading one, so a file name can be
        /// appended directly: DocumentPath + "a.pdf" gives "Documents\a.pdf".
        /// </summary>
        internal const string DocumentPath = @"Documents\";

        // Process files
        internal const string ProcessesFile = @"\Obnevio\Quick Fields\QuickFieldsProcesses.xml";

        // Options
        internal const string OptionsFile = "Options.xml";
        /// <summary>
        /// Both are bare file names with no folder, unlike ProcessesFile above, which carries its
        /// own leading folder path.
        /// </summary>
        internal const string CommonOptionsFile = "CommonOptions.xml";

        // Output Pane
        internal const string DefaultOutputLogPath = @"\Obnevio\Quick Fields\Output Pane\{0}\{1}.txt";
        #endregion

        // Help
        internal const string WebHelpURL = "https://doc.vendor.example/documentation/11/administration/";
        /// <summary>
        /// Shares its first folder with DocumentationPath but has no leading or trailing backslash,
        /// so it joins like BaseFolderPath rather than by concatenation.
        /// </summary>
        internal const string LocalHelpDirectory = @"Obnevio\Documentation\Quick Fields\9.0";
        /// <summary>
        /// A compiled HTML Help file name. Its folder is kept separately in LocalHelpDirectory, so
        /// the two must be joined before use.
        /// </summary>
        internal const string LocalHelpChmFile = "QuickFields.chm";

        // Misc
        internal const string HttpScheme = "http://";

        // Extensions
        internal const string SessionExtension = ".qfx";

        // Strings
        internal const string QuickFieldsScheme = "lfqf";
        /// <summary>
        /// Shares its stem with SampleEDoc above, but SampleEDoc holds a file name with an
        /// extension, while this value is a bare XML name.
        /// </summary>
        internal const string SampleEDocElement = "SampleEDoc";

        // Common Attribute Names
        internal const string Extension = "Extension";
        internal const string Type = "Type";
        internal const string RemoteId = "RemoteId";

        // Send Attributes
        internal const string UseFirstToken = "UseFirstToken";
        internal const string SendingOptions = "SendingOptions";
        internal const string DocumentLength = "DocumentLength";

        // Session
        internal const string Session = "Session";
        /// <summary>
        /// NameAttribute and the Name constant further down both hold "Name". Either one produces
        /// the same XML name, so code using one matches data written with the other.
        /// </summary>
        internal const string NameAttribute = "Name";
        /// <summary>
        /// Version is an attribute name, whereas SessionXmlVersion below is a dotted version value.
        /// If two such values are ever compared, parsing them with System.Version keeps the order
        /// numeric, because ordinal string comparison puts "10.0" before "8.0".
        /// </summary>
        internal const string Version = "Version";

        // Version
        internal const string SessionXmlVersion = "8.0.0.1";

        // Session Xml element/attribute names
        internal const string SendImmediatelyAttribute = "SendImmediately";
        internal const string SessionInfo = "SessionInfo";
        internal const string SessionManager = "SessionManager";
        internal const string LastSession = "LastSession";
        internal const string DefaultSession = "DefaultSession";
        internal const string Name = "Name";
        internal const string Key = "Key";
        internal const string Expanded = "Expanded";
        internal const string Open = "Open";
        internal const string Comment = "Comment";

        /// <summary>
        /// Holds the same text as DocumentPropertiesDocumentNamePropertyName, so the two constants
        /// produce one XML name.
        /// </summary>
        internal const string DocumentName = "DocumentName";
        internal const string ElectronicFile = "ElectronicFile";
        internal const string PropertyBag = "PropertyBag";
        internal const string TokenManager = "TokenManager";
        internal const string Token = "Token";
        internal const string StatusMessages = "StatusMessages";
        /// <summary>
        /// The stored name is "PageId", not "PermanentPageId", so search saved XML for the value
        /// rather than the identifier.
        /// </summary>
        internal const string PermanentPageId = "PageId";
        /// <summary>
        /// These four identifiers end in Xml, but the values do not: the element names are
        /// ImageFile, TextFile, LocationFile and AnnotationFile.
        /// </summary>
        internal const string ImageFileXml = "ImageFile";
        internal const string TextFileXml = "TextFile";
        internal const string LocationFileXml = "LocationFile";
        internal const string AnnotationFileXml = "AnnotationFile";
        internal const string Description = "Description";
        internal const string DocCount = "DocCount";
        internal const string Modified = "Modified";
        internal const string Source = "Source";
        internal const string Path = "Path";
        internal const string CurrentDocument = "CurrentDocument";
        /// <summary>
        /// Differs from DocumentIDToken only by case ("Id" against "ID"), so the two are not
        /// interchangeable in XML lookups.
        /// </summary>
        internal const string Id = "Id";
        /// <summary>
        /// IdProcesses in the process group holds the same "Identifications" text, so the same
        /// element name is reached through either constant.
        /// </summary>
        internal const string Identifications = "Identifications";

        // DocumentEx Xml
        internal const string IdentificationCondition = "IdentificationCondition";
        internal const string Enabled = "Enabled";

        // Profile Xml element names
        internal const string ViewOnly = "ViewOnly";
        internal const string ProgID = "ProgID";

        internal const string SessionId = "SessionId";
        /// <summary>
        /// Both stored names differ from the identifiers: "IsAdministrationProtected" and
        /// "IsProtected". Matching saved data needs these exact values.
        /// </summary>
        internal const string SessionAdminSecured = "IsAdministrationProtected";
        internal const string SessionSecured = "IsProtected";

        // Startup login
        internal const string RequireLogin = "RequireLogin";

        internal const string Test = "Test";

        // TechTip stuff
        internal const string TechTip = "TechTip";
        internal const string TechTips = "TechTips";
        internal const string Message = "Message";

        // Process Xml element names
        internal const string PreProcesses = "PreProcesses";
        /// <summary>
        /// Lower-case, singular forms beside the PascalCase plurals above and below. Because XML is
        /// case-sensitive, "preprocess" never matches "PreProcesses", so each form only finds data
        /// written with that same form.
        /// </summary>
        internal const string PreProcesses2 = "preprocess";
        internal const string Processes2 = "process";
        internal const string IdProcesses2 = "identification";

        internal const string Process = "Process";
        internal const string Processes = "Processes";
        internal const string ProcessGroup = "ProcessGroup";
        internal const string PropertyElement = "Property";
        /// <summary>
        /// Same value as the Identifications constant in the session group; either one yields the
        /// same element name.
        /// </summary>
        internal const string IdProcesses = "Identifications";

        // Engine Xml element names
        internal const string Engines = "Engines";
        internal const string Engine = "Engine";
        internal const string EngineManager = "EngineManager";
        /// <summary>
        /// "engine" is lower-case, while Engine holds "Engine", so the two values are different
        /// names in case-sensitive comparisons.
        /// </summary>
        internal const string EngineCategory = "engine";

        internal const string FilePathAttribute = "FilePath";

        // Folder Xml element/attribute names
        internal const string Folder = "Folder";

        // Tag Xml
        internal const string Tags = "Tags";
        internal const string Tag = "Tag";
        internal const string Count = "Count";
        internal const string Value = "Value";
        /// <summary>
        /// The text "0", not a number. Comparing with it is a string comparison, so "00" or " 0"
        /// would not be equal to it even though they parse to zero.
        /// </summary>
        internal const string Zero = "0";
        internal const string Bytes = "Bytes";

        internal const string FolderPath = "FolderPath";
        internal const string Syncing = "Syncing";
        internal const string Assigning = "Assigning";

        // Document Xml
        internal const string Document = "Document";
        internal const string DocumentProperties = "DocumentProperties";
        internal const string Fields = "Fields";
        internal const string Field = "Field";
        internal const string FieldValues = "FieldValues";
        internal const string Volume = "Volume";
        /// <summary>
        /// The third constant in this class whose value is "Template"; TemplateId is a different
        /// name, not a variant of it.
        /// </summary>
        internal const string Template = "Template";
        internal const string TemplateId = "TemplateId";
        internal const string DocumentClass = "DocumentClass";

        // Page Xml element names
        internal const string Pages = "Pages";
        internal const string Page = "Page";

        // attributes used for editing existing metadata
        internal const string PreserveTemplate = "PreserveTemplate";
        internal const string AddIndependentFields = "AddIndependentFields";
        internal const string OverwriteFields = "OverwriteFields";

        // server profile
        internal const string ConnectionProfile = "ConnectionProfile";
        internal const string ProfileCollection = "ProfileCollection";

        // Toolbar
        internal const string ToolbarFormat = "Toolbar.{0}";

        // UnidentifiedDocument
        internal const string UnidentifiedDocumentSettings = "UnidentifiedDocumentSettings";
        internal const string IsConfigured = "IsConfigured";
        internal const string Repository = "Repository";
        internal const string Toolbars = "Toolbars";

        // Xml element/attribute names used to persist the export transformations.
        internal const string XmlElement_Security = "security";
        internal const string XmlAttribute_Bits = "bits";
        internal const string XmlAttribute_Hash = "hash";
        internal const string XmlAttribute_Rights = "rights";
        internal const string XmlElement_AdminPassword = "adminPassword";
        internal const string XmlElement_SessionPassword = "sessionPassword";

        // Debugging Xml 
        internal const string XmlAttribute_IsNil = "isNil";

        // Address
        internal const string Bounds = "Bounds";

        // Session Publishing Elements
        internal const string IsPublished = "IsPublished";

        // Options
        internal const string ApplicationOptions = "ApplicationOptions";
        internal const string SessionOptions = "SessionOptions";

        // Application Options Settings
        internal const string ConfirmDelete = "ConfirmDelete";
        /// <summary>
        /// In this group each value equals its identifier except MiscOptions, whose stored name is
        /// "OtherOptions". Changing a value here renames the stored setting, so data written under
        /// the old name carries a name these constants no longer produce.
        /// </summary>
        internal const string LargeIcons = "LargeIcons";
        internal const string ShowText = "ShowText";
        internal const string ImageToDisplay = "ImageToDisplay";
        internal const string LoadDefaultSession = "LoadDefaultSession";
        internal const string AutoSave = "AutoSave";
        internal const string AutoSavePath = "AutoSavePath";
        internal const string OtherProperties = "OtherProperties";
        internal const string AutoSaveFrequency = "AutoSaveFrequency";
        internal const string ShowOutputPaneOnError = "ShowOutputPaneOnError";
        internal const string ShowRevisionPaneOnNew = "ShowRevisionPaneOnNew";
        internal const string ShowProcessWizardInitial = "ShowProcessWizardInitial";
        internal const string ShowProcessWizardAlways = "ShowProcessWizardAlways";
        internal const string DisableProcessToolTips = "DisableProcessToolTips";
        internal const string AutoTestProcess = "AutoTestProcess";
        internal const string AutoTestProcessZone = "AutoTestProcessZone";
        internal const string SelectDocumentName = "SelectDocumentName";
        internal const string SelectDocumentTreeItem = "SelectDocumentTreeItem";
        internal const string ShowFieldsTab = "ShowFieldsTab";
        internal const string FastNavigation = "FastNavigation";
        internal const string SelectPropertiesOnSelect = "SelectPropertiesOnSelect";
        internal const string ZoomFieldColor = "ZoomFieldColor";
        internal const string FadeProperties = "FadeProperties";
        internal const string OutputPaneVerbosity = "OutputPaneVerbosity";
        internal const string OutputErrorColor = "OutputErrorColor";
        internal const string OutputWarningColor = "OutputWarningColor";
        internal const string OutputMessageColor = "OutputMessageColor";
        internal const string OutputTokenColor = "OutputTokenColor";
        internal const string OutputPaneFont = "OutputPaneFont";
        internal const string AutoSaveOutputPane = "AutoSaveOutputPane";
        internal const string AutoSaveOutputPaneFrequency = "AutoSaveOutputPaneFrequency";
        internal const string AutoSaveOutputPanePath = "AutoSaveOutputPanePath";
        /// <summary>
        /// The identifier says Misc, but the value is "OtherOptions", which sits close to the
        /// OtherProperties value above; the two are still distinct names.
        /// </summary>
        internal const string MiscOptions = "OtherOptions";
        internal const string HorizontalViewerPanelLayout = "HorizontalViewerPanelLayout";
        internal const string InvertViewerPanelLayout = "InvertViewerPanelLayout";

        // Common Options Settings
        internal const string UseAdminPassword = "UseAdminPassword";
        internal const string AdminPassword = "AdminPassword";
        internal const string UseSessionPassword = "UseSessionPassword";
        internal const string SessionPassword = "SessionPassword";
        internal const string OperatorRights = "OperatorRights";
        internal const string SlideShowOptions = "SlideShowOptions";
        internal const string SlideShowFullScreen = "SlideShowFullScreen";
        internal const string SlideShowFrequency = "SlideShowFrequency";
        internal const string SlideShowScaleFitToHeight = "SlideShowScaleFitToHeight";
        internal const string SlideShowStart = "SlideShowStart";
        internal const string SlideShowEnd = "SlideShowEnd";
        internal const string SlideShowLoopCount = "SlideShowLoopCount";
        internal const string SlideShowLoopStop = "SlideShowLoopStop";
        internal const string SendDocuments = "SendDocuments";
        internal const string SendDocumentsSchedule = "SendDocumentsSchedule";
        internal const string UnverifiedFieldVerb = "UnverifiedFieldVerb";

        // Tokens
        internal const string Token_Date = "Date";
        /// <summary>
        /// These two values contain spaces, which XML names cannot contain, so they can be token
        /// names or text but not element or attribute names.
        /// </summary>
        internal const string Token_SessionFile = "Session Filename";
        internal const string Token_SessionName = "Session Name";
        internal const string Token_Time = "Time";
        internal const string ToolbarMenu = "ToolbarMenu";

        // Toolbar keys
        internal const string MainToolbar = "Toolbar.Main";
        /// <summary>
        /// These keys have the "Toolbar.X" shape that ToolbarFormat produces:
        /// string.Format(ToolbarFormat, "Main") returns "Toolbar.Main", which equals MainToolbar.
        /// MasterFormToolbar below has no such prefix, so it does not fit that pattern.
        /// </summary>
        internal const string SessionToolbar = "Toolbar.Session";
        internal const string EditToolbar = "Toolbar.Edit";
        internal const string SlideshowToolbar = "Toolbar.Slideshow";
        /// <summary>
        /// The panel keys use the View category, the same category as the command keys further
        /// down, so all View values together must stay unique.
        /// </summary>
        internal const string ViewPanel1 = "View.Panel1";
        internal const string ViewPanel2 = "View.Panel2";
        internal const string ViewFlipPanels = "View.FlipPanels";
        internal const string ViewRotatePanels = "View.RotatePanels";
        internal const string ViewPanesToolbar = "Toolbar.ViewPanes";
        internal const string StandardToolbar = "Toolbar.Standard";
        internal const string HowToToolbar = "Toolbar.HowTo";
        /// <summary>
        /// Unlike the other toolbar keys, it has no "Toolbar." prefix, so neither ToolbarFormat nor
        /// a test for that prefix produces or matches it.
        /// </summary>
        internal const string MasterFormToolbar = "MasterFormToolbar";
        internal const string ViewMenuKey = "ViewMenu";
        internal const string ActionScanSampleImage = "Action.ScanSampleImage";
        internal const string ActionScanAndOCRSampleImage = "Action.ScanAndOCRSampleImage";
        internal const string ActionImportSampleImage = "Action.ImportSampleImage";
        internal const string ActionImportAndOCRSampleImage = "Action.ImportAndOCRSampleImage";
        internal const string ActionImportSampleText = "Action.ImportSampleText";
        internal const string ActionImportSampleEDoc = "Action.ImportSampleEDoc";
        internal const string ActionOCRSampleImage = "Action.OCRSampleImage";
        internal const string ActionClearSampleText = "Action.ClearSampleText";
        /// <summary>
        /// The trailing dot means concatenation needs no separator, as in ViewToolbarPrefix +
        /// "Main" giving "View.Toolbar.Main". A StartsWith test with it matches only keys that
        /// continue after that dot.
        /// </summary>
        internal const string ViewToolbarPrefix = "View.Toolbar.";

        // Commands
        internal const string FileNew = "File.New";
        /// <summary>
        /// "File.New" is a prefix of "File.New.Wizard", just as "Edit.Undo" is a prefix of
        /// "Edit.Undo.Global", so any prefix-based matching of command keys has to compare whole
        /// keys to tell them apart.
        /// </summary>
        internal const string FileNewWizard = "File.New.Wizard";
        internal const string FileOpenFromComputer = "File.OpenFromComputer";
        internal const string FileOpenFromServer = "File.OpenFromServer";
        internal const string FileOpenRecent = "File.OpenRecent";
        internal const string FileOpen = "File.Open";
        internal const string FileClose = "File.Close";
        internal const string FileSave = "File.Save";
        internal const string FileSaveAs = "File.SaveAs";
        internal const string FileDownloadSession = "File.DownloadSession";
        internal const string FilePublishSession = "File.Publish";
        internal const string FileImport = "File.Import";
        internal const string FileExport = "File.Export";
        internal const string FileExit = "File.Exit";
        /// <summary>
        /// Separator keys appear in several categories (File, Edit, Scan, View), and Separator1 has
        /// no category at all. Each value is distinct, so each separator can be addressed on its
        /// own.
        /// </summary>
        internal const string FileSeparator = "File.Separator";
        internal const string EditUndo = "Edit.Undo";
        internal const string EditRedo = "Edit.Redo";
        internal const string EditGlobalUndo = "Edit.Undo.Global";
        internal const string EditGlobalRedo = "Edit.Redo.Global";
        internal const string EditCut = "Edit.Cut";
        internal const string EditCopy = "Edit.Copy";
        internal const string EditPaste = "Edit.Paste";
        internal const string EditPasteZone = "Edit.PasteZone";
        internal const string EditDelete = "Edit.Delete";
        internal const string EditEnable = "Edit.Enable";
        internal const string EditRename = "Edit.Rename";
        internal const string EditHelpAbout = "Edit.HelpAbout";
        internal const string EditSeparator = "Edit.Separator";
        internal const string HowToCreateProcess = "HowTo.CreateProcess";
        internal const string HowToCreateSampleImage = "HowTo.CreateSampleImage";
        internal const string HowToCreateZoomField = "HowTo.CreateZoomField";
        internal const string HowToCreateDocumentClass = "HowTo.CreateDocumentClass";
        internal const string ActionAddDocumentClass = "Action.AddDocumentClass";
        internal const string ActionSaveOutputText = "Action.SaveOutputText";
        internal const string ActionRunProcess = "Action.RunProcess";
        internal const string ActionModifyDocumentClass = "Action.ModifyDocumentClass";
        internal const string ActionUpdateDocumentClass = "Action.UpdateDocumentClass";
        internal const string ActionModifyAllDocumentClasses = "Action.ModifyAllDocumentClasses";
        internal const string ActionEnableRunAtStore = "Action.EnableRunAtStore";
        internal const string ScanStart = "Scan.Start";
        internal const string ScanStop = "Scan.Stop";
        internal const string ScanRescan = "Scan.Rescan";
        internal const string ScanResume = "Scan.Resume";
        internal const string ScanSeparator = "Scan.Separator";
        /// <summary>
        /// No category prefix, unlike the Scan keys around it.
        /// </summary>
        internal const string Separator1 = "Separator1";
        internal const string ActionStoreItem = "Action.StoreItem";
        internal const string ActionStoreAll = "Action.StoreAll";
        internal const string ScanShowSetup = "Scan.ShowSetup";
        internal const string ScanShowOptions = "Scan.ShowOptions";
        internal const string ScanShowSettings = "Scan.ShowSettings";
        internal const string ScanChooseEngine = "Scan.ChooseEngine";
        internal const string ViewGotoNextBookmark = "View.GotoNextBookmark";
        internal const string ViewGotoPrevBookmark = "View.GotoPrevBookmark";
        internal const string ViewAddBookmark = "View.AddBookmark";
        internal const string ViewClearBookmarks = "View.ClearBookmarks";
        internal const string ViewRestoreDefault = "View.RestoreDefault";
        internal const string ViewOutput = "View.Output";
        internal const string ViewSession = "View.Session";
        internal const string ViewRevision = "View.Revision";
        internal const string ViewProperties = "View.Properties";
        internal const string ViewErrorLog = "View.ErrorLog";
        internal const string ViewThumbnails = "View.Thumbnails";
        internal const string ViewStatusBar = "View.StatusBar";
        internal const string ViewAdministration = "View.Administration";
        internal const string ViewSampleImage = "View.SampleImage";
        internal const string ViewSeparator = "View.Separator";
        internal const string NavigateFirstPage = "Navigate.FirstPage";
        internal const string NavigateLastPage = "Navigate.LastPage";
        internal const string NavigateNextPage = "Nagivate.NextPage";
        internal const string NavigatePrevPage = "Navigate.PreviousPage";
        internal const string NavigateNextDocument = "Navigate.NextDocument";
        internal const string NavigatePrevDocument = "Navigate.PrevDocument";
        internal const string NavigateNextError = "Navigate.NextError";
        /// <summary>
        /// Value spelling does not follow the identifier: NavigatePreviousError holds "Prev", while
        /// NavigatePrevPage holds "PreviousPage". Use the constants rather than retyping values.
        /// </summary>
        internal const string NavigatePreviousError = "Navigate.PrevError";
        internal const string NavigateGotoPage = "Navigate.GotoPage";
        internal const string ImageZoomOut = "Image.ZoomOut";
        internal const string ImageZoomIn = "Image.ZoomIn";
        internal const string ImageCopyText = "Image.CopyText";
        internal const string ImageZoomFitWidth = "Image.ZoomFitWidth";
        internal const string ImageZoomFitHeight = "Image.ZoomFitHeight";
        internal const string ImageZoomFitWindow = "Image.ZoomFitWindow";
        internal const string ImageRotate270 = "Image.Rotate270";
        internal const string ImageRotate180 = "Image.Rotate180";
        internal const string ImageRotate90 = "Image.Rotate90";
        /// <summary>
        /// These identifiers begin with Image, but their values use the View category.
        /// </summary>
        internal const string ImageViewImage = "View.Image";
        internal const string ImageViewText = "View.Text";
        internal const string ImageViewImageBeforeText = "View.ImageBeforeText";
        internal const string ImageViewImageAfterText = "View.ImageAfterText";
        internal const string ImageViewImageAboveText = "View.ImageAboveText";
        internal const string ImageViewImageBelowText = "View.ImageBelowText";
        /// <summary>
        /// The identifier has no Image prefix, but the value does.
        /// </summary>
        internal const string PanTool = "Image.PanTool";
        internal const string HelpAbout = "Help.About";
        internal const string HelpContents = "Help.Contents";
        /// <summary>
        /// The value is "Process.MasterForm" with no View part, even though the identifier contains
        /// View.
        /// </summary>
        internal const string ProcessViewMasterForm = "Process.MasterForm";
        internal const string ProcessAddMasterForm = "Process.AddMasterForm";
        internal const string ProcessRemoveMasterForm = "Process.RemoveMasterForm";
        internal const string ProcessImportMasterForm = "Process.ImportMasterForm";
        internal const string ProcessScanMasterForm = "Process.ScanMasterForm";
        internal const string ProcessCopyMasterForm = "Process.CopyMasterForm";
        internal const string NewMasterFormSeparator = "Process.NewMasterFormSeparator";
        internal const string ChangeMasterFormSeparator = "Process.ChangeMasterFormSeparator";
        internal const string ViewMasterFormToolbar = "View.MasterFormToolbar";
        internal const string ViewFindDocuments = "View.FindDocuments";
        internal const string MasterFormCommandGroup = "MasterFormCommandGroup";
        internal const string ToolsCustomizeKeyboard = "Tools.CustomizeKeyboard";
        internal const string ToolsOptions = "Tools.Options";
        internal const string ToolsViewScripts = "Tools.ViewScripts";
        internal const string ToolsSetupServer = "Tools.SetupServer";
        /// <summary>
        /// The identifier starts with File, but the value sits in the Tools category.
        /// </summary>
        internal const string FileDeleteSessions = "Tools.DeleteSessions";
        internal const string ToolsSessionSettings = "Tools.SessionSettings";
        internal const string ToolsDocClassSettings = "Tools.DocClassSettings";
        /// <summary>
        /// The identifier says SampleImages, but the value says SampleImage in the singular.
        /// </summary>
        internal const string ToolsDocClassSampleImagesSettings = "Tools.DocClassSampleImageSettings";
        internal const string ActionConvertToSample = "Action.ConvertToSample";
        internal const string ActionTestThisProcess = "Action.TestThisProcess";
        internal const string ActionTestProcess = "Action.TestProcess";
        internal const string ActionTestProcessOnEDoc = "Action.TestProcessOnEDoc";
        /// <summary>
        /// A plain name with no category, sitting among dotted command keys.
        /// </summary>
        internal const string DocumentClassSettings = "DocumentClassSettings";
        /// <summary>
        /// The three keys share the "Scripting.Build.Run." stem and differ only in the last
        /// segment, so a prefix test on the stem matches all three.
        /// </summary>
        internal const string Scripting_BuildRun = "Scripting.Build.Run.Current";
        internal const string Scripting_BuildRunSelected = "Scripting.Build.Run.Selected";
        internal const string Scripting_BuildRunScript = "Scripting.Build.Run.Script";
        /// <summary>
        /// All three use the Debugging category, and each value differs from the others only in the
        /// last segment.
        /// </summary>
        internal const string GetEngineXML = "Debugging.GetEngineXML";
        internal const string GetEngineTagXML = "Debugging.GetEngineTagXML";
        internal const string GetEngineFieldXML = "Debugging.GetEngineFieldXML";

        // toolbar image keys
        internal const string ScriptImageKey = "Script";
        internal const string ScriptProjectImageKey = "ScriptProject";

        // Script namespaces
        internal const string NamespaceSystem = "System";
        /// <summary>
        /// Plain namespace names with no trailing dot. NamespaceDefault holds the last two segments
        /// of NamespaceLfQfScripting without its first segment, so the two are different
        /// namespaces.
        /// </summary>
        internal const string NamespaceSystemComponentModel = "System.ComponentModel";
        internal const string NamespaceLfQfScripting = "Obnevio.QuickFields.Scripting";
        internal const string NamespaceLfQfScriptingEvents = "Obnevio.QuickFields.Scripting.Events";
        internal const string NamespaceDefault = "QuickFields.Scripting";

        // script resources
        internal const string ScriptEvents = "ScriptEvents";
        internal const string ScriptEvent = "ScriptEvent";
        /// <summary>
        /// Both start with a backslash and have none at the end, so they append to a root by
        /// concatenation, and a file or subfolder needs its own leading separator. As with
        /// PPFolderPath, Path.Combine would treat them as rooted.
        /// </summary>
        internal const string ReferenceAssembliesDirectory = @"\Reference Assemblies\Microsoft\Framework";
        internal const string DotNETFrameworkDirectory = @"\Microsoft.NET\Framework";
        /// <summary>
        /// Each prefix ends with a dot, so StartsWith("System.") matches "System.Core.dll" but not
        /// "SystemX.dll". "System.dll" matches as well, because the extension's dot follows the
        /// name.
        /// </summary>
        internal const string DllPrefix_System = "System.";
        internal const string DllPrefix_Microsoft = "Microsoft.";
        internal const string DllPrefix_Obnevio = "Obnevio.";
        /// <summary>
        /// This is matched inside file names with its dots on both sides, e.g.
        /// "Obnevio.QuickFields.resources.dll" contains ".resources.".
        /// </summary>
        internal const string DllInfix_Resources = ".resources.";
        /// <summary>
        /// A wildcard pattern of the kind Directory.GetFiles accepts. On Windows, a pattern with an
        /// exactly three-character extension also matches longer extensions that begin with those
        /// characters.
        /// </summary>
        internal const string DllFilter = "*.dll";


        // Assembly names and files
        internal const string SystemAssembly =
            "System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        /// <summary>
        /// Full assembly display names that AssemblyName can parse into name, version, culture and
        /// public key token. Each current and legacy pair differs only in the Version part.
        /// </summary>
        internal const string SystemCoreAssembly =
            "System.Core, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        internal const string LegacySystemAssembly =
            "System, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        internal const string LegacySystemCoreAssembly =
            "System.Core, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        /// <summary>
        /// The two file names carry only a name and an extension. The display names below add
        /// version and culture, and PublicKeyToken=null marks assemblies without a strong name.
        /// </summary>
        internal const string ScriptingAssemblyFile = "Obnevio.QuickFields.Scripting.dll";
        internal const string ScriptModelAssemblyFile = "Obnevio.QuickFields.ScriptModel.dll";
        internal const string ScriptingAssembly = "Obnevio.QuickFields.Scripting, Version=8.1.0.0, Culture=neutral, PublicKeyToken=null";
        internal const string ScriptModelAssembly = "Obnevio.QuickFields.ScriptModel, Version=8.1.0.0, Culture=neutral, PublicKeyToken=null";

        // events in ScriptEventsTemplate.cs
        internal const string ReferenceResolved = "ReferenceResolved";
        /// <summary>
        /// Event names kept as plain text, so renaming an event elsewhere does not change these
        /// values.
        /// </summary>
        internal const string EnabledChanged = "EnabledChanged";
        internal const string CodeChanged = "CodeChanged";
        internal const string PromptMoveNotification = "PromptMoveNotification";

        // the scripting event ids
        internal const string ScriptingEvent_AfterDocumentProcessed = "Document.Processed.After";
        internal const string ScriptingEvent_AfterDocumentProcessed_Handler = "OnAfterDocumentProcessed";
        internal const string ScriptingEvent_AfterDocumentProcessed_Parameter1 = "e";

        internal const string ScriptingEvent_AfterPageProcessed = "Page.Processed.After";
        internal const string ScriptingEvent_AfterPageProcessed_Handler = "OnAfterPageProcessed";
        internal const string ScriptingEvent_AfterPageProcessed_Parameter1 = "e";

        /// <summary>
        /// The same rule again: "Document.Stored.Before" pairs with "OnBeforeDocumentStored", with
        /// the phase placed first in the handler name.
        /// </summary>
        internal const string ScriptingEvent_BeforeDocumentStored = "Document.Stored.Before";
        internal const string ScriptingEvent_BeforeDocumentStored_Handler = "OnBeforeDocumentStored";
        internal const string ScriptingEvent_BeforeDocumentStored_Parameter1 = "e";

        internal const string ScriptingEvent_BeforePageIdentified = "Page.Identified.Before";
        internal const string ScriptingEvent_BeforePageIdentified_Handler = "OnBeforePageIdentified";
        internal const string ScriptingEvent_BeforePageIdentified_Parameter1 = "e";

        /// <summary>
        /// Ids without a phase have two parts, and the handler is just "On" followed by the two
        /// parts: "Document.Created" gives "OnDocumentCreated".
        /// </summary>
        internal const string ScriptingEvent_DocumentCreated = "Document.Created";
        internal const string ScriptingEvent_DocumentCreated_Handler = "OnDocumentCreated";
        internal const string ScriptingEvent_DocumentCreated_Parameter1 = "e";

        internal const string ScriptingEvent_DocumentIdentified = "Document.Identified";
        internal const string ScriptingEvent_DocumentIdentified_Handler = "OnDocumentIdentified";
        internal const string ScriptingEvent_DocumentIdentified_Parameter1 = "e";

        /// <summary>
        /// The handler cannot be derived from the id here: the id has "Stored.Error", while the
        /// handler says "StorageError".
        /// </summary>
        internal const string ScriptingEvent_DocumentStorageError = "Document.Stored.Error";
        internal const string ScriptingEvent_DocumentStorageError_Handler = "OnDocumentStorageError";
        internal const string ScriptingEvent_DocumentStorageError_Parameter1 = "e";

        internal const string ScriptingEvent_DocumentStoreFinished = "Document.Store.Finished";
        internal const string ScriptingEvent_DocumentStoreFinished_Parameter1 = "e";

        internal const string ScriptingEvent_DocumentStored_Handler = "OnDocumentStored";

        internal const string ScriptingEvent_DocumentUnidentified = "Document.Unidentified";
        internal const string ScriptingEvent_DocumentUnidentified_Handler = "OnDocumentUnidentified";
        internal const string ScriptingEvent_DocumentUnidentified_Parameter1 = "e";

        /// <summary>
        /// Here the handler and parameter constants come before the id; order in the source has no
        /// effect on constants.
        /// </summary>
        internal const string ScriptingEvent_PageCreated_Handler = "OnPageCreated";
        internal const string ScriptingEvent_PageCreated_Parameter1 = "e";
        internal const string ScriptingEvent_PageCreated = "Page.Created";

        /// <summary>
        /// OtherSetDefaultEvent uses an "Other" category that no other key in this class uses.
        /// </summary>
        internal const string EditGenerateEntryPoint = "Edit.GenerateEntryPoint";
        internal const string OtherSetDefaultEvent = "Other.SetDefaultEvent";

        // Scripting Xml (in ScriptsProject.qfs) Namespace
        internal const string Project = "Project";
        internal const string Reference = "Reference";
        internal const string Script = "Script";
        internal const string Scripting = "Scripting";
        /// <summary>
        /// The identifier and the value differ: the stored name is "Toolkit".
        /// </summary>
        internal const string ScriptingLicenseKey = "Toolkit";

        // More Attribute / Element names
        internal const string EventId = "EventId";
        internal const string ReturnType = "ReturnType";

        // Parameter Xml tags
        internal const string Parameter = "Parameter";
        /// <summary>
        /// Singular and plural names differ by one letter, so a prefix test for Parameter also
        /// matches Parameters.
        /// </summary>
        internal const string Parameters = "Parameters";

        // Template Xml tags
        internal const string ImportExport = "ImportExport";
        internal const string Code = "Code";
        internal const string DefaultMethodName = "DefaultMethodName";
        internal const string SummaryComment = "SummaryComment";

        // Miscellaneous
        internal const string FullName = "FullName";
        /// <summary>
        /// Building blocks for XML doc comments: string.Format(CommentParam, "e", "Event data")
        /// gives &lt;param name="e"&gt;Event data&lt;/param&gt;. Both arguments are inserted as is,
        /// so "&lt;" or "&amp;" in them must be escaped beforehand for the comment to stay
        /// well-formed XML.
        /// </summary>
        internal const string CommentSummary = "<summary>";
        internal const string CommentSummaryEnd = "</summary>";
        internal const string CommentParam = "<param name=\"{0}\">{1}</param>";

        /// <summary>
        /// Both extensions include the leading dot, the same form Path.GetExtension returns, for
        /// example ".cs" for "Script.cs", so the two can be compared directly.
        /// </summary>
        internal const string CSharpExtension = ".cs";
        internal const string VBExtension = ".vb";

        // Defaults
        internal const string DefaultEventId = "DefaultEventId";

        // Format Strings
        internal static string AngleBracketFormat = "<{0}>";

        // Attribute
        internal const string Attribute = "Attribute";

        // Some components that use SR
        internal const string SelectNewDocumentOnSplit = "SelectNewDocumentOnSplit";
        internal const string SelectNewDocumentOnCreate = "SelectNewDocumentOnCreate";
        internal const string SelectDocumentOnMoveToNewFolder = "SelectDocumentOnMoveToNewFolder";

        // Session sources
        internal const string SessionSourceComputer = "Computer";
        internal const string SessionSourceServer = "Server";

        internal const string SessionOpenAfterPublish = "OpenAfterPublish";

        #region Filters
        /// <summary>
        /// The result uses the file-dialog filter syntax: description and pattern alternate,
        /// separated by "|". It is rebuilt on every read, so it follows the resource text for the
        /// UI culture current at that moment.
        /// </summary>
        internal static string OpenSessionFilter
        {
            get
            {
                // With resource texts "Sessions" and "Legacy", the result is "Sessions
                // (*.qfx)|*.qfx|Legacy (*.qfs)|*.qfs", which is two entries; the dialog's 1-based
                // FilterIndex 1 selects the first. A "|" inside a resource text would shift every
                // later pair.
                return string.Format(
                    "{0} (*.qfx)|*.qfx|{1} (*.qfs)|*.qfs",
                    Obnevio.QuickFields.Resources.SaveFilterText,
                    Obnevio.QuickFields.Resources.LegacyFilterText);
            }
        }

        /// <summary>
        /// Lists only the current extension, so a save dialog using this filter offers no entry for
        /// the legacy format that OpenSessionFilter accepts.
        /// </summary>
        internal static string SaveSessionFilter
        {
            get
            {
                return string.Format(
                    "{0} (*.qfx)|*.qfx",
                    Obnevio.QuickFields.Resources.SaveFilterText);
            }
        }

        /// <summary>
        /// One description/pattern pair for a single extension, built from its own resource text
        /// each time it is read.
        /// </summary>
        internal static string ImportSessionFilter
        {
            get
            {
                return string.Format(
                    "{0} (*.qex)|*.qex",
                    Obnevio.QuickFields.Resources.ImportSessionFilterText);
            }
        }

        /// <summary>
        /// Same one-pair form as the other filters, with the license extension and its own resource
        /// text.
        /// </summary>
        internal static string LicenseFileFilter
        {
            get
            {
                return string.Format(
                    "{0} (*.licx)|*.licx",
                    Obnevio.QuickFields.Resources.LicFileFilterText);
            }
        }
        #endregion



        /// <summary>
        /// The field initializer runs before the constructor body, so the base name is ready when
        /// the ResourceManager is built. The value is "Obnevio.QuickFields.Resources", the
        /// namespace of SR followed by ".Resources".
        /// </summary>
        private string resourceClass = typeof(SR).Namespace + ".Resources";

        /// <summary>
        /// Private, so the only instance comes from the Instance property. Creating a
        /// ResourceManager does not read any resources yet: a missing resource file first shows up
        /// as an exception on the first lookup.
        /// </summary>
        private SR()
        {
            // SR is sealed, so GetType() always returns SR, and the manager searches the assembly
            // that defines SR, plus its satellite assemblies, for the base name in resourceClass.
            resources = new System.Resources.ResourceManager(resourceClass, GetType().Assembly);
        }

        /// <summary>
        /// Private, so callers reach the shared manager only through Resources, GetObject and
        /// GetString, and each of these triggers creation on first use.
        /// </summary>
        private static SR Instance
        {
            get
            {
                // The first read finds the field null and builds the instance; later reads skip
                // creation and return the stored object.
                if (instance == null)
                {
                    instance = new SR();
                }
                return instance;
            }
        }

        // Allow a caller to access the resource manager. 
        public static System.Resources.ResourceManager Resources
        {
            // Exposes the shared manager itself, so callers can use overloads that GetObject and
            // GetString here do not offer, such as GetString(name, culture) for a specific
            // CultureInfo.
            get
            {
                return Instance.resources;
            }
        }

        /// <summary>
        /// Retrieves the resource akin to what the generated strongly typed Resources class would give you if you were 
        /// to add [Name].Designer.cs&lt;ProjectName&gt;.Resources to a Custom Tool Namespace attribute.
        /// 
        /// This is useful if you wish to load resources dynamically without a compile time reference to your Resources class.
        /// 
        /// Example: Resources.GetString("ERR_OPERATION_TIMEOUT") is equivalent to SR.GetString("ERR_OPERATION_TIMEOUT")
        /// </summary>
        public static System.Object GetObject(string name)
        {
            if (Instance == null)
            {
                return null;
            }
            // Looks the name up for the current UI culture, falling back to the neutral resources.
            // It returns the stored object, such as a string or an image, which callers must cast,
            // or null when no resource has that name.
            return Instance.resources.GetObject(name);
        }

        /// <summary>
        /// Retrieves the resource akin to what the generated strongly typed Resources class would give you if you were 
        /// to add [Name].Designer.cs&lt;ProjectName&gt;.Resources to a Custom Tool Namespace attribute.
        /// 
        /// This is useful if you wish to load resources dynamically without a compile time reference to your Resources class.
        /// 
        /// Example: Resources.GetString("ERR_OPERATION_TIMEOUT") is equivalent to SR.GetString("ERR_OPERATION_TIMEOUT")
        /// </summary>
        public static string GetString(string name)
        {
            if (Instance == null)
            {
                return null;
            }
            // Returns null when no resource has that name, throws InvalidOperationException when
            // the named resource is not a string, and throws MissingManifestResourceException when
            // no resource file for the base name can be found.
            return Instance.resources.GetString(name);
        }
    }
}
