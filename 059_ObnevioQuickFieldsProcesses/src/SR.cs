/*
 * Gives the assembly one shared ResourceManager for the resources named after this namespace plus
 * ".Resources", and holds a set of constant strings. The private static Instance getter builds the
 * single SR object on first use, and its constructor creates the manager, so Resources, GetString
 * and GetObject all read through the same manager. GetString and GetObject look up resources by
 * name for the current UI culture, and the localization attributes in this namespace call them
 * with the ids they were given. The constants are fixed literals compiled into each place that
 * uses them and are not looked up in the resources.
 */
namespace Obnevio.QuickFields.Processes
{
    internal sealed class SR {
        
        /// <summary>
        /// Stays null until the Instance getter first runs; after that it holds the one SR object
        /// whose manager every static member uses.
        /// </summary>
        private static SR instance;
        
        /// <summary>
        /// Created once in the constructor and never replaced, so callers of Resources get the same
        /// manager each time and share its cache of loaded resource sets.
        /// </summary>
        private global::System.Resources.ResourceManager resources;
        
        /// <summary>
        /// The value of a const field is copied into the code that uses it at compile time, so a
        /// change here takes effect only where that code is rebuilt, which for this internal class
        /// means this assembly.
        /// </summary>
        internal const string SELDEVEXProgID = "SELDEVEX.BPEngineEx.1";
        internal const string NameAttribute = "Name";
        internal const string IdAttribute = "Id";
        internal const string PageRangeElement = "PageRange";
        internal const string Name = "Name";
        internal const string SearchText = "SearchText";
        internal const string Type = "Type";
        internal const string Properties = "Properties";
        internal const string Path = "Path";
        internal const string SELDEVEXToolbar = "Obnevio Capture Engine Toolbar";
        internal const string SELDEVEXScanDirectory = "SELDEVEX.ScanDirectory";
        internal const string SELDEVEXScanDirectoryBrowse = "SELDEVEX.ScanDirectoryBrowse";
        internal const string SELDEVEXScanTemplateFilter = "SELDEVEX.ScanTemplateFilter";
        internal const string SELDEVEXScanDirectorySeparator = "SELDEVEX.ScanDirectorySeparator";
        internal const string ScanShowSetup = "Scan.ShowSetup";
        internal const string ScanShowSetupSeparator = "Scan.ShowSetupSeparator";
        internal const string ScanShowOptions = "Scan.ShowOptions";
        internal const string ScanShowSettings = "Scan.ShowSettings";
        internal const string SELDEVEXScanDocFilter = "SELDEVEX.ScanDocFilter";
        internal const string SELDEVEXScanDocFilterSeparator = "SELDEVEX.ScanDocFilterSeparator";
        internal const string SELDEVEXSearchDirectoryLabel = "SELDEVEX.SearchDirectoryLabel";
        internal const string SELDEVEXSearchDirectoryLabelBrowse = "SELDEVEX.SearchDirectoryLabelBrowse";
        internal const string SELDEVEXDocFilterLabel = "SELDEVEX.DocFilterLabel";
        internal const string SELDEVEXTemplateFilterLabel = "SELDEVEX.TemplateFilterLabel";
        /// <summary>
        /// Unlike the neighbouring SELDEVEX keys, this value has no "SELDEVEX." prefix, so the
        /// constant name and the string it holds differ.
        /// </summary>
        internal const string SELDEVEXPostProcessingGroupCollection = "PostProcessingGroupCollection";
        internal const string SELDEVEXSearchText = "SELDEVEX.SearchText";
        internal const string SELDEVEX_Element_Field = "Field";
        internal const string SELDEVEX_Element_FieldCollection = "FieldCriteriaCollection";
        internal const string SELDEVEX_Element_FieldCriteria = "FieldCriteria";
        internal const string SELDEVEX_Element_FieldDataCollection = "FieldDataCollection";
        internal const string SELDEVEX_Element_FieldCondition = "FieldCondition";
        /// <summary>
        /// The stored names are shorter than the constant names: the Name, Type and Value constants
        /// hold FName, FType and FVal.
        /// </summary>
        internal const string SELDEVEX_Element_BPFieldData_Name = "FName";
        internal const string SELDEVEX_Element_BPFieldData_Type = "FType";
        internal const string SELDEVEX_Element_BPFieldData_Value = "FVal";
        internal const string SELDEVEX_Element_TagIsSet = "IsSetCriteria";
        internal const string SELDEVEX_Element_TagCollection = "TagCriteriaCollection";
        internal const string SELDEVEX_Element_TagCriteria = "TagCriteria";
        internal const string Letter = "Letter";
        internal const string Legal = "Legal";
        internal const string DoubleLetter = "DoubleLetter";
        /// <summary>
        /// Each of the one- and two-letter constants holds the same text as its own name; for
        /// example, A4 holds "A4".
        /// </summary>
        internal const string A = "A";
        internal const string B = "B";
        internal const string C = "C";
        internal const string D = "D";
        internal const string E = "E";
        internal const string A0 = "A0";
        internal const string A1 = "A1";
        internal const string A2 = "A2";
        internal const string A3 = "A3";
        internal const string A4 = "A4";
        internal const string A5 = "A5";
        internal const string A6 = "A6";
        internal const string B0 = "B0";
        internal const string B1 = "B1";
        internal const string B2 = "B2";
        internal const string B3 = "B3";
        internal const string B4 = "B4";
        internal const string B5 = "B5";
        internal const string Photo1 = "Photo1";
        internal const string Photo2 = "Photo2";
        /// <summary>
        /// These two values contain a space, so they cannot serve as XML element or attribute
        /// names.
        /// </summary>
        internal const string RTLookupType = "Field Lookup";
        internal const string RTVerificationType = "Field Verification";
        internal const string OMRProcessFindRegionsId = "OMRProcess.FindRegions";
        internal const string BarcodeType = "BarcodeType";
        internal const string BarcodeDirection = "BarcodeDirection";
        /// <summary>
        /// The name is abbreviated but the value is spelled out: MinLength holds "MinimumLength",
        /// and SubInPlace likewise holds "SubstituteInPlace".
        /// </summary>
        internal const string MinLength = "MinimumLength";
        internal const string UseChecksum = "UseChecksum";
        /// <summary>
        /// UseChecksum and UseCheckSum differ only in the case of one letter; XML names and ordinal
        /// string comparisons are case-sensitive, so the two values do not match each other.
        /// </summary>
        internal const string UseCheckSum = "UseCheckSum";
        internal const string ConvertToAscii = "ConvertToAscii";
        internal const string SpecifiedValue = "SpecifiedValue";
        internal const string FormContainer = "FormContainer";
        internal const string AnchorRadius = "AnchorRadius";
        internal const string Region = "Region";
        internal const string Confidence = "Confidence";
        internal const string TokenValues = "TokenValues";
        internal const string Source = "Source";
        internal const string Criteria = "Criteria";
        internal const string AnnotationType = "AnnotationType";
        internal const string AnnotationProtection = "AnnotationProtection";
        internal const string AnnotationError = "AnnotationError";
        internal const string StampKeepBitDepth = "KeepBitDepth";
        internal const string DefaultValue = "DefaultValue";
        internal const string TokenName = "TokenName";
        internal const string Annotations = "Annotations";
        internal const string Annotation = "Annotation";
        internal const string RegExp = "RegExp";
        internal const string Substitution = "Substitution";
        internal const string Replacement = "Replacement";
        internal const string Lines = "Lines";
        internal const string MatchCase = "MatchCase";
        internal const string MultiValued = "MultiValued";
        internal const string SubInPlace = "SubstituteInPlace";
        internal const string ClearNotFound = "ClearNotFound";
        internal const string Description = "Description";
        internal const string Text = "Text";
        internal const string Rotation = "Rotation";
        internal const string FontSize = "FontSize";
        internal const string StampId = "StampId";
        internal const string StampName = "StampName";
        internal const string StampRotation = "StampRotation";
        internal const string HighlightColor = "HighlightColor";
        internal const string RedactionColor = "RedactionColor";
        internal const string TextboxFillColor = "TextBoxFillColor";
        internal const string TextboxLineColor = "TextBoxLineColor";
        internal const string TextboxText = "TextboxText";
        internal const string TextboxFontSize = "TextboxFontSize";
        internal const string TextboxLineThickness = "TextBoxLineThickness";
        internal const string TextboxLineStyle = "TextBoxLineStyle";
        internal const string TextboxOpacity = "TextBoxOpacity";
        internal const string TextboxRotation = "TextBoxRotation";
        internal const string StickyNoteColor = "StickyNoteColor";
        internal const string StampColor = "StampColor";
        internal const string StrikeOutColor = "StrikeOutColor";
        internal const string UnderlineColor = "UnderlineColor";
        internal const string NumberingFormat = "NumberingFormat";
        internal const string TokenCapture = "TokenCapture";
        internal const string Numbering = "Numbering";
        internal const string Increment = "Increment";
        internal const string LinesPerPage = "LinesPerPage";
        internal const string Cleanup = "Cleanup";
        internal const string Alignment = "Alignment";
        internal const string PreprocessAlignment = "PreprocessAlignment";
        internal const string Reconstruction = "Reconstruction";
        internal const string OMRZoneCollection = "OMRZoneCollection";
        internal const string PatternMatching = "PatternMatching";
        internal const string TokenAssigner = "TokenAssigner";
        internal const string Searches = "Searches";
        internal const string StampType = "StampType";
        internal const string ShadeRegion = "ShadeRegion";
        internal const string Substitutions = "Substitutions";
        /// <summary>
        /// TextTokenizerTokens and TextTokenizerToken hold "Tokens" and "TokenInfo", not text
        /// matching their own names.
        /// </summary>
        internal const string TextTokenizerTokens = "Tokens";
        internal const string TextTokenizerToken = "TokenInfo";
        internal const string FilePathAttribute = "FilePath";
        internal const string PageRange = "PageRange";
        internal const string IdentificationCondition = "IdentificationCondition";
        internal const string Identification = "Identification";
        internal const string Language = "Language";
        internal const string ConfidenceLevel = "ConfidenceLevel";
        internal const string Minimum = "Minimum";
        internal const string UseAverage = "UseAverage";
        internal const string LineRetrieval = "LineRetrieval";
        /// <summary>
        /// The OmniZoneOcr_ values are all upper case, unlike mixed-case constants such as
        /// Confidence and Orientation, so the two sets do not match under a case-sensitive
        /// comparison.
        /// </summary>
        internal const string OmniZoneOcr_ConfidenceMethod = "CONFIDENCEMETHOD";
        internal const string OmniZoneOcr_Confidence = "CONFIDENCE";
        internal const string OmniZoneOcr_SingleLine = "SINGLELINE";
        internal const string OmniZoneOcr_Module = "MODULE";
        internal const string OmniZoneOcr_ZoneBias = "ZONEBIAS";
        internal const string OmniZoneOcr_MultiValued = "MULTIVALUED";
        internal const string OmniZoneOcr_CustomBias = "CUSTOMBIAS";
        internal const string OmniZoneOcr_InvalidFields = "INVALIDFIELDS";
        internal const string OmniZoneOcr_ClearFields = "CLEARFIELDS";
        internal const string OmniZoneOcr_Orientation = "ORIENTATION";
        internal const string OmniZoneOcr_NumericBias = "NUMERICBIAS";
        internal const string OmniZoneOcr_Language = "LANGUAGE";
        internal const string OmniZoneOcr_Optimization = "OPTIMIZATION";
        internal const string OmniZoneOcr_ExtractExisting = "EXTRACTEXISTINGTEXT";
        internal const string Orientation = "Orientation";
        internal const string Optimization = "Optimization";
        internal const string CharacterPreference = "CharacterPreference";
        internal const string OcrOptimization = "OcrOptimization";
        internal const string Page = "Page";
        internal const string Actions = "Actions";
        internal const string OptimizationType = "OptimizationType";
        /// <summary>
        /// This is a fixed English message, not a resource id, so it is not translated through
        /// GetString.
        /// </summary>
        internal const string OMRNoRegionsFoundError = "No regions found.";
        internal const string FeaturePointZoneType = "SIFT";
        internal const string Color = "Color";
        internal const string Top = "Top";
        internal const string Left = "Left";
        internal const string Height = "Height";
        internal const string Width = "Width";
        internal const string ZoomField = "ZoomField";
        internal const string Enabled = "Enabled";
        internal const string Visible = "Visible";
        internal const string FieldName = "FieldName";
        internal const string ViewZoomFields = "View.ZoomFields";
        internal const string ActionAddZoomField = "Action.AddZoomField";
        /// <summary>
        /// Several constants share a value: Xml_ActionsElement and Actions both hold "Actions",
        /// Verifications and Xml_Verifications both hold "Verifications", Property_Source and
        /// Property_Criteria repeat Source and Criteria, Name equals NameAttribute, and PageRange
        /// equals PageRangeElement.
        /// </summary>
        internal const string Xml_ActionsElement = "Actions";
        internal const string Xml_DelimiterElement = "Delimiter";
        internal const string Xml_Verifications = "Verifications";
        internal const string Xml_Verification = "Verification";
        internal const string Xml_ValueElement = "Value";
        internal const string Xml_TableElement = "Table";
        internal const string Xml_ColumnElement = "Column";
        internal const string Verifications = "Verifications";
        internal const string Property_Source = "Source";
        internal const string Property_Options = "Options";
        internal const string Property_Criteria = "Criteria";
        internal const string Property_Action = "Action";
        internal const string Property_Trigger = "Trigger";
        internal const string Property_Summary = "Summary";
        /// <summary>
        /// A composite format string: string.Format(ArrowNamingFormat, "Left") gives "LeftArrow".
        /// </summary>
        internal const string ArrowNamingFormat = "{0}Arrow";
        internal const string CurrentCount = "CurrentCount";
        internal const string ActionTestProcess = "Action.TestProcess";
        /// <summary>
        /// Doubled braces are escapes in a composite format string, so string.Format(MatchGroup,
        /// "year") gives "${year}", which is the .NET regular expression replacement syntax for a
        /// named group.
        /// </summary>
        internal const string MatchGroup = "${{{0}}}";
        internal const string MasterPDF = "MasterPDF";
        internal const string PDFPostProcess = "PDFPostProcess";
        internal const string ActionInsertConditionalProcess = "Action.InsertConditionalProcess";
        
