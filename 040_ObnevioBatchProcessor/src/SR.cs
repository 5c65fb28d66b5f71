#pragma warning disable 1591
namespace Obnevio.BatchProcessor {
 /// <summary>
 /// Gives access to the resource strings of this assembly and holds the fixed keys, element names,
 /// file patterns and command names used across the application.
 /// </summary>
 internal  sealed class SR {
 /// <summary>
 /// Built on first read of Instance and reused after that.
 /// </summary>
 private  static Obnevio.BatchProcessor.SR instance;
 /// <summary>
 /// One manager serves every lookup, so resources are resolved against the same base name and
 /// assembly each time.
 /// </summary>
 private  System.Resources.ResourceManager resources;
 /// <summary> Queue </summary>
 internal  const string Queue = "Queue";
 /// <summary> 1 </summary>
 internal  const string GlobalTokenType = "1";
 /// <summary> True </summary>
 internal  const string True = "True";
 /// <summary> False </summary>
 internal  const string False = "False";
 /// <summary> Condition </summary>
 internal  const string Condition = "Condition";
 /// <summary> Negated </summary>
 internal  const string Negated = "Negated";
 /// <summary> IsConjunction </summary>
 internal  const string IsConjunction = "IsConjunction";
 /// <summary> Sample.tif </summary>
 internal  const string SampleTIF = "Sample.tif";
 /// <summary> Sample.txt </summary>
 internal  const string SampleText = "Sample.txt";
 /// <summary> Sample.loc </summary>
 internal  const string SampleLocations = "Sample.loc";
 /// <summary> FilePath </summary>
 internal  const string FilePathAttribute = "FilePath";
 /// <summary> Copyright (c) 2006 Example Imaging, Inc </summary>
 internal  const string Copyright = "Copyright (c) 2006 Example Imaging, Inc";
 /// <summary> ProgID </summary>
 internal  const string ProgID = "ProgID";
 /// <summary> MainMenu </summary>
 internal  const string MainMenuName = "MainMenu";
 /// <summary> http:\\obnevio\\quickfields\\connection </summary>
 internal  const string CPNS = "http:\\obnevio\\quickfields\\connection";
 /// <summary> ConnectionProfile </summary>
 internal  const string ConnectionProfile = "ConnectionProfile";
 /// <summary> Bookmarked </summary>
 internal  const string Bookmarked = "Bookmarked";
 /// <summary> ImageFile </summary>
 internal  const string ImageFile = "ImageFile";
 /// <summary> TextFile </summary>
 internal  const string TextFile = "TextFile";
 /// <summary> LocationFile </summary>
 internal  const string LocationFile = "LocationFile";
 /// <summary> AnnotationFile </summary>
 internal  const string AnnotationFile = "AnnotationFile";
 /// <summary> ????????D.bxd </summary>
 internal  const string SingleDocumentBxdSearchPattern = "????????D.bxd";
 /// <summary> *.bxd </summary>
 internal  const string BxdSearchPattern = "*.bxd";
 /// <summary> {0}_*.bxp </summary>
 internal  const string BxpSearchPattern = "{0}_*.bxp";
 /// <summary> FFFFFFFF </summary>
 internal  const string DefaultPageIdPrefix = "FFFFFFFF";
 /// <summary> {0}_{1}.bxp </summary>
 internal  const string PageXmlFileFormat = "{0}_{1}.bxp";
 /// <summary> {0:X8} </summary>
 internal  const string QueueXmlFileFormat = "{0:X8}";
 /// <summary> {0}.bxd </summary>
 internal  const string DocumentXmlFileFormat = "{0}.bxd";
 /// <summary> P </summary>
 internal  const string PageIdPostFix = "P";
 /// <summary> {0:X8}P </summary>
 internal  const string PageIdFormat = "{0:X8}P";
 /// <summary> {0:X8}U </summary>
 internal  const string SingleDocumentIdFormat = "{0:X8}U";
 /// <summary> {0:X8} </summary>
 internal  const string DocumentIdFormat = "{0:X8}";
 /// <summary> .tmp </summary>
 internal  const string StorageManagerTempExt = ".tmp";
 /// <summary> {{0:D{0}}} </summary>
 internal  const string CountPaddingFormat = "{{0:D{0}}}";
 /// <summary> AdvancedOptions </summary>
 internal  const string AdvancedOptions = "AdvancedOptions";
 /// <summary> Obnevio\Quick Fields\Logs </summary>
 internal  const string LogsFolderName = "Obnevio/Quick Fields/Logs";
 /// <summary> {0}_{1}.txt </summary>
 internal  const string LogFilePath = "{0}_{1}.txt";
 /// <summary> Resume </summary>
 internal  const string ResumeProp = "Resume";
 /// <summary> Repository </summary>
 internal  const string RepositoryProp = "Repository";
 /// <summary> VolumeName </summary>
 internal  const string VolumeNameProp = "VolumeName";
 /// <summary> VolumeId </summary>
 internal  const string VolumeIdProp = "VolumeId";
 /// <summary> Folder </summary>
 internal  const string FolderProp = "Folder";
 /// <summary> Field{0} </summary>
 internal  const string FieldIdFormat = "Field{0}";
 /// <summary> Tag{0} </summary>
 internal  const string TagIdFormat = "Tag{0}";
 /// <summary> Name </summary>
 internal  const string Scan_Name = "Name";
 /// <summary> Format </summary>
 internal  const string Scan_Format = "Format";
 /// <summary> Type </summary>
 internal  const string Scan_Type = "Type";
 /// <summary> ElectronicFile </summary>
 internal  const string Scan_ElectronicFile = "ElectronicFile";
 /// <summary> Document </summary>
 internal  const string Scan_Document = "Document";
 /// <summary> DocumentProperties </summary>
 internal  const string Scan_DocumentProperties = "DocumentProperties";
 /// <summary> DocumentProperty </summary>
 internal  const string Scan_DocumentProperty = "DocumentProperty";
 /// <summary> TokenManager </summary>
 internal  const string Scan_TokenManager = "TokenManager";
 /// <summary> Token </summary>
 internal  const string Scan_Token = "Token";
 /// <summary> NAME </summary>
 internal  const string Scan_TokenName = "NAME";
 /// <summary> DATA </summary>
 internal  const string Scan_DATA = "DATA";
 /// <summary> Type </summary>
 internal  const string Scan_DataType = "Type";
 /// <summary> Data </summary>
 internal  const string Scan_Data = "Data";
 /// <summary> Pages </summary>
 internal  const string Scan_Pages = "Pages";
 /// <summary> Page </summary>
 internal  const string Scan_Page = "Page";
 /// <summary> ImageFile </summary>
 internal  const string Scan_ImageFile = "ImageFile";
 /// <summary> StatusMessages </summary>
 internal  const string Scan_StatusMessages = "StatusMessages";
 /// <summary> DocumentClass </summary>
 internal  const string Scan_DocumentClass = "DocumentClass";
 /// <summary> PropertyBag </summary>
 internal  const string PropertyBagElement = "PropertyBag";
 /// <summary> Property </summary>
 internal  const string PropertyElement = "Property";
 /// <summary> Version </summary>
 internal  const string Version = "Version";
 /// <summary> VersionNewDocuments </summary>
 internal  const string VersionNewDocuments = "VersionNewDocuments";
 /// <summary> VersionComment </summary>
 internal  const string VersionComment = "VersionComment";
 /// <summary> Size </summary>
 internal  const string Size = "Size";
 /// <summary> Data </summary>
 internal  const string Data = "Data";
 /// <summary> Integer </summary>
 internal  const string TokenType_Int = "Integer";
 /// <summary> String </summary>
 internal  const string TokenType_String = "String";
 /// <summary> Date </summary>
 internal  const string TokenType_Date = "Date";
 /// <summary> Currency </summary>
 internal  const string TokenType_Currency = "Currency";
 /// <summary> Bool </summary>
 internal  const string TokenType_Bool = "Bool";
 /// <summary> Long </summary>
 internal  const string TokenType_Long = "Long";
 /// <summary> Context </summary>
 internal  const string Context = "Context";
 /// <summary> RemovePage </summary>
 internal  const string RemovePage = "RemovePage";
 /// <summary> DocumentEdoc </summary>
 internal  const string DocumentEdoc = "DocumentEdoc";
 /// <summary> DocumentModified </summary>
 internal  const string DocumentModified = "DocumentModified";
 /// <summary> DocumentId </summary>
 internal  const string DocumentId = "DocumentId";
 /// <summary> DocumentProperties </summary>
 internal  const string DocumentProperties = "DocumentProperties";
 /// <summary> SessionVariables </summary>
 internal  const string SessionVariables = "SessionVariables";
 /// <summary> Variable </summary>
 internal  const string SessionVariable = "Variable";
 /// <summary> Fields </summary>
 internal  const string Fields = "Fields";
 /// <summary> Field </summary>
 internal  const string Field = "Field";
 /// <summary> Bytes </summary>
 internal  const string Bytes = "Bytes";
 /// <summary> Volume </summary>
 internal  const string Volume = "Volume";
 /// <summary> Template </summary>
 internal  const string Template = "Template";
 /// <summary> TemplateId </summary>
 internal  const string TemplateId = "TemplateId";
 /// <summary> Folder </summary>
 internal  const string Folder = "Folder";
 /// <summary> Tags </summary>
 internal  const string Tags = "Tags";
 /// <summary> Tag </summary>
 internal  const string Tag = "Tag";
 /// <summary> Document </summary>
 internal  const string Document = "Document";
 /// <summary> Pages </summary>
 internal  const string Pages = "Pages";
 /// <summary> Page </summary>
 internal  const string Page = "Page";
 /// <summary> EngineManager </summary>
 internal  const string EngineManager = "EngineManager";
 /// <summary> Temporary </summary>
 internal  const string TempProcess = "Temporary";
 /// <summary> LocalProcesses </summary>
 internal  const string LocalProcesses = "LocalProcesses";
 /// <summary> PreProcesses </summary>
 internal  const string PreProcesses = "PreProcesses";
 /// <summary> Identifications </summary>
 internal  const string Identifications = "Identifications";
 /// <summary> EndProcesses </summary>
 internal  const string EndIdentifications = "EndProcesses";
 /// <summary> ImageProcesses </summary>
 internal  const string ImageProcesses = "ImageProcesses";
 /// <summary> EndProcesses </summary>
 internal  const string EndProcesses = "EndProcesses";
 /// <summary> ProcessProfile </summary>
 internal  const string ProcessProfile = "ProcessProfile";
 /// <summary> ProcessProfiles </summary>
 internal  const string ProcessProfiles = "ProcessProfiles";
 /// <summary> PostProcesses </summary>
 internal  const string PostProcesses = "PostProcesses";
 /// <summary> PostProcessingType </summary>
 internal  const string PostProcessingType = "PostProcessingType";
 /// <summary> ProcessGroup </summary>
 internal  const string ProcessGroup = "ProcessGroup";
 /// <summary> ConditionalProcessGroup </summary>
 internal  const string ConditionalProcessGroup = "ConditionalProcessGroup";
 /// <summary> Session </summary>
 internal  const string Session = "Session";
 /// <summary> Name </summary>
 internal  const string Name = "Name";
 /// <summary> Enabled </summary>
 internal  const string Enabled = "Enabled";
 /// <summary> Description </summary>
 internal  const string Description = "Description";
 /// <summary> DocCount </summary>
 internal  const string DocCount = "DocCount";
 /// <summary> Modified </summary>
 internal  const string Modified = "Modified";
 /// <summary> Path </summary>
 internal  const string Path = "Path";
 /// <summary> Id </summary>
 internal  const string Id = "Id";
 /// <summary> Visible </summary>
 internal  const string Visible = "Visible";
 /// <summary> SessionId </summary>
 internal  const string SessionId = "SessionId";
 /// <summary> Type </summary>
 internal  const string Type = "Type";
 /// <summary> DocumentClasses </summary>
 internal  const string DocumentClasses = "DocumentClasses";
 /// <summary> DocumentClass </summary>
 internal  const string DocumentClass = "DocumentClass";
 /// <summary> DocumentLength </summary>
 internal  const string DocumentLength = "DocumentLength";
 /// <summary> EndPage </summary>
 internal  const string EndPage = "EndPage";
 /// <summary> Count </summary>
 internal  const string Count = "Count";
 /// <summary> SendingOptions </summary>
 internal  const string SendingOptions = "SendingOptions";
 /// <summary> SendingDocumentOptions </summary>
 internal  const string SendingDocumentOptions = "SendingDocumentOptions";
 /// <summary> RunWorkflowOptions </summary>
 internal  const string RunWorkflowOptions = "RunWorkflowOptions";
 /// <summary> SendingPageOptions </summary>
 internal  const string SendingPageOptions = "SendingPageOptions";
 /// <summary> UpdatingMetadataOptions </summary>
 internal  const string UpdatingMetadataOptions = "UpdatingMetadataOptions";
 /// <summary> ValidateFolder </summary>
 internal  const string ValidateFolder = "ValidateFolder";
 /// <summary> DocumentName </summary>
 internal  const string DocumentName = "DocumentName";
 /// <summary> FolderPath </summary>
 internal  const string FolderPath = "FolderPath";
 /// <summary> FieldValues </summary>
 internal  const string FieldValues = "FieldValues";
 /// <summary> FieldValue </summary>
 internal  const string FieldValue = "FieldValue";
 /// <summary> Value </summary>
 internal  const string Value = "Value";
 /// <summary> Values </summary>
 internal  const string Values = "Values";
 /// <summary> SampleImage </summary>
 internal  const string SampleImage = "SampleImage";
 /// <summary> SampleImages </summary>
 internal  const string SampleImages = "SampleImages";
 /// <summary> DefaultSampleImage </summary>
 internal  const string DefaultSampleImage = "DefaultSampleImage";
 /// <summary> Image </summary>
 internal  const string Image = "Image";
 /// <summary> Engine </summary>
 internal  const string Engine = "Engine";
 /// <summary> Name </summary>
 internal  const string NameAttribute = "Name";
 /// <summary> RunAtStore </summary>
 internal  const string RunAtStore = "RunAtStore";
 /// <summary> ZoneType </summary>
 internal  const string ZoneTypeAttribute = "ZoneType";
 /// <summary> DataType </summary>
 internal  const string DataTypeAttribute = "DataType";
 /// <summary> TokenType </summary>
 internal  const string TokenTypeAttribute = "TokenType";
 /// <summary> SendImmediately </summary>
 internal  const string SendImmediatelyAttribute = "SendImmediately";
 /// <summary> ProgID </summary>
 internal  const string ProgIDAttribute = "ProgID";
 /// <summary> Process </summary>
 internal  const string Process = "Process";
 /// <summary> Processes </summary>
 internal  const string Processes = "Processes";
 /// <summary> StatusMessages </summary>
 internal  const string StatusMessages = "StatusMessages";
 /// <summary> StatusMessage </summary>
 internal  const string StatusMessage = "StatusMessage";
 /// <summary> ProcessName </summary>
 internal  const string ProcessName = "ProcessName";
 /// <summary> WorkflowParameters </summary>
 internal  const string WorkflowParameters = "WorkflowParameters";
 /// <summary> WorkflowParameter </summary>
 internal  const string WorkflowParameter = "WorkflowParameter";
 /// <summary> IsMultiValued </summary>
 internal  const string IsMultiValued = "IsMultiValued";
 /// <summary> Message </summary>
 internal  const string Message = "Message";
 /// <summary> MessageType </summary>
 internal  const string MessageType = "MessageType";
 /// <summary> Rank </summary>
 internal  const string RankAttribute = "Rank";
 /// <summary> Type </summary>
 internal  const string TypeAttribute = "Type";
 /// <summary> Enabled </summary>
 internal  const string EnabledAttribute = "Enabled";
 /// <summary> Key </summary>
 internal  const string KeyAttribute = "Key";
 /// <summary> IsOcrProcess </summary>
 internal  const string OcrProcessAttribute = "IsOcrProcess";
 /// <summary> PageRange </summary>
 internal  const string PageRangeElement = "PageRange";
 /// <summary> PageRange </summary>
 internal  const string PageRange = "PageRange";
 /// <summary> Range </summary>
 internal  const string RangeAttribute = "Range";
 /// <summary> ZoneManager </summary>
 internal  const string ZoneManagerElement = "ZoneManager";
 /// <summary> Zones </summary>
 internal  const string Zones = "Zones";
 /// <summary> Zone </summary>
 internal  const string ZoneElement = "Zone";
 /// <summary> TokenManager </summary>
 internal  const string TokenManagerElement = "TokenManager";
 /// <summary> Token </summary>
 internal  const string TokenElement = "Token";
 /// <summary> Left </summary>
 internal  const string LeftAttribute = "Left";
 /// <summary> Top </summary>
 internal  const string TopAttribute = "Top";
 /// <summary> Width </summary>
 internal  const string WidthAttribute = "Width";
 /// <summary> Height </summary>
 internal  const string HeightAttribute = "Height";
 /// <summary> Units </summary>
 internal  const string UnitsAttribute = "Units";
 /// <summary> AbsoluteRegion </summary>
 internal  const string AbsoluteRegion = "AbsoluteRegion";
 /// <summary> 4 </summary>
 internal  const string PixelUnits = "4";
 /// <summary> Properties </summary>
 internal  const string Properties = "Properties";
 /// <summary> Toolbar.{0} </summary>
 internal  const string ToolbarFormat = "Toolbar.{0}";
 /// <summary> Toolbar </summary>
 internal  const string Toolbar = "Toolbar";
 /// <summary> Toolbars </summary>
 internal  const string Toolbars = "Toolbars";
 /// <summary> ReplaceExisting </summary>
 internal  const string ReplaceExisting = "ReplaceExisting";
 /// <summary> Link </summary>
 internal  const string Link = "Link";
 /// <summary> StorePages </summary>
 internal  const string StorePages = "StorePages";
 /// <summary> StorePageImage </summary>
 internal  const string StorePageImage = "StorePageImage";
 /// <summary> StorePageText </summary>
 internal  const string StorePageText = "StorePageText";
 /// <summary> StoreAnnotations </summary>
 internal  const string StoreAnnotations = "StoreAnnotations";
 /// <summary> UseDefault </summary>
 internal  const string UseDefault = "UseDefault";
 /// <summary> RequireReview </summary>
 internal  const string RequireReview = "RequireReview";
 /// <summary> RequireManagerReview </summary>
 internal  const string RequireManagerReview = "RequireManagerReview";
 /// <summary> RunWorkflow </summary>
 internal  const string RunWorkflow = "RunWorkflow";
 /// <summary> WorkflowServer </summary>
 internal  const string WorkflowServerToRunFrom = "WorkflowServer";
 /// <summary> Workflow </summary>
 internal  const string WorkflowToRun = "Workflow";
 /// <summary> WebService </summary>
 internal  const string WebService = "WebService";
 /// <summary> ParentKey </summary>
 internal  const string ParentKey = "ParentKey";
 /// <summary> File.Exit </summary>
 internal  const string FileExit = "File.Exit";
 /// <summary> Edit.Undo </summary>
 internal  const string EditUndo = "Edit.Undo";
 /// <summary> Edit.Redo </summary>
 internal  const string EditRedo = "Edit.Redo";
 /// <summary> Edit.Undo.Global </summary>
 internal  const string EditGlobalUndo = "Edit.Undo.Global";
 /// <summary> Edit.Redo.Global </summary>
 internal  const string EditGlobalRedo = "Edit.Redo.Global";
 /// <summary> Edit.Cut </summary>
 internal  const string EditCut = "Edit.Cut";
 /// <summary> Edit.Copy </summary>
 internal  const string EditCopy = "Edit.Copy";
 /// <summary> Edit.Paste </summary>
 internal  const string EditPaste = "Edit.Paste";
 /// <summary> Edit.Delete </summary>
 internal  const string EditDelete = "Edit.Delete";
 /// <summary> Edit.DeletePage </summary>
 internal  const string EditDeletePage = "Edit.DeletePage";
 /// <summary> Edit.Enable </summary>
 internal  const string EditEnable = "Edit.Enable";
 /// <summary> Edit.Rename </summary>
 internal  const string EditRename = "Edit.Rename";
 /// <summary> Edit.CopyZone </summary>
 internal  const string EditCopyZone = "Edit.CopyZone";
 /// <summary> Edit.PasteZone </summary>
 internal  const string EditPasteZone = "Edit.PasteZone";
 /// <summary> Help.About </summary>
 internal  const string HelpAbout = "Help.About";
 /// <summary> Help.Contents </summary>
 internal  const string HelpContents = "Help.Contents";
 /// <summary> Action.ChangeTemplate </summary>
 internal  const string ActionChangeTemplate = "Action.ChangeTemplate";
 /// <summary> View.Session </summary>
 internal  const string ViewSession = "View.Session";
 /// <summary> View.Revision </summary>
 internal  const string ViewRevision = "View.Revision";
 /// <summary> View.Properties </summary>
 internal  const string ViewProperties = "View.Properties";
 /// <summary> View.ErrorLog </summary>
 internal  const string ViewErrorLog = "View.ErrorLog";
 /// <summary> View.Thumbnails </summary>
 internal  const string ViewThumbnails = "View.Thumbnails";
 /// <summary> View.ProcessProfiles </summary>
 internal  const string ViewProfiles = "View.ProcessProfiles";
 /// <summary> View.Output </summary>
 internal  const string ViewOutput = "View.Output";
 /// <summary> View.ProcessResults </summary>
 internal  const string ViewProcessResults = "View.ProcessResults";
 /// <summary> View.StatusBar </summary>
 internal  const string ViewStatusBar = "View.StatusBar";
 /// <summary> View.MainToolbar </summary>
 internal  const string ViewMainToolbar = "View.MainToolbar";
 /// <summary> View.Autohide </summary>
 internal  const string ViewAutoHideWindow = "View.Autohide";
 /// <summary> View.RestoreDefault </summary>
 internal  const string ViewRestoreDefault = "View.RestoreDefault";
 /// <summary> View.Toolbar. </summary>
 internal  const string ViewToolbarPrefix = "View.Toolbar.";
 /// <summary> View.ZoomInThumbnails </summary>
 internal  const string ViewZoomInThumbnails = "View.ZoomInThumbnails";
 /// <summary> View.ZoomOutThumbnails </summary>
 internal  const string ViewZoomOutThumbnails = "View.ZoomOutThumbnails";
 /// <summary> Edit.ThumbnailRotateRight </summary>
 internal  const string ThumbnailRotateRight = "Edit.ThumbnailRotateRight";
 /// <summary> Edit.ThumbnailRotateLeft </summary>
 internal  const string ThumbnailRotateLeft = "Edit.ThumbnailRotateLeft";
 /// <summary> View.ToggleThumbnailMode </summary>
 internal  const string ViewToggleThumbnailMode = "View.ToggleThumbnailMode";
 /// <summary> Action.AddProcess </summary>
 internal  const string ActionAddProcess = "Action.AddProcess";
 /// <summary> Action.AddProcess. </summary>
 internal  const string ActionAddProcessPrefix = "Action.AddProcess.";
 /// <summary> Action.ClearFields </summary>
 internal  const string ActionClearFields = "Action.ClearFields";
 /// <summary> Action.ClearTags </summary>
 internal  const string ActionClearTags = "Action.ClearTags";
 /// <summary> Action.TestProcess </summary>
 internal  const string ActionTestProcess = "Action.TestProcess";
 /// <summary> Action.InsertLocalEnhancement </summary>
 internal  const string ActionInsertLocalEnhancement = "Action.InsertLocalEnhancement";
 /// <summary> Action.StoreItem </summary>
 internal  const string ActionStoreItem = "Action.StoreItem";
 /// <summary> Action.ImportSampleImage </summary>
 internal  const string ActionImportSampleImage = "Action.ImportSampleImage";
 /// <summary> Action.ScanSampleImage </summary>
 internal  const string ActionScanSampleImage = "Action.ScanSampleImage";
 /// <summary> Action.StoreAll </summary>
 internal  const string ActionStoreAll = "Action.StoreAll";
 /// <summary> Action.SetAsDefault </summary>
 internal  const string ActionSetAsDefaultSampleImage = "Action.SetAsDefault";
 /// <summary> Action.CreateDocument </summary>
 internal  const string ActionCreateDocument = "Action.CreateDocument";
 /// <summary> Action.SplitDocument </summary>
 internal  const string ActionSplitDocument = "Action.SplitDocument";
 /// <summary> Action.MoveToNewFolder </summary>
 internal  const string ActionMoveToNewFolder = "Action.MoveToNewFolder";
 /// <summary> Action.RunProcess </summary>
 internal  const string ActionRunProcess = "Action.RunProcess";
 /// <summary> Action.AddProcessProfile </summary>
 internal  const string ActionAddProcessProfile = "Action.AddProcessProfile";
 /// <summary> Action.AddProcessToProfile </summary>
 internal  const string ActionAddProcessToProfile = "Action.AddProcessToProfile";
 /// <summary> Action.DelProfileProcesses </summary>
 internal  const string ActionDelProfileProcesses = "Action.DelProfileProcesses";
 /// <summary> Scan.Start </summary>
 internal  const string ScanStart = "Scan.Start";
 /// <summary> Scan.Stop </summary>
 internal  const string ScanStop = "Scan.Stop";
 /// <summary> Scan.ShowSetup </summary>
 internal  const string ScanShowSetup = "Scan.ShowSetup";
 /// <summary> Scan.ShowOptions </summary>
 internal  const string ScanShowOptions = "Scan.ShowOptions";
 /// <summary> Scan.ShowSettings </summary>
 internal  const string ScanShowSettings = "Scan.ShowSettings";
 /// <summary> Scan.Rescan </summary>
 internal  const string ScanRescan = "Scan.Rescan";
 /// <summary> Scan.Resume </summary>
 internal  const string ScanResume = "Scan.Resume";
 /// <summary> Navigate.FirstPage </summary>
 internal  const string NavigateFirstPage = "Navigate.FirstPage";
 /// <summary> Navigate.LastPage </summary>
 internal  const string NavigateLastPage = "Navigate.LastPage";
 /// <summary> Nagivate.NextPage </summary>
 internal  const string NavigateNextPage = "Nagivate.NextPage";
 /// <summary> Navigate.PreviousPage </summary>
 internal  const string NavigatePrevPage = "Navigate.PreviousPage";
 /// <summary> Navigate.NextDocument </summary>
 internal  const string NavigateNextDocument = "Navigate.NextDocument";
 /// <summary> Navigate.PrevDocument </summary>
 internal  const string NavigatePrevDocument = "Navigate.PrevDocument";
 /// <summary> Navigate.NextError </summary>
 internal  const string NavigateNextError = "Navigate.NextError";
 /// <summary> Navigate.PrevError </summary>
 internal  const string NavigatePreviousError = "Navigate.PrevError";
 /// <summary> Navigate.GotoPage </summary>
 internal  const string NavigateGotoPage = "Navigate.GotoPage";
 /// <summary> SelectNewDocumentOnSplit </summary>
 internal  const string SelectNewDocumentOnSplit = "SelectNewDocumentOnSplit";
 /// <summary> SelectNewDocumentOnCreate </summary>
 internal  const string SelectNewDocumentOnCreate = "SelectNewDocumentOnCreate";
 /// <summary> SelectDocumentOnMoveToNewFolder </summary>
 internal  const string SelectDocumentOnMoveToNewFolder = "SelectDocumentOnMoveToNewFolder";
 /// <summary> Zone.Added </summary>
 internal  const string ZoneAdded = "Zone.Added";
 /// <summary> Zone.Removed </summary>
 internal  const string ZoneRemoved = "Zone.Removed";
 /// <summary> Zone.Moved </summary>
 internal  const string ZoneMoved = "Zone.Moved";
 /// <summary> Zone.Renamed </summary>
 internal  const string ZoneRenamed = "Zone.Renamed";
 /// <summary> Zone.OptionsChanged </summary>
 internal  const string ZoneOptionsChanged = "Zone.OptionsChanged";
 /// <summary>
 /// The base name is this namespace plus ".Resources", so the embedded resource file must stay
 /// under that name. Renaming the namespace or the file breaks every lookup.
 /// </summary>
 private readonly string resourceClass = typeof(SR).Namespace + ".Resources";
 /// <summary>
 /// The constructor is private so the only instance comes from Instance.
 /// </summary>
 private SR() {
 // Field initializers run before this body, so resourceClass is already set here. Using the
 // assembly of the runtime type ties the lookup to the assembly that holds SR.
 resources = new System.Resources.ResourceManager(resourceClass, GetType().Assembly);
 }
 /// <summary>
 /// Creates the instance on first use. Every static accessor goes through this getter, so none of
 /// them sees an uninitialized manager.
 /// </summary>
 private static Obnevio.BatchProcessor.SR Instance {
 get {
 // The check and the assignment are two separate steps with nothing around them. Two first calls
 // made at the same moment can each build an instance, and the later assignment wins.
 if (instance == null)
 instance = new Obnevio.BatchProcessor.SR();
 return instance;
 }
 }
 /// <summary>
 /// Exposes the shared manager so callers can pass their own culture or use other lookups. It is
 /// the same object the helpers below use.
 /// </summary>
 public static System.Resources.ResourceManager Resources {
 get {
 return Instance.resources;
 }
 }
 /// <summary>
 /// Returns a non-string resource such as an image for the given key. The current UI culture picks
 /// the localized entry.
 /// </summary>
 public static object GetObject(string name) {
 if (Instance == null)
 return null;
 return Instance.resources.GetObject(name);
 }
 /// <summary>
 /// Looks up a localized string by key under the current UI culture. ResourceManager returns null
 /// for a key it does not hold, so callers and the attributes below can receive null.
 /// </summary>
 public static string GetString(string name) {
 if (Instance == null)
 return null;
 return Instance.resources.GetString(name);
 }
 /// <summary>
 /// Type names written into property bag entries. The values must match what is read back, so
 /// changing one makes stored bags unreadable.
 /// </summary>
 internal sealed class PropertyBagTypes {
 public const string String = "String";
 public const string Integer = "Integer";
 public const string Bool = "Bool";
 public const string Binary = "Binary";
 public const string Date = "Date";
 public const string Currency = "Currency";
 /// <summary>
 /// Holds constants only. The public constructor is never needed to reach them.
 /// </summary>
 public PropertyBagTypes() {}
 }
 }

/// <summary>
/// Display name whose constructor argument is a resource key, not the text shown. The key is turned
/// into localized text on first read.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.All)]
internal sealed class SRDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute {
 /// <summary>
 /// Set once the key has been replaced by its lookup result. This keeps later reads from looking up
 /// the already localized text as if it were a key.
 /// </summary>
 private bool replaced;
 /// <summary>
 /// The base class stores the key until the first read replaces it.
 /// </summary>
 public SRDisplayNameAttribute(string stringId) : base(stringId) {
 }
 public override string DisplayName {
 get {
 // The lookup uses the UI culture current at the first read. Later culture changes are not picked
 // up by this attribute instance.
 if (!replaced) {
 // A missing key makes GetString return null, and that null is stored and returned from then on.
 DisplayNameValue = Obnevio.BatchProcessor.SR.GetString(base.DisplayName);
 replaced = true;
 }
 // Once replacement has happened, the base value is the looked-up text.
 return base.DisplayName;
 }
 }
 }

/// <summary>
/// Description counterpart of SRDisplayNameAttribute: the argument is a resource key, replaced once
/// on first read.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.All)]
internal sealed class SRDescriptionAttribute : System.ComponentModel.DescriptionAttribute {
 /// <summary>
 /// Guards against a second lookup that would treat the localized text as a key.
 /// </summary>
 private bool replaced;
 public SRDescriptionAttribute(string stringId) : base(stringId) {
 }
 public override string Description {
 get {
 // Localization happens lazily at the first read, under the UI culture current at that moment.
 if (!replaced) {
 DescriptionValue = Obnevio.BatchProcessor.SR.GetString(base.Description);
 replaced = true;
 }
 return base.Description;
 }
 }
 }

/// <summary>
/// Category whose argument is a resource key. CategoryAttribute calls GetLocalizedString once and
/// caches the result. When that returns null, the base keeps the key itself as the category.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.All)]
internal sealed class SRCategoryAttribute : System.ComponentModel.CategoryAttribute {
 public SRCategoryAttribute(string stringId) : base(stringId) {
 }
 /// <summary>
 /// A missing key returns null here, so the category falls back to the raw key text.
 /// </summary>
 protected override string GetLocalizedString(string value) {
 return Obnevio.BatchProcessor.SR.GetString(value);
 }
 }

/// <summary>
/// Instructions whose stored values are resource keys. Unlike the attributes above, the lookup runs
/// on every read and nothing is cached.
/// </summary>
internal sealed class SRInstructionsAttribute : Obnevio.ComponentModel.InstructionsAttribute {
 public SRInstructionsAttribute(string id) : base(id) {}
 /// <summary>
 /// The second key feeds SecondaryInstructions. A read of it under the one-argument constructor
 /// passes whatever the base stores to GetString.
 /// </summary>
 public SRInstructionsAttribute(string id, string secondaryId) : base(id, secondaryId) {}
 /// <summary>
 /// Looked up on each read, so the result follows the current UI culture at that moment. A missing
 /// key gives null.
 /// </summary>
 public override string Instructions {
  get {
   return Obnevio.BatchProcessor.SR.GetString(InstructionsValue);
  }
 }

