/*
 * Central lookup for this assembly's localized resources and its shared string constants. SR holds
 * XML element names, engine identifiers and toolbar command IDs as constants, and lazily builds
 * one ResourceManager over the embedded resources, which it exposes through GetString, GetObject
 * and Resources. The SR-prefixed attribute classes take a resource ID in place of text and resolve
 * it through SR when the text or object is read, so component metadata such as display names is
 * localized when it is used rather than at compile time.
 */
using System;
using static Obnevio.BatchProcessor.ComponentModel.EngineProxy;
using System.Resources;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.Processes {
    /// <summary>
    /// Sealed, with a private constructor: callers use only the static members, which work over the
    /// one instance made by Instance.
    /// </summary>
    internal sealed class SR {
        private static SR instance;
        /// <summary>
        /// Created once in the constructor and shared by every lookup.
        /// </summary>
        private ResourceManager resources;

        // strings
        internal const string PageRemovalThreshold = "Threshold";


        // XML elements
        internal const string BarcodeType                   = "BarcodeType"            ;
        internal const string BarcodeDirection              = "BarcodeDirection"       ;
        internal const string MinLength                     = "MinimumLength"          ;
        internal const string UseChecksum                   = "UseChecksum"            ;
        /// <summary>
        /// Differs from UseChecksum only in case; XML names are case-sensitive, so the two match
        /// different elements.
        /// </summary>
        internal const string UseCheckSum                   = "UseCheckSum"            ;
        internal const string ConvertToAscii                = "ConvertToAscii"         ;
        /// <summary>
        /// Same value as PageRange below, so either constant matches the same element.
        /// </summary>
        internal const string PageRangeElement              = "PageRange"              ;

        // CommandLanguage Xml elements
        internal const string PageRange                     = "PageRange"              ;
        internal const string Range                         = "Range"                  ;
        internal const string Process                       = "Process"                ;
        internal const string Name                          = "Name"                   ;
        internal const string ProgID                        = "ProgID"                 ;

        internal const string BorderSelection               = "BorderSelection"        ;
        internal const string BorderSensitivity             = "BorderSensitivity"      ;
        internal const string Sensitivity                   = "Sensitivity"            ;
        internal const string Size                          = "Size"                   ;
        internal const string RegionSelection               = "RegionSelection"        ;
        internal const string Region                        = "Region"                 ;
        internal const string Top                           = "Top"                    ;
        internal const string Left                          = "Left"                   ;
        internal const string Width                         = "Width"                  ;
        internal const string Height                        = "Height"                 ;
        internal const string Bottom                        = "Bottom"                 ;
        internal const string Right                         = "Right"                  ;
        internal const string BackgroundColorVariation      = "BackgroundColorVariation";
        internal const string EntirePage                    = "EntirePage"             ;
        internal const string ShadedBackgrounds             = "ShadedBackgrounds"      ;
        internal const string Compensation                  = "Compensation"           ;
        internal const string SpecifiedValue                = "SpecifiedValue"         ;
        internal const string Contrast                      = "Contrast"               ;
        internal const string SkewDetection                 = "SkewDetection"          ;
        internal const string DetectionType                 = "DetectionType"          ;
        internal const string Optimization                  = "Optimization"           ;
        internal const string OcrOptimization               = "OcrOptimization"        ;
        internal const string SpeckleSize                   = "SpeckleSize"            ;
        internal const string CharacterPreservation         = "CharacterPreservation"  ;
        internal const string LineOrientation               = "LineOrientation"        ;
        internal const string LineSize                      = "LineSize"               ;
        internal const string LineThickness                 = "LineThickness"          ;
        internal const string Thickness                     = "Thickness"              ;
        internal const string LineGap                       = "LineGap"                ;
        internal const string Gap                           = "Gap"                    ;
        internal const string LineCleanup                   = "LineCleanup"            ;
        internal const string Cleanup                       = "Cleanup"                ;
        internal const string CharacterReconstruction       = "CharacterReconstruction";
        internal const string Reconstruction                = "Reconstruction"         ;
        internal const string AutomaticRotation             = "AutomaticRotation"      ;
        internal const string ColorSettings                 = "ColorSettings"          ;
        internal const string Confidence                    = "Confidence"             ;
        internal const string ImageSize                     = "ImageSize"              ;
        internal const string Sizing                        = "Sizing"                 ;
        internal const string ManualWidth                   = "ManualWidth"            ;
        internal const string ManualHeight                  = "ManualHeight"           ;
        internal const string Percentage                    = "Percentage"             ;
        internal const string DPI                           = "DPI"                    ;
        internal const string Quality                       = "Quality"                ;
        internal const string Rotation                      = "Rotation"               ;
        internal const string PageRemovalCriteria           = "PageRemovalCriteria"    ;
        internal const string Criteria                      = "Criteria"               ;
        internal const string PageCriteria                  = "PageCriteria"           ;
        internal const string SizeCriteria                  = "SizeCriteria"           ;
        internal const string Grow                          = "Grow"                   ;
        internal const string Erode                         = "Erode"                  ;
        internal const string SandAndFill                   = "SandAndFill"            ;
        internal const string ProcessOrder                  = "ProcessOrder"           ;
        internal const string Language                      = "Language"               ;
        internal const string Decolumnize                   = "Decolumnize"            ;
        /// <summary>
        /// The constant's name and the XML name differ: documents contain the value, not the name.
        /// </summary>
        internal const string AutoRotate                    = "AutoOrientation"        ;
        /// <summary>
        /// As with AutoRotate, the element name written in the XML differs from the constant's
        /// name.
        /// </summary>
        internal const string SpeedOptimization             = "FastOcr"                ;
        internal const string NumberingFormat               = "NumberingFormat"        ;
        internal const string Format                        = "Format"                 ;
        internal const string Count                         = "Count"                  ;
        internal const string Numbering                     = "Numbering"              ;
        internal const string Increment                     = "Increment"              ;
        internal const string PatternConfiguration          = "PatternConfiguration"   ;
        internal const string Source                        = "Source"                 ;
        internal const string Pattern                       = "Pattern"                ;
        internal const string MatchGroup                    = "MatchGroup"             ;
        internal const string MatchCase                     = "MatchCase"              ;
        internal const string Actions                       = "Actions"                ;
        internal const string StampType                     = "StampType"              ;
        internal const string Type                          = "Type"                   ;
        internal const string Text                          = "Text"                   ;
        internal const string Font                          = "Font"                   ;
        internal const string ImageLocation                 = "ImageLocation"          ;
        internal const string Alignment                     = "Alignment"              ;
        internal const string ShadeRegion                   = "ShadeRegion"            ;
        internal const string FillColor                     = "FillColor"              ;
        internal const string Token                         = "Token"                  ;
        internal const string Identification                = "Identification"        ;
        internal const string Orientation                   = "Orientation"           ;
        internal const string CharacterPreference           = "CharacterPreference"   ;
        internal const string ConfidenceLevel               = "ConfidenceLevel"       ;
        internal const string Minimum                       = "Minimum"               ;
        internal const string UseAverage                    = "UseAverage"            ;
        internal const string LineRetrieval                 = "LineRetrieval"         ;
        internal const string Page                          = "Page"                  ;
        internal const string ExecutablePath                = "ExecutablePath"        ;
        internal const string CommandLine                   = "CommandLine"           ;

        // engine proxy IDs
        internal const string KofaxCtrlProgID = "KSCAN.KscanCtrl.1";
        /// <summary>
        /// The constant above matches the string in the EngineInstalled attribute on one proxy,
        /// while the ProgIDs here match the strings that the proxy classes pass to ScannerProxy as
        /// literals, so these constants and those literals must be kept equal.
        /// </summary>
        internal const string UCProgID = "FileScanClient91.BPEngineEx.1";
        internal const string ScanConnectProgID = "ScanConnectClient91.BPEngineEx.1";
        internal const string KofaxProgID = "LFKofaxClient91.BPEngineEx.1";
        internal const string TWAINProgID = "LFTwainClient91.BPEngineEx.1";
        /// <summary>
        /// Both values begin with a backslash, so they fit string concatenation onto a directory
        /// that has no trailing separator; Path.Combine treats such a value as rooted and drops the
        /// first part.
        /// </summary>
        internal const string ScanConnectPath = "\\Obnevio\\Batch Processor\\ScanConnectClient91.exe";
        internal const string PixelFile = "\\PIXDFLTN.DLL";
        internal const string DeshadeType = "DeshadeType";

        // Universal Capture command IDS
        internal const string ScanShowSetup = "Scan.ShowSetup";
        /// <summary>
        /// ScanShowSetup and ScanShowOptions are the two items ScannerToolbar adds first, each
        /// followed by a separator.
        /// </summary>
        internal const string ScanShowOptions = "Scan.ShowOptions";
        internal const string ScanShowSettings = "Scan.ShowSettings";
        internal const string UCToolbar = "Universal Capture Toolbar";
        internal const string UCScanDirectory = "UC.ScanDirectory";
        internal const string UCScanDirectoryBrowse = "UC.ScanDirectoryBrowse";
        internal const string UCScanPageFilter = "UC.ScanPageFilter";

        // ScanConnect command IDS
        internal const string SCToolbar = "ScanConnect Toolbar";
        /// <summary>
        /// These toolbar and command IDs equal the literals ScanConnectProxy passes to
        /// ScannerToolbar; the command IDs become the CommandChoice IDs that GetComboBoxItem
        /// searches by.
        /// </summary>
        internal const string SCPaperSizes = "SC.PaperSizes";
        internal const string SCPaperSources = "SC.PaperSources";
        internal const string SCColorFormat = "SC.ColorFormat";

        // Kofax command IDS
        internal const string KofaxToolbar = "Kofax Toolbar";
        /// <summary>
        /// Equal to the literals the matching proxy passes to ScannerToolbar.
        /// </summary>
        internal const string KofaxPaperSizes = "Kofax.PaperSizes";
        internal const string KofaxPaperSources = "Kofax.PaperSources";
        internal const string KofaxColorFormat = "Kofax.ColorFormat";

        // Twain command IDS
        internal const string TWAINToolbar = "TWAIN Toolbar";
        /// <summary>
        /// Equal to the literals TWAINProxy passes to ScannerToolbar.
        /// </summary>
        internal const string TWAINPaperSizes = "TWAIN.PaperSizes";
        internal const string TWAINPaperSources = "TWAIN.PaperSources";
        internal const string TWAINColorFormat = "TWAIN.ColorFormat";

        // Wia command IDS
        internal const string WIAToolbar = "WIA Toolbar";
        internal const string WIAPaperSizes = "WIA.PaperSizes";
        internal const string WIAPaperSources = "WIA.PaperSources";
        internal const string WIAColorFormat = "WIA.ColorFormat";

        /// <summary>
        /// Resolves to "Obnevio.BatchProcessor.Processes.Resources". The embedded resource name
        /// must match exactly, or lookups throw MissingManifestResourceException. Field
        /// initializers run before the constructor body, so this is set when the ResourceManager is
        /// made.
        /// </summary>
        private string resourceClass = typeof(SR).Namespace + ".Resources";

        /// <summary>
        /// GetType().Assembly is the assembly that defines SR, which must carry the embedded
        /// resources; ResourceManager reads them on the first lookup, not here.
        /// </summary>
        private SR() {
            resources = new System.Resources.ResourceManager(resourceClass, GetType().Assembly);
        }
        /// <summary>
        /// Creates the single instance on first access.
        /// </summary>
        private static SR Instance {
            get {
                if (instance == null) {
                    instance = new SR();
                }
                return instance;
            }
        }

        /// <summary>
        /// Exposes the shared ResourceManager so callers can use overloads not wrapped here, such
        /// as lookups for a given culture.
        /// </summary>
        public static System.Resources.ResourceManager Resources {
            get {
                return Instance.resources;
            }
        }

        /// <summary>
        /// Returns null for an unknown name, as ResourceManager.GetObject does; the image
        /// attributes below use this for non-string resources.
        /// </summary>
        public static object GetObject(string name) {
            if (Instance == null) return null;
            return Instance.resources.GetObject(name);
        }
        /// <summary>
        /// Uses the current UI culture and returns null when the name is not found; a null name
        /// makes ResourceManager throw ArgumentNullException.
        /// </summary>
        public static string GetString(string name) {
            if (Instance == null) return null;
            return Instance.resources.GetString(name);
        }
    }


    //
    // ATTRIBUTES TO LOCALIZE THE METADATA: DisplayName, Description and Category, for components

    [AttributeUsage(AttributeTargets.All, AllowMultiple=false)]
    internal sealed class SRDisplayNameAttribute : DisplayNameAttribute {
        /// <summary>
        /// Set after the first lookup, so the resource is read once per attribute instance and its
        /// result, even null, is kept.
        /// </summary>
        private bool replaced;

        public SRDisplayNameAttribute (string stringId) : base(stringId) {
        }

        /// <summary>
        /// The base holds the resource ID until the first read, after which DisplayNameValue is
        /// overwritten with the localized text. Example: if the ID is missing from the resources,
        /// GetString returns null, and the display name stays null on later reads instead of
        /// falling back to the ID.
        /// </summary>
        public override string DisplayName {
            get {
                if (!replaced) {
                    DisplayNameValue = SR.GetString(base.DisplayName);
                    replaced = true;
                }

                return base.DisplayName;
            }
        }
    }
    
    [AttributeUsage(AttributeTargets.All, AllowMultiple=false)]
    internal sealed class SRDescriptionAttribute : DescriptionAttribute {
        private bool replaced;

        public SRDescriptionAttribute (string stringId) : base (stringId) {
        }

        /// <summary>
        /// Same one-time replacement as SRDisplayNameAttribute, applied to DescriptionValue.
        /// </summary>
        public override string Description {
            get {
                if (!replaced) {
                    DescriptionValue = SR.GetString(base.Description);
                    replaced = true;
                }

                return base.Description;
            }
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple=false)]
    internal sealed class SRCategoryAttribute : CategoryAttribute {
        /// <summary>
        /// The base CategoryAttribute calls GetLocalizedString once and keeps the original string
        /// when it returns null, so a missing ID shows the ID itself as the category, unlike the
        /// display name and description attributes.
        /// </summary>
        public SRCategoryAttribute (string stringId) : base(stringId) {
        }
        override protected string GetLocalizedString(string value) {
            return SR.GetString(value);
        }
    }

    /// <summary>
    /// Unlike the display name and description attributes, this runs the lookup on every read and
    /// caches nothing.
    /// </summary>
    internal sealed class SRInstructionsAttribute : InstructionsAttribute {
        public SRInstructionsAttribute(string id) : base(id) {}
        public override string Instructions {
            get {
                return SR.GetString(InstructionsValue);
            }
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRBitmapAttribute : BitmapAttribute {
        public SRBitmapAttribute(string id) : base(id) {}

        /// <summary>
        /// ResourceId is the ID given to the constructor; the base decides when to call this, and a
        /// missing resource gives null.
        /// </summary>
        protected override object GetObject() {
            return SR.GetObject(ResourceId);
        }
    }

    internal sealed class SRBeforeProcessImageAttribute : BeforeProcessImageAttribute {
        public SRBeforeProcessImageAttribute(string id) : base(id) { }

        /// <summary>
        /// Same lookup as SRBitmapAttribute, keyed by this attribute's ResourceId.
        /// </summary>
        protected override object GetObject() {
            return SR.GetObject(ResourceId);
        }
    }

    internal sealed class SREngineDialogHelpAttribute : EngineDialogHelpAttribute {
        public SREngineDialogHelpAttribute(EngineDialogs dialog) : base(dialog) { }

        /// <summary>
        /// Text, Example and Title are each looked up on every read, using the base value as the
        /// resource ID; a null base value makes GetString throw.
        /// </summary>
        public override string Text {
            get {
                return SR.GetString(base.Text);
            }
        }
        public override string Example {
            get {
                return SR.GetString(base.Example);
            }
        }
        public override string Title {
            get {
                return SR.GetString(base.Title);
            }
        }
        /// <summary>
        /// Passed through unchanged, because the link is not used as a resource ID and is not
        /// localized.
        /// </summary>
        public override string ExampleLink {
            get {
                return base.ExampleLink;
            }
            set {
                base.ExampleLink = value;
            }
        }
    }


    internal sealed class SRAfterProcessImageAttribute : AfterProcessImageAttribute {
        public SRAfterProcessImageAttribute(string id) : base(id) { }

        /// <summary>
        /// Same lookup as the other image attributes, repeated on each call to GetObject.
        /// </summary>
        protected override object GetObject() {
            return SR.GetObject(ResourceId);
        }
    }
}