        /// <summary>
        /// Instance field initializers run before the constructor body, so this is already set when
        /// the constructor passes it to the ResourceManager. With this namespace it gives
        /// "Obnevio.QuickFields.Processes.Resources".
        /// </summary>
        private string resourceClass = typeof(SR).Namespace + ".Resources";
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private SR() {
            // The manager looks in this class's assembly for a manifest resource with that base
            // name, and in satellite assemblies for other cultures. A missing resource file does
            // not fail here; it shows up at the first lookup as a
            // MissingManifestResourceException.
            resources = new global::System.Resources.ResourceManager(resourceClass, this.GetType().Assembly);
        }
        
        private static SR Instance {
            get {
                // Creates the object on the first read of any member that goes through Instance;
                // later reads return that same object.
                if ((instance == null)) {
                    instance = new SR();
                }
                return instance;
            }
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager Resources {
            get {
                // Exposes the shared manager itself, so a caller can look up resources for a
                // specific culture, which GetString and GetObject do not accept.
                return Instance.resources;
            }
        }
        
        public static object GetObject(string name) {
            if (Instance == null) {
                return null;
            }
            // Returns the resource as stored, such as a bitmap or a string, or null when no
            // resource has that name, so the caller must cast or check the result.
            return Instance.resources.GetObject(name);
        }
        
        public static string GetString(string name) {
            if (Instance == null) {
                return null;
            }
            // Uses the current UI culture and falls back through parent cultures to the neutral
            // resources. It returns null when no resource has that name, throws
            // InvalidOperationException when the resource exists but is not a string, and throws
            // ArgumentNullException for a null name.
            return Instance.resources.GetString(name);
        }
    }
}