 /// <summary>
 /// Same per-read lookup for the secondary key.
 /// </summary>
 public override string SecondaryInstructions {
  get {
   return Obnevio.BatchProcessor.SR.GetString(SecondaryInstructionsValue);
  }
 }

}

/// <summary>
/// Bitmap attribute whose id names an object resource in this assembly's resources.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.All)]
internal sealed class SRBitmapAttribute : Obnevio.ComponentModel.BitmapAttribute {
 public SRBitmapAttribute(string id) : base(id) {}

 /// <summary>
 /// GetObject returns an untyped object. A missing key gives null, and a resource of another type
 /// is passed to the base unchanged.
 /// </summary>
 protected override object GetObject() {
  return Obnevio.BatchProcessor.SR.GetObject(ResourceId);
 }
 }

/// <summary>
/// Only one help attribute is allowed per target, and derived members do not inherit it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.All ,AllowMultiple = false, Inherited = false)]

internal  sealed class SREditPanelWizardHelpAttribute : Obnevio.ComponentModel.EditPanelHelpAttribute {
 /// <summary>
 /// Title and text are tracked separately, so reading one does not localize the other.
 /// </summary>
 private bool titleReplaced;
 private bool textReplaced;
 /// <summary>
 /// Both arguments are resource keys. They stay as keys until their property is first read.
 /// </summary>
 public SREditPanelWizardHelpAttribute(string titleStringId, string textStringId) : base(titleStringId, textStringId) {}
 /// <summary>
 /// On first read the stored key is swapped for its localized text, then the flag stops further
 /// lookups.
 /// </summary>
 public override string Title {
 get {
 if (!titleReplaced) {
 TitleValue = Obnevio.BatchProcessor.SR.GetString(base.Title);
 titleReplaced = true;
 }
 return base.Title;
 }
 }

 /// <summary>
 /// Same one-time swap for the text key. A missing key leaves null in place for good.
 /// </summary>
 public override string Text {
 get {
 if (!textReplaced) {
 TextValue = Obnevio.BatchProcessor.SR.GetString(base.Text);
 textReplaced = true;
 }
 return base.Text;
 }
 }
 }

/// <summary>
/// Several help items may sit on one target. Each carries its own keys and the rank passed through
/// to the base.
/// </summary>
[System.AttributeUsage(
 System.AttributeTargets.All, 
 AllowMultiple = true, 
 Inherited = false
)]
internal  sealed class SREditPanelWizardHelpItemAttribute : Obnevio.ComponentModel.EditPanelHelpItemAttribute {
 /// <summary>
 /// One flag per localized property, so each key is looked up at most once, on its own first read.
 /// </summary>
 private bool titleReplaced;
 private bool textReplaced;
 private bool exampleReplaced;
 /// <summary>
 /// Title, text and example are resource keys. The rank is passed to the base unchanged.
 /// </summary>
 public SREditPanelWizardHelpItemAttribute(string titleStringId, string textStringId, string exampleStringId, int rank) : base(titleStringId, textStringId, exampleStringId, rank) {}
 /// <summary>
 /// Localized on first read, under the UI culture of that moment.
 /// </summary>
 public override string Title {
 get {
 if (!titleReplaced) {
 TitleValue = Obnevio.BatchProcessor.SR.GetString(base.Title);
 titleReplaced = true;
 }
 return base.Title;
 }
 }

 /// <summary>
 /// Same one-time swap for the text key.
 /// </summary>
 public override string Text {
 get {
 if (!textReplaced) {
 TextValue = Obnevio.BatchProcessor.SR.GetString(base.Text);
 textReplaced = true;
 }
 return base.Text;
 }
 }

 /// <summary>
 /// Same one-time swap for the example key. A missing key gives null.
 /// </summary>
 public override string Example {
 get {
 if (!exampleReplaced) {
 ExampleValue = Obnevio.BatchProcessor.SR.GetString(base.Example);
 exampleReplaced = true;
 }
 return base.Example;
 }
 }
 }
}
#pragma warning restore 1591
