namespace Obnevio.QuickFields.Processes
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Obnevio.QuickFields.Processes.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string A {
            get {
                return ResourceManager.GetString("A", resourceCulture);
            }
        }

        public static string A0 {
            get {
                return ResourceManager.GetString("A0", resourceCulture);
            }
        }

        public static string A1 {
            get {
                return ResourceManager.GetString("A1", resourceCulture);
            }
        }

        public static string A2 {
            get {
                return ResourceManager.GetString("A2", resourceCulture);
            }
        }

        public static string A3 {
            get {
                return ResourceManager.GetString("A3", resourceCulture);
            }
        }

        public static string A4 {
            get {
                return ResourceManager.GetString("A4", resourceCulture);
            }
        }

        public static string A5 {
            get {
                return ResourceManager.GetString("A5", resourceCulture);
            }
        }

        public static string A6 {
            get {
                return ResourceManager.GetString("A6", resourceCulture);
            }
        }

        public static string ABBYYZoneOCRProcessDisplayName {
            get {
                return ResourceManager.GetString("ABBYYZoneOCRProcessDisplayName", resourceCulture);
            }
        }

        public static string ActionDisplayName {
            get {
                return ResourceManager.GetString("ActionDisplayName", resourceCulture);
            }
        }

        public static string ActionInstructions {
            get {
                return ResourceManager.GetString("ActionInstructions", resourceCulture);
            }
        }

        public static string AddConditionToGroup {
            get {
                return ResourceManager.GetString("AddConditionToGroup", resourceCulture);
            }
        }

        public static string AddCriterion {
            get {
                return ResourceManager.GetString("AddCriterion", resourceCulture);
            }
        }

        public static string AddGroupToGroup {
            get {
                return ResourceManager.GetString("AddGroupToGroup", resourceCulture);
            }
        }

        public static string AddNewCondition {
            get {
                return ResourceManager.GetString("AddNewCondition", resourceCulture);
            }
        }

        public static string AddNewDataSource {
            get {
                return ResourceManager.GetString("AddNewDataSource", resourceCulture);
            }
        }

        public static string AddNewDataSource_Tooltip {
            get {
                return ResourceManager.GetString("AddNewDataSource_Tooltip", resourceCulture);
            }
        }

        public static string AddNewGroup {
            get {
                return ResourceManager.GetString("AddNewGroup", resourceCulture);
            }
        }

        public static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }

        public static string AllLines {
            get {
                return ResourceManager.GetString("AllLines", resourceCulture);
            }
        }

        public static string AnchorRadiusHighDisplayName {
            get {
                return ResourceManager.GetString("AnchorRadiusHighDisplayName", resourceCulture);
            }
        }

        public static string AnchorRadiusMediumDisplayName {
            get {
                return ResourceManager.GetString("AnchorRadiusMediumDisplayName", resourceCulture);
            }
        }

        public static string AnchorRadiusNoneDisplayName {
            get {
                return ResourceManager.GetString("AnchorRadiusNoneDisplayName", resourceCulture);
            }
        }

        public static string AnchorRadiusSmallDisplayName {
            get {
                return ResourceManager.GetString("AnchorRadiusSmallDisplayName", resourceCulture);
            }
        }

        public static string AnchorRadiusSpecifiedDisplayName {
            get {
                return ResourceManager.GetString("AnchorRadiusSpecifiedDisplayName", resourceCulture);
            }
        }

        public static string AnchorRadiusWarning_Large {
            get {
                return ResourceManager.GetString("AnchorRadiusWarning_Large", resourceCulture);
            }
        }

        public static string AnchorRadiusWarning_Medium {
            get {
                return ResourceManager.GetString("AnchorRadiusWarning_Medium", resourceCulture);
            }
        }

        public static string AnchorRadiusWarning_Specified {
            get {
                return ResourceManager.GetString("AnchorRadiusWarning_Specified", resourceCulture);
            }
        }

        public static string And {
            get {
                return ResourceManager.GetString("And", resourceCulture);
            }
        }

        public static string AnnotationProtection {
            get {
                return ResourceManager.GetString("AnnotationProtection", resourceCulture);
            }
        }

        public static string AnnotationProtectionInstructions {
            get {
                return ResourceManager.GetString("AnnotationProtectionInstructions", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap Arrow {
            get {
                object obj = ResourceManager.GetObject("Arrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string AsciiConversionDisplayName {
            get {
                return ResourceManager.GetString("AsciiConversionDisplayName", resourceCulture);
            }
        }

        public static string AsciiConversionInstructions {
            get {
                return ResourceManager.GetString("AsciiConversionInstructions", resourceCulture);
            }
        }

        public static string AssignedTokens_ProcessNotFound {
            get {
                return ResourceManager.GetString("AssignedTokens_ProcessNotFound", resourceCulture);
            }
        }

        public static string AssignedTokens_Text {
            get {
                return ResourceManager.GetString("AssignedTokens_Text", resourceCulture);
            }
        }

        public static string AssignedTokens_Title {
            get {
                return ResourceManager.GetString("AssignedTokens_Title", resourceCulture);
            }
        }

        public static string AssignedTokens_TokenNameAlreadyExists {
            get {
                return ResourceManager.GetString("AssignedTokens_TokenNameAlreadyExists", resourceCulture);
            }
        }

        public static string AssignedTokens_TokenNameMustBeSpecified {
            get {
                return ResourceManager.GetString("AssignedTokens_TokenNameMustBeSpecified", resourceCulture);
            }
        }

        public static string AssignedTokens_TokenNotFound {
            get {
                return ResourceManager.GetString("AssignedTokens_TokenNotFound", resourceCulture);
            }
        }

        public static string AssignedTokensDisplayName {
            get {
                return ResourceManager.GetString("AssignedTokensDisplayName", resourceCulture);
            }
        }

        public static string AssignedTokensInstructions {
            get {
                return ResourceManager.GetString("AssignedTokensInstructions", resourceCulture);
            }
        }

        public static string AssignTag {
            get {
                return ResourceManager.GetString("AssignTag", resourceCulture);
            }
        }

        public static string AutoAnnotateAnnotationsDisplayName {
            get {
                return ResourceManager.GetString("AutoAnnotateAnnotationsDisplayName", resourceCulture);
            }
        }

        public static string AutoAnnotateAnnotationsInstructions {
            get {
                return ResourceManager.GetString("AutoAnnotateAnnotationsInstructions", resourceCulture);
            }
        }

        public static System.Drawing.Icon AutoAnnotateIcon {
            get {
                object obj = ResourceManager.GetObject("AutoAnnotateIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string AutoAnnotateProcessDesc {
            get {
                return ResourceManager.GetString("AutoAnnotateProcessDesc", resourceCulture);
            }
        }

        public static string AutoAnnotateProcessDisplayName {
            get {
                return ResourceManager.GetString("AutoAnnotateProcessDisplayName", resourceCulture);
            }
        }

        public static string AutoAnnotateTypeDisplayName {
            get {
                return ResourceManager.GetString("AutoAnnotateTypeDisplayName", resourceCulture);
            }
        }

        public static string AutoAnnotateTypeInstructions {
            get {
                return ResourceManager.GetString("AutoAnnotateTypeInstructions", resourceCulture);
            }
        }

        public static string AutoAnnotation_AddNewAnnotation {
            get {
                return ResourceManager.GetString("AutoAnnotation_AddNewAnnotation", resourceCulture);
            }
        }

        public static string AutoAnnotation_AnnotationTitle {
            get {
                return ResourceManager.GetString("AutoAnnotation_AnnotationTitle", resourceCulture);
            }
        }

        public static string AutoAnnotation_Description {
            get {
                return ResourceManager.GetString("AutoAnnotation_Description", resourceCulture);
            }
        }

        public static string AutoAnnotation_EditAnnotation {
            get {
                return ResourceManager.GetString("AutoAnnotation_EditAnnotation", resourceCulture);
            }
        }

        public static string AutoAnnotation_MatchCase {
            get {
                return ResourceManager.GetString("AutoAnnotation_MatchCase", resourceCulture);
            }
        }

        public static string AutoAnnotation_NewAnnotation {
            get {
                return ResourceManager.GetString("AutoAnnotation_NewAnnotation", resourceCulture);
            }
        }

        public static string AutoAnnotation_TextToAnnotate {
            get {
                return ResourceManager.GetString("AutoAnnotation_TextToAnnotate", resourceCulture);
            }
        }

        public static string AutoAnnotationErrorDisplayName {
            get {
                return ResourceManager.GetString("AutoAnnotationErrorDisplayName", resourceCulture);
            }
        }

        public static string AutoAnnotationErrorInstructions {
            get {
                return ResourceManager.GetString("AutoAnnotationErrorInstructions", resourceCulture);
            }
        }

        public static string AutoFindOMRProcessDesc {
            get {
                return ResourceManager.GetString("AutoFindOMRProcessDesc", resourceCulture);
            }
        }

        public static string AutoFindOMRProcessDisplayName {
            get {
                return ResourceManager.GetString("AutoFindOMRProcessDisplayName", resourceCulture);
            }
        }

        public static string AutoOMRGroupedTokenValueInstructions {
            get {
                return ResourceManager.GetString("AutoOMRGroupedTokenValueInstructions", resourceCulture);
            }
        }

        public static string AutoOMRGroupTokenFormat {
            get {
                return ResourceManager.GetString("AutoOMRGroupTokenFormat", resourceCulture);
            }
        }

        public static System.Drawing.Icon AutoOMRIcon {
            get {
                object obj = ResourceManager.GetObject("AutoOMRIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string AutoOMRNotGroupedTokenValueInstructions {
            get {
                return ResourceManager.GetString("AutoOMRNotGroupedTokenValueInstructions", resourceCulture);
            }
        }

        public static string AutoOMRZoneTokenFormat {
            get {
                return ResourceManager.GetString("AutoOMRZoneTokenFormat", resourceCulture);
            }
        }

        public static string B {
            get {
                return ResourceManager.GetString("B", resourceCulture);
            }
        }

        public static string B0 {
            get {
                return ResourceManager.GetString("B0", resourceCulture);
            }
        }

        public static string B1 {
            get {
                return ResourceManager.GetString("B1", resourceCulture);
            }
        }

        public static string B2 {
            get {
                return ResourceManager.GetString("B2", resourceCulture);
            }
        }

        public static string B3 {
            get {
                return ResourceManager.GetString("B3", resourceCulture);
            }
        }

        public static string B4 {
            get {
                return ResourceManager.GetString("B4", resourceCulture);
            }
        }

        public static string B5 {
            get {
                return ResourceManager.GetString("B5", resourceCulture);
            }
        }

        public static string BarcodeDirectionDisplayName {
            get {
                return ResourceManager.GetString("BarcodeDirectionDisplayName", resourceCulture);
            }
        }

        public static string BarcodeDirectionInstructions {
            get {
                return ResourceManager.GetString("BarcodeDirectionInstructions", resourceCulture);
            }
        }

        public static string BarcodeLengthLargeDisplayName {
            get {
                return ResourceManager.GetString("BarcodeLengthLargeDisplayName", resourceCulture);
            }
        }

        public static string BarcodeLengthMediumDisplayName {
            get {
                return ResourceManager.GetString("BarcodeLengthMediumDisplayName", resourceCulture);
            }
        }

        public static string BarcodeLengthSmallDisplayName {
            get {
                return ResourceManager.GetString("BarcodeLengthSmallDisplayName", resourceCulture);
            }
        }

        public static string BarcodeLengthSpecifiedDisplayName {
            get {
                return ResourceManager.GetString("BarcodeLengthSpecifiedDisplayName", resourceCulture);
            }
        }

        public static string BarcodeMinimumLengthDisplayName {
            get {
                return ResourceManager.GetString("BarcodeMinimumLengthDisplayName", resourceCulture);
            }
        }

        public static string BarcodeMinimumLengthInstructions {
            get {
                return ResourceManager.GetString("BarcodeMinimumLengthInstructions", resourceCulture);
            }
        }

        public static System.Drawing.Icon BarcodeProcess {
            get {
                object obj = ResourceManager.GetObject("BarcodeProcess", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string BarcodeProcessDesc {
            get {
                return ResourceManager.GetString("BarcodeProcessDesc", resourceCulture);
            }
        }

        public static string BarcodeProcessDisplayName {
            get {
                return ResourceManager.GetString("BarcodeProcessDisplayName", resourceCulture);
            }
        }

        public static string BarcodeRegionDisplayName {
            get {
                return ResourceManager.GetString("BarcodeRegionDisplayName", resourceCulture);
            }
        }

        public static string BarcodeRegionInstructions {
            get {
                return ResourceManager.GetString("BarcodeRegionInstructions", resourceCulture);
            }
        }

        public static string BarcodeTypeDisplayName {
            get {
                return ResourceManager.GetString("BarcodeTypeDisplayName", resourceCulture);
            }
        }

        public static string BarcodeTypeInstructions {
            get {
                return ResourceManager.GetString("BarcodeTypeInstructions", resourceCulture);
            }
        }

        public static string BarcodeZoneInstructions {
            get {
                return ResourceManager.GetString("BarcodeZoneInstructions", resourceCulture);
            }
        }

        public static string BatesCurrentToken {
            get {
                return ResourceManager.GetString("BatesCurrentToken", resourceCulture);
            }
        }

        public static string BatesFirstToken {
            get {
                return ResourceManager.GetString("BatesFirstToken", resourceCulture);
            }
        }

        public static string BatesFormatDisplayName {
            get {
                return ResourceManager.GetString("BatesFormatDisplayName", resourceCulture);
            }
        }

        public static string BatesIncrementDisplayName {
            get {
                return ResourceManager.GetString("BatesIncrementDisplayName", resourceCulture);
            }
        }

        public static string BatesIncrementInstructions {
            get {
                return ResourceManager.GetString("BatesIncrementInstructions", resourceCulture);
            }
        }

        public static string BatesLatestToken {
            get {
                return ResourceManager.GetString("BatesLatestToken", resourceCulture);
            }
        }

        public static string BatesNumberingDisplayName {
            get {
                return ResourceManager.GetString("BatesNumberingDisplayName", resourceCulture);
            }
        }

        public static string BatesNumberingInstructions {
            get {
                return ResourceManager.GetString("BatesNumberingInstructions", resourceCulture);
            }
        }

        public static string BatesNumberingProcessDesc {
            get {
                return ResourceManager.GetString("BatesNumberingProcessDesc", resourceCulture);
            }
        }

        public static string BatesNumberingProcessDisplayName {
            get {
                return ResourceManager.GetString("BatesNumberingProcessDisplayName", resourceCulture);
            }
        }

        public static System.Drawing.Icon BatesProcessIcon {
            get {
                object obj = ResourceManager.GetObject("BatesProcessIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string BlackAndWhiteConversion_Image {
            get {
                return ResourceManager.GetString("BlackAndWhiteConversion_Image", resourceCulture);
            }
        }

        public static string BlackAndWhiteConversion_Stamp {
            get {
                return ResourceManager.GetString("BlackAndWhiteConversion_Stamp", resourceCulture);
            }
        }

        public static string BlankFormNameError {
            get {
                return ResourceManager.GetString("BlankFormNameError", resourceCulture);
            }
        }

        public static System.Drawing.Icon BrowseFolderIcon {
            get {
                object obj = ResourceManager.GetObject("BrowseFolderIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Bitmap Bullet {
            get {
                object obj = ResourceManager.GetObject("Bullet", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string C {
            get {
                return ResourceManager.GetString("C", resourceCulture);
            }
        }

        public static string CancelSubwizardText {
            get {
                return ResourceManager.GetString("CancelSubwizardText", resourceCulture);
            }
        }

        public static string CharacterPreferenceDisplayName {
            get {
                return ResourceManager.GetString("CharacterPreferenceDisplayName", resourceCulture);
            }
        }

        public static string CharacterPreferenceInstructions {
            get {
                return ResourceManager.GetString("CharacterPreferenceInstructions", resourceCulture);
            }
        }

        public static string CharacterReconstructionDisplayName {
            get {
                return ResourceManager.GetString("CharacterReconstructionDisplayName", resourceCulture);
            }
        }

        public static string CharacterReconstructionInstructions {
            get {
                return ResourceManager.GetString("CharacterReconstructionInstructions", resourceCulture);
            }
        }

        public static string CharPreferenceLettersDisplayName {
            get {
                return ResourceManager.GetString("CharPreferenceLettersDisplayName", resourceCulture);
            }
        }

        public static string CharPreferenceNumbersDisplayName {
            get {
                return ResourceManager.GetString("CharPreferenceNumbersDisplayName", resourceCulture);
            }
        }

        public static string ChooseDocFilter {
            get {
                return ResourceManager.GetString("ChooseDocFilter", resourceCulture);
            }
        }

        public static string ChooseFieldsDialogTitle {
            get {
                return ResourceManager.GetString("ChooseFieldsDialogTitle", resourceCulture);
            }
        }

        public static string ChooseScanDirectory {
            get {
                return ResourceManager.GetString("ChooseScanDirectory", resourceCulture);
            }
        }

        public static string ChooseScanDirectoryBrowse {
            get {
                return ResourceManager.GetString("ChooseScanDirectoryBrowse", resourceCulture);
            }
        }

        public static string ChooseTemplateFilter {
            get {
                return ResourceManager.GetString("ChooseTemplateFilter", resourceCulture);
            }
        }

        public static string CleanupAlignmentColors {
            get {
                return ResourceManager.GetString("CleanupAlignmentColors", resourceCulture);
            }
        }

        public static string CleanupAlignmentDisplayName {
            get {
                return ResourceManager.GetString("CleanupAlignmentDisplayName", resourceCulture);
            }
        }

        public static string CleanupAlignmentInstructions {
            get {
                return ResourceManager.GetString("CleanupAlignmentInstructions", resourceCulture);
            }
        }

        public static string CleanupAlignmentLines {
            get {
                return ResourceManager.GetString("CleanupAlignmentLines", resourceCulture);
            }
        }

        public static string CleanupAlignmentLinesAndText {
            get {
                return ResourceManager.GetString("CleanupAlignmentLinesAndText", resourceCulture);
            }
        }

        public static string CleanupAlignmentNone {
            get {
                return ResourceManager.GetString("CleanupAlignmentNone", resourceCulture);
            }
        }

        public static string CleanupAlignmentSift {
            get {
                return ResourceManager.GetString("CleanupAlignmentSift", resourceCulture);
            }
        }

        public static string CleanupAlignmentStats {
            get {
                return ResourceManager.GetString("CleanupAlignmentStats", resourceCulture);
            }
        }

        public static string CleanupAlignmentText {
            get {
                return ResourceManager.GetString("CleanupAlignmentText", resourceCulture);
            }
        }

        public static string ClearIfNotFound {
            get {
                return ResourceManager.GetString("ClearIfNotFound", resourceCulture);
            }
        }

        public static string CodaBarDisplayName {
            get {
                return ResourceManager.GetString("CodaBarDisplayName", resourceCulture);
            }
        }

        public static string Code128DisplayName {
            get {
                return ResourceManager.GetString("Code128DisplayName", resourceCulture);
            }
        }

        public static string Code39DisplayName {
            get {
                return ResourceManager.GetString("Code39DisplayName", resourceCulture);
            }
        }

        public static string Code93DisplayName {
            get {
                return ResourceManager.GetString("Code93DisplayName", resourceCulture);
            }
        }

        public static string Color_Black {
            get {
                return ResourceManager.GetString("Color_Black", resourceCulture);
            }
        }

        public static string Color_Blue {
            get {
                return ResourceManager.GetString("Color_Blue", resourceCulture);
            }
        }

        public static string Color_Gray {
            get {
                return ResourceManager.GetString("Color_Gray", resourceCulture);
            }
        }

        public static string Color_Green {
            get {
                return ResourceManager.GetString("Color_Green", resourceCulture);
            }
        }

        public static string Color_LightBlue {
            get {
                return ResourceManager.GetString("Color_LightBlue", resourceCulture);
            }
        }

        public static string Color_Orange {
            get {
                return ResourceManager.GetString("Color_Orange", resourceCulture);
            }
        }

        public static string Color_Pink {
            get {
                return ResourceManager.GetString("Color_Pink", resourceCulture);
            }
        }

        public static string Color_Purple {
            get {
                return ResourceManager.GetString("Color_Purple", resourceCulture);
            }
        }

        public static string Color_Red {
            get {
                return ResourceManager.GetString("Color_Red", resourceCulture);
            }
        }

        public static string Color_Yellow {
            get {
                return ResourceManager.GetString("Color_Yellow", resourceCulture);
            }
        }

        public static string CommandLine {
            get {
                return ResourceManager.GetString("CommandLine", resourceCulture);
            }
        }

        public static System.Drawing.Icon ConditionalIcon {
            get {
                object obj = ResourceManager.GetObject("ConditionalIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string ConditionalIsSatisfiedToken {
            get {
                return ResourceManager.GetString("ConditionalIsSatisfiedToken", resourceCulture);
            }
        }

        public static string ConditionalProcess_ConditionEditorInstructions {
            get {
                return ResourceManager.GetString("ConditionalProcess_ConditionEditorInstructions", resourceCulture);
            }
        }

        public static string ConditionalProcessDesc {
            get {
                return ResourceManager.GetString("ConditionalProcessDesc", resourceCulture);
            }
        }

        public static string ConditionalProcessDisplayName {
            get {
                return ResourceManager.GetString("ConditionalProcessDisplayName", resourceCulture);
            }
        }

        public static string ConditionDisplayName {
            get {
                return ResourceManager.GetString("ConditionDisplayName", resourceCulture);
            }
        }

        public static string ConditionLabelFormat {
            get {
                return ResourceManager.GetString("ConditionLabelFormat", resourceCulture);
            }
        }

        public static string ConfidenceHighDisplayName {
            get {
                return ResourceManager.GetString("ConfidenceHighDisplayName", resourceCulture);
            }
        }

        public static string ConfidenceLevelDisplayName {
            get {
                return ResourceManager.GetString("ConfidenceLevelDisplayName", resourceCulture);
            }
        }

        public static string ConfidenceLevelInstructions {
            get {
                return ResourceManager.GetString("ConfidenceLevelInstructions", resourceCulture);
            }
        }

        public static string ConfidenceMediumDisplayName {
            get {
                return ResourceManager.GetString("ConfidenceMediumDisplayName", resourceCulture);
            }
        }

        public static string ConfidenceSmallDisplayName {
            get {
                return ResourceManager.GetString("ConfidenceSmallDisplayName", resourceCulture);
            }
        }

        public static string ConfidenceSpecifiedDisplayName {
            get {
                return ResourceManager.GetString("ConfidenceSpecifiedDisplayName", resourceCulture);
            }
        }

        public static string ConfigurationWizard {
            get {
                return ResourceManager.GetString("ConfigurationWizard", resourceCulture);
            }
        }

        public static string ConfigureThisDataSource {
            get {
                return ResourceManager.GetString("ConfigureThisDataSource", resourceCulture);
            }
        }

        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }

        public static string CopyFormat {
            get {
                return ResourceManager.GetString("CopyFormat", resourceCulture);
            }
        }

        public static System.Drawing.Icon CopyIcon {
            get {
                object obj = ResourceManager.GetObject("CopyIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Icon CopyMasterFormFromSampleImage {
            get {
                object obj = ResourceManager.GetObject("CopyMasterFormFromSampleImage", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string CountGroupTokenDisplayName {
            get {
                return ResourceManager.GetString("CountGroupTokenDisplayName", resourceCulture);
            }
        }

        public static string CountTokenName {
            get {
                return ResourceManager.GetString("CountTokenName", resourceCulture);
            }
        }

        public static string CountZoneTokenDisplayName {
            get {
                return ResourceManager.GetString("CountZoneTokenDisplayName", resourceCulture);
            }
        }

        public static string CreateToken_Action {
            get {
                return ResourceManager.GetString("CreateToken_Action", resourceCulture);
            }
        }

        public static string CreateToken_Appending {
            get {
                return ResourceManager.GetString("CreateToken_Appending", resourceCulture);
            }
        }

        public static string CreateToken_ConvertToExistingToken {
            get {
                return ResourceManager.GetString("CreateToken_ConvertToExistingToken", resourceCulture);
            }
        }

        public static string CreateToken_CreatingNew {
            get {
                return ResourceManager.GetString("CreateToken_CreatingNew", resourceCulture);
            }
        }

        public static string CreateToken_EditingItem {
            get {
                return ResourceManager.GetString("CreateToken_EditingItem", resourceCulture);
            }
        }

        public static string CreateToken_ModifyButtonText {
            get {
                return ResourceManager.GetString("CreateToken_ModifyButtonText", resourceCulture);
            }
        }

        public static string CreateToken_NewButtonText {
            get {
                return ResourceManager.GetString("CreateToken_NewButtonText", resourceCulture);
            }
        }

        public static string CreateToken_Overwriting {
            get {
                return ResourceManager.GetString("CreateToken_Overwriting", resourceCulture);
            }
        }

        public static string CreateToken_TokenTitle {
            get {
                return ResourceManager.GetString("CreateToken_TokenTitle", resourceCulture);
            }
        }

        public static string CreateToken_TokenValue {
            get {
                return ResourceManager.GetString("CreateToken_TokenValue", resourceCulture);
            }
        }

        public static string CriteriaDisplayName {
            get {
                return ResourceManager.GetString("CriteriaDisplayName", resourceCulture);
            }
        }

        public static string CustomProcess_FileFilter {
            get {
                return ResourceManager.GetString("CustomProcess_FileFilter", resourceCulture);
            }
        }

        public static string CustomProcess_LocationFileDisplayName {
            get {
                return ResourceManager.GetString("CustomProcess_LocationFileDisplayName", resourceCulture);
            }
        }

        public static string CustomProcess_LocationFileInstr {
            get {
                return ResourceManager.GetString("CustomProcess_LocationFileInstr", resourceCulture);
            }
        }

        public static string CustomProcessAnnotationFileDisplayName {
            get {
                return ResourceManager.GetString("CustomProcessAnnotationFileDisplayName", resourceCulture);
            }
        }

        public static string CustomProcessAnnotationFileInstructions {
            get {
                return ResourceManager.GetString("CustomProcessAnnotationFileInstructions", resourceCulture);
            }
        }

        public static string CustomProcessAnnotationFileToken {
            get {
                return ResourceManager.GetString("CustomProcessAnnotationFileToken", resourceCulture);
            }
        }

        public static string CustomProcessCmdLineDisplayName {
            get {
                return ResourceManager.GetString("CustomProcessCmdLineDisplayName", resourceCulture);
            }
        }

        public static string CustomProcessCmdLineInstructions {
            get {
                return ResourceManager.GetString("CustomProcessCmdLineInstructions", resourceCulture);
            }
        }

        public static string CustomProcessDesc {
            get {
                return ResourceManager.GetString("CustomProcessDesc", resourceCulture);
            }
        }

        public static string CustomProcessDisplayName {
            get {
                return ResourceManager.GetString("CustomProcessDisplayName", resourceCulture);
            }
        }

        public static string CustomProcessFileToken {
            get {
                return ResourceManager.GetString("CustomProcessFileToken", resourceCulture);
            }
        }

        public static System.Drawing.Icon CustomProcessIcon {
            get {
                object obj = ResourceManager.GetObject("CustomProcessIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string CustomProcessImageFileToken {
            get {
                return ResourceManager.GetString("CustomProcessImageFileToken", resourceCulture);
            }
        }

        public static string CustomProcessNewAnnotationFileToken {
            get {
                return ResourceManager.GetString("CustomProcessNewAnnotationFileToken", resourceCulture);
            }
        }

        public static string CustomProcessNewLocationFileToken {
            get {
                return ResourceManager.GetString("CustomProcessNewLocationFileToken", resourceCulture);
            }
        }

        public static string CustomProcessNewTextFileToken {
            get {
                return ResourceManager.GetString("CustomProcessNewTextFileToken", resourceCulture);
            }
        }

        public static string CustomProcessPagePathToken {
            get {
                return ResourceManager.GetString("CustomProcessPagePathToken", resourceCulture);
            }
        }

        public static string CustomProcessPageXMLToken {
            get {
                return ResourceManager.GetString("CustomProcessPageXMLToken", resourceCulture);
            }
        }

        public static string CustomProcessPathDisplayName {
            get {
                return ResourceManager.GetString("CustomProcessPathDisplayName", resourceCulture);
            }
        }

        public static string CustomProcessPathInstructions {
            get {
                return ResourceManager.GetString("CustomProcessPathInstructions", resourceCulture);
            }
        }

        public static string CustomProcessTextFileDisplayName {
            get {
                return ResourceManager.GetString("CustomProcessTextFileDisplayName", resourceCulture);
            }
        }

        public static string CustomProcessTextFileInstructions {
            get {
                return ResourceManager.GetString("CustomProcessTextFileInstructions", resourceCulture);
            }
        }

        public static string CustomProcessTextFileToken {
            get {
                return ResourceManager.GetString("CustomProcessTextFileToken", resourceCulture);
            }
        }

        public static string Cut {
            get {
                return ResourceManager.GetString("Cut", resourceCulture);
            }
        }

        public static System.Drawing.Icon CutIcon {
            get {
                object obj = ResourceManager.GetObject("CutIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string D {
            get {
                return ResourceManager.GetString("D", resourceCulture);
            }
        }

        public static string DataInputField_Text {
            get {
                return ResourceManager.GetString("DataInputField_Text", resourceCulture);
            }
        }

        public static string DatamatrixDisplayName {
            get {
                return ResourceManager.GetString("DatamatrixDisplayName", resourceCulture);
            }
        }

        public static string DataProcessColumnTokenPrefix {
            get {
                return ResourceManager.GetString("DataProcessColumnTokenPrefix", resourceCulture);
            }
        }

        public static string DataProcessFieldsTokenFormat {
            get {
                return ResourceManager.GetString("DataProcessFieldsTokenFormat", resourceCulture);
            }
        }

        public static string DataRevisionOptionsTab_DisplayName {
            get {
                return ResourceManager.GetString("DataRevisionOptionsTab_DisplayName", resourceCulture);
            }
        }

        public static string DataSourceProperty_Finish {
            get {
                return ResourceManager.GetString("DataSourceProperty_Finish", resourceCulture);
            }
        }

        public static string DataSourceProperty_Next {
            get {
                return ResourceManager.GetString("DataSourceProperty_Next", resourceCulture);
            }
        }

        public static string DataSourceProperty_Previous {
            get {
                return ResourceManager.GetString("DataSourceProperty_Previous", resourceCulture);
            }
        }

        public static string DataSourceProperty_Skip {
            get {
                return ResourceManager.GetString("DataSourceProperty_Skip", resourceCulture);
            }
        }

        public static string DataSourceProperty_Wizard {
            get {
                return ResourceManager.GetString("DataSourceProperty_Wizard", resourceCulture);
            }
        }

        public static System.Drawing.Icon DataSourceTab {
            get {
                object obj = ResourceManager.GetObject("DataSourceTab", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string DateCreated {
            get {
                return ResourceManager.GetString("DateCreated", resourceCulture);
            }
        }

        public static string DateModified {
            get {
                return ResourceManager.GetString("DateModified", resourceCulture);
            }
        }

        public static System.Drawing.Icon DatePicker {
            get {
                object obj = ResourceManager.GetObject("DatePicker", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string DefaultBarcodeZoneName {
            get {
                return ResourceManager.GetString("DefaultBarcodeZoneName", resourceCulture);
            }
        }

        public static System.Drawing.Icon DefaultInputFieldVerbIcon {
            get {
                object obj = ResourceManager.GetObject("DefaultInputFieldVerbIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string DefaultMasterFormName {
            get {
                return ResourceManager.GetString("DefaultMasterFormName", resourceCulture);
            }
        }

        public static string DefaultOMRZoneName {
            get {
                return ResourceManager.GetString("DefaultOMRZoneName", resourceCulture);
            }
        }

        public static string DefaultStickyNoteSummary {
            get {
                return ResourceManager.GetString("DefaultStickyNoteSummary", resourceCulture);
            }
        }

        public static string DefaultTextBoxSummary {
            get {
                return ResourceManager.GetString("DefaultTextBoxSummary", resourceCulture);
            }
        }

        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }

        public static System.Drawing.Icon DeleteIcon {
            get {
                object obj = ResourceManager.GetObject("DeleteIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string DeleteRevisionProcessPrompt {
            get {
                return ResourceManager.GetString("DeleteRevisionProcessPrompt", resourceCulture);
            }
        }

        public static string DeleteRevisionProcessPromptName {
            get {
                return ResourceManager.GetString("DeleteRevisionProcessPromptName", resourceCulture);
            }
        }

        public static string DeleteThisDataSource {
            get {
                return ResourceManager.GetString("DeleteThisDataSource", resourceCulture);
            }
        }

        public static string DeleteThisProcess {
            get {
                return ResourceManager.GetString("DeleteThisProcess", resourceCulture);
            }
        }

        public static string DocFilterLabel {
            get {
                return ResourceManager.GetString("DocFilterLabel", resourceCulture);
            }
        }

        public static string Document {
            get {
                return ResourceManager.GetString("Document", resourceCulture);
            }
        }

        public static string DocumentShortcut {
            get {
                return ResourceManager.GetString("DocumentShortcut", resourceCulture);
            }
        }

        public static string DoubleLetter {
            get {
                return ResourceManager.GetString("DoubleLetter", resourceCulture);
            }
        }

        public static System.Drawing.Icon DownArrow {
            get {
                object obj = ResourceManager.GetObject("DownArrow", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string E {
            get {
                return ResourceManager.GetString("E", resourceCulture);
            }
        }

        public static string EAN13DisplayName {
            get {
                return ResourceManager.GetString("EAN13DisplayName", resourceCulture);
            }
        }

        public static string EAN8DisplayName {
            get {
                return ResourceManager.GetString("EAN8DisplayName", resourceCulture);
            }
        }

        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }

        public static string EditCriterion {
            get {
                return ResourceManager.GetString("EditCriterion", resourceCulture);
            }
        }

        public static System.Drawing.Icon EditIcon {
            get {
                object obj = ResourceManager.GetObject("EditIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string EDoc {
            get {
                return ResourceManager.GetString("EDoc", resourceCulture);
            }
        }

        public static string EDocShortcut {
            get {
                return ResourceManager.GetString("EDocShortcut", resourceCulture);
            }
        }

        public static string EitherOrientation {
            get {
                return ResourceManager.GetString("EitherOrientation", resourceCulture);
            }
        }

        public static string EnhancementsCategory {
            get {
                return ResourceManager.GetString("EnhancementsCategory", resourceCulture);
            }
        }

        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        public static System.Drawing.Icon ErrorGeneratingThumbnail {
            get {
                object obj = ResourceManager.GetObject("ErrorGeneratingThumbnail", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Bitmap ErrorIcon {
            get {
                object obj = ResourceManager.GetObject("ErrorIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string ExecutablePath {
            get {
                return ResourceManager.GetString("ExecutablePath", resourceCulture);
            }
        }

        public static string False {
            get {
                return ResourceManager.GetString("False", resourceCulture);
            }
        }

        public static string FieldCustomTokenName {
            get {
                return ResourceManager.GetString("FieldCustomTokenName", resourceCulture);
            }
        }

        public static string FieldDoesntExist {
            get {
                return ResourceManager.GetString("FieldDoesntExist", resourceCulture);
            }
        }

        public static string FieldsCustomTokenName {
            get {
                return ResourceManager.GetString("FieldsCustomTokenName", resourceCulture);
            }
        }

        public static string FieldsSubmenuName {
            get {
                return ResourceManager.GetString("FieldsSubmenuName", resourceCulture);
            }
        }

        public static string FieldVerfication_LogUnverified {
            get {
                return ResourceManager.GetString("FieldVerfication_LogUnverified", resourceCulture);
            }
        }

        public static string FieldVerfication_LogVerified {
            get {
                return ResourceManager.GetString("FieldVerfication_LogVerified", resourceCulture);
            }
        }

        public static string FieldVerfication_UnverifiedMessage {
            get {
                return ResourceManager.GetString("FieldVerfication_UnverifiedMessage", resourceCulture);
            }
        }

        public static string FieldVerification_VerifiedMessage {
            get {
                return ResourceManager.GetString("FieldVerification_VerifiedMessage", resourceCulture);
            }
        }

        public static string FileExtensionToken {
            get {
                return ResourceManager.GetString("FileExtensionToken", resourceCulture);
            }
        }

        public static string FileFilter_AllFiles {
            get {
                return ResourceManager.GetString("FileFilter_AllFiles", resourceCulture);
            }
        }

        public static string FileFilter_Annotations {
            get {
                return ResourceManager.GetString("FileFilter_Annotations", resourceCulture);
            }
        }

        public static string FileFilter_Locations {
            get {
                return ResourceManager.GetString("FileFilter_Locations", resourceCulture);
            }
        }

        public static string FileFilter_Text {
            get {
                return ResourceManager.GetString("FileFilter_Text", resourceCulture);
            }
        }

        public static string FindCheckboxesMissing {
            get {
                return ResourceManager.GetString("FindCheckboxesMissing", resourceCulture);
            }
        }

        public static string FindRegionsWizardReturn {
            get {
                return ResourceManager.GetString("FindRegionsWizardReturn", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap Finish {
            get {
                object obj = ResourceManager.GetObject("Finish", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Icon FixedAnnotationIcon {
            get {
                object obj = ResourceManager.GetObject("FixedAnnotationIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string FixedAnnotationProcessDesc {
            get {
                return ResourceManager.GetString("FixedAnnotationProcessDesc", resourceCulture);
            }
        }

        public static string FixedAnnotationProcessDisplayName {
            get {
                return ResourceManager.GetString("FixedAnnotationProcessDisplayName", resourceCulture);
            }
        }

        public static string FixedAnnotationRegionDisplayName {
            get {
                return ResourceManager.GetString("FixedAnnotationRegionDisplayName", resourceCulture);
            }
        }

        public static string FixedAnnotationRegionInstructions {
            get {
                return ResourceManager.GetString("FixedAnnotationRegionInstructions", resourceCulture);
            }
        }

        public static string FixedAnnotationTypeDisplayName {
            get {
                return ResourceManager.GetString("FixedAnnotationTypeDisplayName", resourceCulture);
            }
        }

        public static string FixedAnnotationTypeInstructions {
            get {
                return ResourceManager.GetString("FixedAnnotationTypeInstructions", resourceCulture);
            }
        }

        public static string FolderFilterLabel {
            get {
                return ResourceManager.GetString("FolderFilterLabel", resourceCulture);
            }
        }

        public static string FormDropOutProcessDisplayName {
            get {
                return ResourceManager.GetString("FormDropOutProcessDisplayName", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap FormExtractionAfterImage {
            get {
                object obj = ResourceManager.GetObject("FormExtractionAfterImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap FormExtractionBeforeImage {
            get {
                object obj = ResourceManager.GetObject("FormExtractionBeforeImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Icon FormExtractionIcon {
            get {
                object obj = ResourceManager.GetObject("FormExtractionIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string FormExtractionProcessDesc {
            get {
                return ResourceManager.GetString("FormExtractionProcessDesc", resourceCulture);
            }
        }

        public static string FormExtractionProcessDisplayName {
            get {
                return ResourceManager.GetString("FormExtractionProcessDisplayName", resourceCulture);
            }
        }

        public static string FormIDConfidenceHighDisplayName {
            get {
                return ResourceManager.GetString("FormIDConfidenceHighDisplayName", resourceCulture);
            }
        }

        public static string FormIDConfidenceMediumDisplayName {
            get {
                return ResourceManager.GetString("FormIDConfidenceMediumDisplayName", resourceCulture);
            }
        }

        public static string FormIDConfidenceSmallDisplayName {
            get {
                return ResourceManager.GetString("FormIDConfidenceSmallDisplayName", resourceCulture);
            }
        }

        public static string FormIDEditMasterFormWizardName {
            get {
                return ResourceManager.GetString("FormIDEditMasterFormWizardName", resourceCulture);
            }
        }

        public static System.Drawing.Icon FormIdentificationIcon {
            get {
                object obj = ResourceManager.GetObject("FormIdentificationIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string FormIdentificationProcessDesc {
            get {
                return ResourceManager.GetString("FormIdentificationProcessDesc", resourceCulture);
            }
        }

        public static string FormIdentificationProcessDisplayName {
            get {
                return ResourceManager.GetString("FormIdentificationProcessDisplayName", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap FormRegistrationAfterImage {
            get {
                object obj = ResourceManager.GetObject("FormRegistrationAfterImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap FormRegistrationBeforeImage {
            get {
                object obj = ResourceManager.GetObject("FormRegistrationBeforeImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Icon FormRegistrationIcon {
            get {
                object obj = ResourceManager.GetObject("FormRegistrationIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string FormRegistrationProcessDesc {
            get {
                return ResourceManager.GetString("FormRegistrationProcessDesc", resourceCulture);
            }
        }

        public static string FormRegistrationProcessDisplayName {
            get {
                return ResourceManager.GetString("FormRegistrationProcessDisplayName", resourceCulture);
            }
        }

        public static string FormsProcessingCategory {
            get {
                return ResourceManager.GetString("FormsProcessingCategory", resourceCulture);
            }
        }

        public static string GeneralInfoDisplayName {
            get {
                return ResourceManager.GetString("GeneralInfoDisplayName", resourceCulture);
            }
        }

        public static string Generating {
            get {
                return ResourceManager.GetString("Generating", resourceCulture);
            }
        }

        public static System.Drawing.Icon GeneratingThumbnail {
            get {
                object obj = ResourceManager.GetObject("GeneratingThumbnail", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string GetProcessValues {
            get {
                return ResourceManager.GetString("GetProcessValues", resourceCulture);
            }
        }

        public static string Global {
            get {
                return ResourceManager.GetString("Global", resourceCulture);
            }
        }

        public static string GroupNumberFormat {
            get {
                return ResourceManager.GetString("GroupNumberFormat", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap HorizontalBarcode {
            get {
                object obj = ResourceManager.GetObject("HorizontalBarcode", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string HorizontalDisplayName {
            get {
                return ResourceManager.GetString("HorizontalDisplayName", resourceCulture);
            }
        }

        public static string I2Of5DisplayName {
            get {
                return ResourceManager.GetString("I2Of5DisplayName", resourceCulture);
            }
        }

        public static string IdConditionDescription {
            get {
                return ResourceManager.GetString("IdConditionDescription", resourceCulture);
            }
        }

        public static string IdConditionDisplayName {
            get {
                return ResourceManager.GetString("IdConditionDisplayName", resourceCulture);
            }
        }

        public static string IdentificationsCategory {
            get {
                return ResourceManager.GetString("IdentificationsCategory", resourceCulture);
            }
        }

        public static System.Drawing.Icon ImportMasterFormImage {
            get {
                object obj = ResourceManager.GetObject("ImportMasterFormImage", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string IndexCharRangeFormat {
            get {
                return ResourceManager.GetString("IndexCharRangeFormat", resourceCulture);
            }
        }

        public static string InsertCondition {
            get {
                return ResourceManager.GetString("InsertCondition", resourceCulture);
            }
        }

        public static string InsertGroup {
            get {
                return ResourceManager.GetString("InsertGroup", resourceCulture);
            }
        }

        public static string InvalidImageFormat {
            get {
                return ResourceManager.GetString("InvalidImageFormat", resourceCulture);
            }
        }

        public static string InvalidName {
            get {
                return ResourceManager.GetString("InvalidName", resourceCulture);
            }
        }

        public static string LandscapeOrientation {
            get {
                return ResourceManager.GetString("LandscapeOrientation", resourceCulture);
            }
        }

        public static string LanguageDisplayName {
            get {
                return ResourceManager.GetString("LanguageDisplayName", resourceCulture);
            }
        }

        public static string LanguageInstructions {
            get {
                return ResourceManager.GetString("LanguageInstructions", resourceCulture);
            }
        }

        public static string Legal {
            get {
                return ResourceManager.GetString("Legal", resourceCulture);
            }
        }

        public static string Letter {
            get {
                return ResourceManager.GetString("Letter", resourceCulture);
            }
        }

        public static string SELDEVEX {
            get {
                return ResourceManager.GetString("SELDEVEX", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap SELDEVEX_Action {
            get {
                object obj = ResourceManager.GetObject("SELDEVEX_Action", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string SELDEVEX_CaseInsensitiveAccentInsensitive {
            get {
                return ResourceManager.GetString("SELDEVEX_CaseInsensitiveAccentInsensitive", resourceCulture);
            }
        }

        public static string SELDEVEX_CaseInsensitiveAccentSensitive {
            get {
                return ResourceManager.GetString("SELDEVEX_CaseInsensitiveAccentSensitive", resourceCulture);
            }
        }

        public static string SELDEVEX_CaseSensitiveAccentSensitive {
            get {
                return ResourceManager.GetString("SELDEVEX_CaseSensitiveAccentSensitive", resourceCulture);
            }
        }

        public static string SELDEVEX_DefaultCaseAccentSensitivity {
            get {
                return ResourceManager.GetString("SELDEVEX_DefaultCaseAccentSensitivity", resourceCulture);
            }
        }

        public static string SELDEVEX_Description {
            get {
                return ResourceManager.GetString("SELDEVEX_Description", resourceCulture);
            }
        }

        public static string SELDEVEX_DiscardChangesConfirmation {
            get {
                return ResourceManager.GetString("SELDEVEX_DiscardChangesConfirmation", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_All {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_All", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_AllDocs_DocShortcuts {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_AllDocs_DocShortcuts", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_AllDocs_EDocShortcuts {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_AllDocs_EDocShortcuts", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_AllDocs_NoShortcuts {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_AllDocs_NoShortcuts", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_Docs {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_Docs", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_Docs_DocShortcuts {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_Docs_DocShortcuts", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_Docs_EDocShortcuts {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_Docs_EDocShortcuts", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_Docs_NoShortcuts {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_Docs_NoShortcuts", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_EDocs {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_EDocs", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_EDocs_DocShortcuts {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_EDocs_DocShortcuts", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_EDocs_EDocShortcuts {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_EDocs_EDocShortcuts", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_EDocs_NoShortcuts {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_EDocs_NoShortcuts", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_NoDocs {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_NoDocs", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_NoDocs_DocShortcuts {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_NoDocs_DocShortcuts", resourceCulture);
            }
        }

        public static string SELDEVEX_EntryTypes_NoDocs_EDocShortcuts {
            get {
                return ResourceManager.GetString("SELDEVEX_EntryTypes_NoDocs_EDocShortcuts", resourceCulture);
            }
        }

        public static string SELDEVEX_FieldNotFound {
            get {
                return ResourceManager.GetString("SELDEVEX_FieldNotFound", resourceCulture);
            }
        }

        public static string SELDEVEX_Fields {
            get {
                return ResourceManager.GetString("SELDEVEX_Fields", resourceCulture);
            }
        }

        public static string SELDEVEX_FieldsDontExist {
            get {
                return ResourceManager.GetString("SELDEVEX_FieldsDontExist", resourceCulture);
            }
        }

        public static string SELDEVEX_FieldValueNotSet {
            get {
                return ResourceManager.GetString("SELDEVEX_FieldValueNotSet", resourceCulture);
            }
        }

        public static string SELDEVEX_Filter_FieldNotFound {
            get {
                return ResourceManager.GetString("SELDEVEX_Filter_FieldNotFound", resourceCulture);
            }
        }

        public static string SELDEVEX_Filter_InvalidPath {
            get {
                return ResourceManager.GetString("SELDEVEX_Filter_InvalidPath", resourceCulture);
            }
        }

        public static string SELDEVEX_Filter_OperatorNotSupported {
            get {
                return ResourceManager.GetString("SELDEVEX_Filter_OperatorNotSupported", resourceCulture);
            }
        }

        public static string SELDEVEX_Filter_PathIsEmpty {
            get {
                return ResourceManager.GetString("SELDEVEX_Filter_PathIsEmpty", resourceCulture);
            }
        }

        public static string SELDEVEX_Filter_PathIsRoot {
            get {
                return ResourceManager.GetString("SELDEVEX_Filter_PathIsRoot", resourceCulture);
            }
        }

        public static string SELDEVEX_Filter_SaveSearchDialog {
            get {
                return ResourceManager.GetString("SELDEVEX_Filter_SaveSearchDialog", resourceCulture);
            }
        }

        public static string SELDEVEX_Filter_SaveSearchInstructions {
            get {
                return ResourceManager.GetString("SELDEVEX_Filter_SaveSearchInstructions", resourceCulture);
            }
        }

        public static string SELDEVEX_Filter_TagNotFound {
            get {
                return ResourceManager.GetString("SELDEVEX_Filter_TagNotFound", resourceCulture);
            }
        }

        public static string SELDEVEX_FilterByFields {
            get {
                return ResourceManager.GetString("SELDEVEX_FilterByFields", resourceCulture);
            }
        }

        public static string SELDEVEX_FilterByName {
            get {
                return ResourceManager.GetString("SELDEVEX_FilterByName", resourceCulture);
            }
        }

        public static string SELDEVEX_FilterByPath {
            get {
                return ResourceManager.GetString("SELDEVEX_FilterByPath", resourceCulture);
            }
        }

        public static string SELDEVEX_FilterByTags {
            get {
                return ResourceManager.GetString("SELDEVEX_FilterByTags", resourceCulture);
            }
        }

        public static string SELDEVEX_FilterByTemplate {
            get {
                return ResourceManager.GetString("SELDEVEX_FilterByTemplate", resourceCulture);
            }
        }

        public static string SELDEVEX_FilterByType {
            get {
                return ResourceManager.GetString("SELDEVEX_FilterByType", resourceCulture);
            }
        }

        public static string SELDEVEX_LoadingField {
            get {
                return ResourceManager.GetString("SELDEVEX_LoadingField", resourceCulture);
            }
        }

        public static string SELDEVEX_LoadingTag {
            get {
                return ResourceManager.GetString("SELDEVEX_LoadingTag", resourceCulture);
            }
        }

        public static string SELDEVEX_NeedBothFieldValues {
            get {
                return ResourceManager.GetString("SELDEVEX_NeedBothFieldValues", resourceCulture);
            }
        }

        public static string SELDEVEX_NoFields {
            get {
                return ResourceManager.GetString("SELDEVEX_NoFields", resourceCulture);
            }
        }

        public static string SELDEVEX_NoFieldValue {
            get {
                return ResourceManager.GetString("SELDEVEX_NoFieldValue", resourceCulture);
            }
        }

        public static string SELDEVEX_NoFieldValues {
            get {
                return ResourceManager.GetString("SELDEVEX_NoFieldValues", resourceCulture);
            }
        }

        public static string SELDEVEX_NoTags {
            get {
                return ResourceManager.GetString("SELDEVEX_NoTags", resourceCulture);
            }
        }

        public static string SELDEVEX_NoTemplateSelected {
            get {
                return ResourceManager.GetString("SELDEVEX_NoTemplateSelected", resourceCulture);
            }
        }

        public static string SELDEVEX_PDFCannotBeDiscarded {
            get {
                return ResourceManager.GetString("SELDEVEX_PDFCannotBeDiscarded", resourceCulture);
            }
        }

        public static string SELDEVEX_PDFMustBeDiscarded {
            get {
                return ResourceManager.GetString("SELDEVEX_PDFMustBeDiscarded", resourceCulture);
            }
        }

        public static string SELDEVEX_PostProcessing_DefaultTagComment {
            get {
                return ResourceManager.GetString("SELDEVEX_PostProcessing_DefaultTagComment", resourceCulture);
            }
        }

        public static string SELDEVEX_RemovedTagsFormat {
            get {
                return ResourceManager.GetString("SELDEVEX_RemovedTagsFormat", resourceCulture);
            }
        }

        public static string SELDEVEX_SearchByField {
            get {
                return ResourceManager.GetString("SELDEVEX_SearchByField", resourceCulture);
            }
        }

        public static string SELDEVEX_SearchByTemplate {
            get {
                return ResourceManager.GetString("SELDEVEX_SearchByTemplate", resourceCulture);
            }
        }

        public static string SELDEVEX_StillLoadingFields {
            get {
                return ResourceManager.GetString("SELDEVEX_StillLoadingFields", resourceCulture);
            }
        }

        public static string SELDEVEX_StillLoadingFields_Validation {
            get {
                return ResourceManager.GetString("SELDEVEX_StillLoadingFields_Validation", resourceCulture);
            }
        }

        public static string SELDEVEX_StillLoadingTags {
            get {
                return ResourceManager.GetString("SELDEVEX_StillLoadingTags", resourceCulture);
            }
        }

        public static string SELDEVEX_StillLoadingTags_Validation {
            get {
                return ResourceManager.GetString("SELDEVEX_StillLoadingTags_Validation", resourceCulture);
            }
        }

        public static string SELDEVEX_StillLoadingTemplates {
            get {
                return ResourceManager.GetString("SELDEVEX_StillLoadingTemplates", resourceCulture);
            }
        }

        public static string SELDEVEX_StillLoadingTemplates_Validation {
            get {
                return ResourceManager.GetString("SELDEVEX_StillLoadingTemplates_Validation", resourceCulture);
            }
        }

        public static string SELDEVEX_TagFilterNotConfigured {
            get {
                return ResourceManager.GetString("SELDEVEX_TagFilterNotConfigured", resourceCulture);
            }
        }

        public static string SELDEVEX_TagIsNotSet {
            get {
                return ResourceManager.GetString("SELDEVEX_TagIsNotSet", resourceCulture);
            }
        }

        public static string SELDEVEX_TagIsSet {
            get {
                return ResourceManager.GetString("SELDEVEX_TagIsSet", resourceCulture);
            }
        }

        public static string SELDEVEX_TagNotFound {
            get {
                return ResourceManager.GetString("SELDEVEX_TagNotFound", resourceCulture);
            }
        }

        public static string SELDEVEX_Tags {
            get {
                return ResourceManager.GetString("SELDEVEX_Tags", resourceCulture);
            }
        }

        public static string SELDEVEX_TagsDontExist {
            get {
                return ResourceManager.GetString("SELDEVEX_TagsDontExist", resourceCulture);
            }
        }

        public static string SELDEVEX_WaitingForFields {
            get {
                return ResourceManager.GetString("SELDEVEX_WaitingForFields", resourceCulture);
            }
        }

        public static string SELDEVEX_WaitingForTags {
            get {
                return ResourceManager.GetString("SELDEVEX_WaitingForTags", resourceCulture);
            }
        }

        public static string SELDEVEX_Wildcard_Any {
            get {
                return ResourceManager.GetString("SELDEVEX_Wildcard_Any", resourceCulture);
            }
        }

        public static string SELDEVEX_Wildcard_NotRange {
            get {
                return ResourceManager.GetString("SELDEVEX_Wildcard_NotRange", resourceCulture);
            }
        }

        public static string SELDEVEX_Wildcard_One {
            get {
                return ResourceManager.GetString("SELDEVEX_Wildcard_One", resourceCulture);
            }
        }

        public static string SELDEVEX_Wildcard_Range {
            get {
                return ResourceManager.GetString("SELDEVEX_Wildcard_Range", resourceCulture);
            }
        }

        public static string SELDEVEX_Wildcards {
            get {
                return ResourceManager.GetString("SELDEVEX_Wildcards", resourceCulture);
            }
        }

        public static string SELDEVEXComputerToken {
            get {
                return ResourceManager.GetString("SELDEVEXComputerToken", resourceCulture);
            }
        }

        public static string SELDEVEXDateTimeToken {
            get {
                return ResourceManager.GetString("SELDEVEXDateTimeToken", resourceCulture);
            }
        }

        public static string SELDEVEXDateToken {
            get {
                return ResourceManager.GetString("SELDEVEXDateToken", resourceCulture);
            }
        }

        public static string SELDEVEXMovePathEmpty {
            get {
                return ResourceManager.GetString("SELDEVEXMovePathEmpty", resourceCulture);
            }
        }

        public static string SELDEVEXNameToken {
            get {
                return ResourceManager.GetString("SELDEVEXNameToken", resourceCulture);
            }
        }

        public static string SELDEVEXNoTypes {
            get {
                return ResourceManager.GetString("SELDEVEXNoTypes", resourceCulture);
            }
        }

        public static string SELDEVEXPage_Conection_Desc {
            get {
                return ResourceManager.GetString("SELDEVEXPage_Conection_Desc", resourceCulture);
            }
        }

        public static string SELDEVEXPage_DocumentContent_Desc {
            get {
                return ResourceManager.GetString("SELDEVEXPage_DocumentContent_Desc", resourceCulture);
            }
        }

        public static string SELDEVEXPage_PostProcessing_Desc {
            get {
                return ResourceManager.GetString("SELDEVEXPage_PostProcessing_Desc", resourceCulture);
            }
        }

        public static string SELDEVEXPage_RetrievalLimits_Desc {
            get {
                return ResourceManager.GetString("SELDEVEXPage_RetrievalLimits_Desc", resourceCulture);
            }
        }

        public static string SELDEVEXPage_RetrieveEntries_Desc {
            get {
                return ResourceManager.GetString("SELDEVEXPage_RetrieveEntries_Desc", resourceCulture);
            }
        }

        public static string SELDEVEXPathToken {
            get {
                return ResourceManager.GetString("SELDEVEXPathToken", resourceCulture);
            }
        }

        public static string SELDEVEXSearchEmpty {
            get {
                return ResourceManager.GetString("SELDEVEXSearchEmpty", resourceCulture);
            }
        }

        public static string SELDEVEXSourcePathToken {
            get {
                return ResourceManager.GetString("SELDEVEXSourcePathToken", resourceCulture);
            }
        }

        public static string SELDEVEXTagFilterText {
            get {
                return ResourceManager.GetString("SELDEVEXTagFilterText", resourceCulture);
            }
        }

        public static string SELDEVEXTemplateNameToken {
            get {
                return ResourceManager.GetString("SELDEVEXTemplateNameToken", resourceCulture);
            }
        }

        public static string SELDEVEXTimeToken {
            get {
                return ResourceManager.GetString("SELDEVEXTimeToken", resourceCulture);
            }
        }

        public static string SELDEVEXToolbarNoTemplate {
            get {
                return ResourceManager.GetString("SELDEVEXToolbarNoTemplate", resourceCulture);
            }
        }

        public static string SELDEVEXUserToken {
            get {
                return ResourceManager.GetString("SELDEVEXUserToken", resourceCulture);
            }
        }

        public static string Line {
            get {
                return ResourceManager.GetString("Line", resourceCulture);
            }
        }

        public static string LineCleanupDisplayName {
            get {
                return ResourceManager.GetString("LineCleanupDisplayName", resourceCulture);
            }
        }

        public static string LineCleanupHighDisplayName {
            get {
                return ResourceManager.GetString("LineCleanupHighDisplayName", resourceCulture);
            }
        }

        public static string LineCleanupInstructions {
            get {
                return ResourceManager.GetString("LineCleanupInstructions", resourceCulture);
            }
        }

        public static string LineCleanupLowDisplayName {
            get {
                return ResourceManager.GetString("LineCleanupLowDisplayName", resourceCulture);
            }
        }

        public static string LineCleanupMediumDisplayName {
            get {
                return ResourceManager.GetString("LineCleanupMediumDisplayName", resourceCulture);
            }
        }

        public static string LineCleanupSpecifiedDisplayName {
            get {
                return ResourceManager.GetString("LineCleanupSpecifiedDisplayName", resourceCulture);
            }
        }

        public static string LineRetrievalDisplayName {
            get {
                return ResourceManager.GetString("LineRetrievalDisplayName", resourceCulture);
            }
        }

        public static string LineRetrievalInstructions {
            get {
                return ResourceManager.GetString("LineRetrievalInstructions", resourceCulture);
            }
        }

        public static string Lines {
            get {
                return ResourceManager.GetString("Lines", resourceCulture);
            }
        }

        public static string ListClosingIdentifier {
            get {
                return ResourceManager.GetString("ListClosingIdentifier", resourceCulture);
            }
        }

        public static string ListOpeningIdentifier {
            get {
                return ResourceManager.GetString("ListOpeningIdentifier", resourceCulture);
            }
        }

        public static string ListSeparator {
            get {
                return ResourceManager.GetString("ListSeparator", resourceCulture);
            }
        }

        public static string LookupCriteriaDisplayName {
            get {
                return ResourceManager.GetString("LookupCriteriaDisplayName", resourceCulture);
            }
        }

        public static System.Drawing.Icon LookupIcon {
            get {
                object obj = ResourceManager.GetObject("LookupIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string LookupNoTablesFound {
            get {
                return ResourceManager.GetString("LookupNoTablesFound", resourceCulture);
            }
        }

        public static string LookupProcessDesc {
            get {
                return ResourceManager.GetString("LookupProcessDesc", resourceCulture);
            }
        }

        public static string LookupProcessDisplayName {
            get {
                return ResourceManager.GetString("LookupProcessDisplayName", resourceCulture);
            }
        }

        public static string LookupSelectSource {
            get {
                return ResourceManager.GetString("LookupSelectSource", resourceCulture);
            }
        }

        public static string LookupSelectTable {
            get {
                return ResourceManager.GetString("LookupSelectTable", resourceCulture);
            }
        }

        public static string LookupSourceDisplayName {
            get {
                return ResourceManager.GetString("LookupSourceDisplayName", resourceCulture);
            }
        }

        public static string MasterFormDisplayName {
            get {
                return ResourceManager.GetString("MasterFormDisplayName", resourceCulture);
            }
        }

        public static string MasterFormNameDisplayName {
            get {
                return ResourceManager.GetString("MasterFormNameDisplayName", resourceCulture);
            }
        }

        public static string MasterFormNameInstructions {
            get {
                return ResourceManager.GetString("MasterFormNameInstructions", resourceCulture);
            }
        }

        public static string MatchGroupsNone {
            get {
                return ResourceManager.GetString("MatchGroupsNone", resourceCulture);
            }
        }

        public static string MatchGroupString {
            get {
                return ResourceManager.GetString("MatchGroupString", resourceCulture);
            }
        }

        public static string MatchRegion {
            get {
                return ResourceManager.GetString("MatchRegion", resourceCulture);
            }
        }

        public static string Metadata_ABBYYZoneOCR {
            get {
                return ResourceManager.GetString("Metadata_ABBYYZoneOCR", resourceCulture);
            }
        }

        public static string Metadata_AutoAnnotation {
            get {
                return ResourceManager.GetString("Metadata_AutoAnnotation", resourceCulture);
            }
        }

        public static string Metadata_AutoFindOMR {
            get {
                return ResourceManager.GetString("Metadata_AutoFindOMR", resourceCulture);
            }
        }

        public static string Metadata_Barcode {
            get {
                return ResourceManager.GetString("Metadata_Barcode", resourceCulture);
            }
        }

        public static string Metadata_Bates {
            get {
                return ResourceManager.GetString("Metadata_Bates", resourceCulture);
            }
        }

        public static string Metadata_Conditional {
            get {
                return ResourceManager.GetString("Metadata_Conditional", resourceCulture);
            }
        }

        public static string Metadata_Custom {
            get {
                return ResourceManager.GetString("Metadata_Custom", resourceCulture);
            }
        }

        public static string Metadata_FixedAnnotation {
            get {
                return ResourceManager.GetString("Metadata_FixedAnnotation", resourceCulture);
            }
        }

        public static string Metadata_FormAlignment {
            get {
                return ResourceManager.GetString("Metadata_FormAlignment", resourceCulture);
            }
        }

        public static string Metadata_FormExtraction {
            get {
                return ResourceManager.GetString("Metadata_FormExtraction", resourceCulture);
            }
        }

        public static string Metadata_FormIdentification {
            get {
                return ResourceManager.GetString("Metadata_FormIdentification", resourceCulture);
            }
        }

        public static string Metadata_FormRegistration {
            get {
                return ResourceManager.GetString("Metadata_FormRegistration", resourceCulture);
            }
        }

        public static string Metadata_Lookup {
            get {
                return ResourceManager.GetString("Metadata_Lookup", resourceCulture);
            }
        }

        public static string Metadata_OmniZoneOCR {
            get {
                return ResourceManager.GetString("Metadata_OmniZoneOCR", resourceCulture);
            }
        }

        public static string Metadata_PageSizeID {
            get {
                return ResourceManager.GetString("Metadata_PageSizeID", resourceCulture);
            }
        }

        public static string Metadata_PatternMatching {
            get {
                return ResourceManager.GetString("Metadata_PatternMatching", resourceCulture);
            }
        }

        public static string Metadata_PermanentStamp {
            get {
                return ResourceManager.GetString("Metadata_PermanentStamp", resourceCulture);
            }
        }

        public static string Metadata_ReadPDF {
            get {
                return ResourceManager.GetString("Metadata_ReadPDF", resourceCulture);
            }
        }

        public static string Metadata_SimpleOMR {
            get {
                return ResourceManager.GetString("Metadata_SimpleOMR", resourceCulture);
            }
        }

        public static string Metadata_TextExtraction {
            get {
                return ResourceManager.GetString("Metadata_TextExtraction", resourceCulture);
            }
        }

        public static string Metadata_TextIdentification {
            get {
                return ResourceManager.GetString("Metadata_TextIdentification", resourceCulture);
            }
        }

        public static string Metadata_TokenAggregator {
            get {
                return ResourceManager.GetString("Metadata_TokenAggregator", resourceCulture);
            }
        }

        public static string Metadata_TokenAssigner {
            get {
                return ResourceManager.GetString("Metadata_TokenAssigner", resourceCulture);
            }
        }

        public static string Metadata_TokenCollector {
            get {
                return ResourceManager.GetString("Metadata_TokenCollector", resourceCulture);
            }
        }

        public static string Metadata_TokenIdentification {
            get {
                return ResourceManager.GetString("Metadata_TokenIdentification", resourceCulture);
            }
        }

        public static string Metadata_TokenRetriever {
            get {
                return ResourceManager.GetString("Metadata_TokenRetriever", resourceCulture);
            }
        }

        public static string Metadata_TokenSubstitution {
            get {
                return ResourceManager.GetString("Metadata_TokenSubstitution", resourceCulture);
            }
        }

        public static string Metadata_TokenVerification {
            get {
                return ResourceManager.GetString("Metadata_TokenVerification", resourceCulture);
            }
        }

        public static string MoveTo {
            get {
                return ResourceManager.GetString("MoveTo", resourceCulture);
            }
        }

        public static string MoveToGroup {
            get {
                return ResourceManager.GetString("MoveToGroup", resourceCulture);
            }
        }

        public static string MoveToLine {
            get {
                return ResourceManager.GetString("MoveToLine", resourceCulture);
            }
        }

        public static string NameToken {
            get {
                return ResourceManager.GetString("NameToken", resourceCulture);
            }
        }

        public static string NewMasterFormDisplayName {
            get {
                return ResourceManager.GetString("NewMasterFormDisplayName", resourceCulture);
            }
        }

        public static string NewMasterFormInstructions {
            get {
                return ResourceManager.GetString("NewMasterFormInstructions", resourceCulture);
            }
        }

        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }

        public static string NoColor {
            get {
                return ResourceManager.GetString("NoColor", resourceCulture);
            }
        }

        public static string NoForm {
            get {
                return ResourceManager.GetString("NoForm", resourceCulture);
            }
        }

        public static string NoMasterFormSet {
            get {
                return ResourceManager.GetString("NoMasterFormSet", resourceCulture);
            }
        }

        public static System.Drawing.Icon NoMasterFormSetIcon {
            get {
                object obj = ResourceManager.GetObject("NoMasterFormSetIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }

        public static string NoTokensAvailable {
            get {
                return ResourceManager.GetString("NoTokensAvailable", resourceCulture);
            }
        }

        public static string NullConditionText {
            get {
                return ResourceManager.GetString("NullConditionText", resourceCulture);
            }
        }

        public static string NullConditionTextHot {
            get {
                return ResourceManager.GetString("NullConditionTextHot", resourceCulture);
            }
        }

        public static string NumericIndex {
            get {
                return ResourceManager.GetString("NumericIndex", resourceCulture);
            }
        }

        public static System.Drawing.Icon OCRIcon {
            get {
                object obj = ResourceManager.GetObject("OCRIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string OCROptimizationInstructions {
            get {
                return ResourceManager.GetString("OCROptimizationInstructions", resourceCulture);
            }
        }

        public static string OmniAdvanced_AdvCat {
            get {
                return ResourceManager.GetString("OmniAdvanced_AdvCat", resourceCulture);
            }
        }

        public static string OmniAdvanced_ConfCat {
            get {
                return ResourceManager.GetString("OmniAdvanced_ConfCat", resourceCulture);
            }
        }

        public static string OmniAdvanced_SetupCat {
            get {
                return ResourceManager.GetString("OmniAdvanced_SetupCat", resourceCulture);
            }
        }

        public static string OmniPage_CharacterPreference {
            get {
                return ResourceManager.GetString("OmniPage_CharacterPreference", resourceCulture);
            }
        }

        public static string OmniPage_CharacterPreferenceDesc {
            get {
                return ResourceManager.GetString("OmniPage_CharacterPreferenceDesc", resourceCulture);
            }
        }

        public static string OmniPage_ClearData {
            get {
                return ResourceManager.GetString("OmniPage_ClearData", resourceCulture);
            }
        }

        public static string OmniPage_ClearDataDesc {
            get {
                return ResourceManager.GetString("OmniPage_ClearDataDesc", resourceCulture);
            }
        }

        public static string OmniPage_Confidence {
            get {
                return ResourceManager.GetString("OmniPage_Confidence", resourceCulture);
            }
        }

        public static string OmniPage_ConfidenceDesc {
            get {
                return ResourceManager.GetString("OmniPage_ConfidenceDesc", resourceCulture);
            }
        }

        public static string OmniPage_ConfidenceMethod {
            get {
                return ResourceManager.GetString("OmniPage_ConfidenceMethod", resourceCulture);
            }
        }

        public static string OmniPage_ConfidenceMethodDesc {
            get {
                return ResourceManager.GetString("OmniPage_ConfidenceMethodDesc", resourceCulture);
            }
        }

        public static string OmniPage_CustomBias {
            get {
                return ResourceManager.GetString("OmniPage_CustomBias", resourceCulture);
            }
        }

        public static string OmniPage_CustomBiasDesc {
            get {
                return ResourceManager.GetString("OmniPage_CustomBiasDesc", resourceCulture);
            }
        }

        public static string OmniPage_ExtractExistingText {
            get {
                return ResourceManager.GetString("OmniPage_ExtractExistingText", resourceCulture);
            }
        }

        public static string OmniPage_ExtractExistingTextDesc {
            get {
                return ResourceManager.GetString("OmniPage_ExtractExistingTextDesc", resourceCulture);
            }
        }

        public static string OmniPage_FM_Asian {
            get {
                return ResourceManager.GetString("OmniPage_FM_Asian", resourceCulture);
            }
        }

        public static string OmniPage_FM_Barcode {
            get {
                return ResourceManager.GetString("OmniPage_FM_Barcode", resourceCulture);
            }
        }

        public static string OmniPage_FM_Barcode2D {
            get {
                return ResourceManager.GetString("OmniPage_FM_Barcode2D", resourceCulture);
            }
        }

        public static string OmniPage_FM_Braille {
            get {
                return ResourceManager.GetString("OmniPage_FM_Braille", resourceCulture);
            }
        }

        public static string OmniPage_FM_DashDigit {
            get {
                return ResourceManager.GetString("OmniPage_FM_DashDigit", resourceCulture);
            }
        }

        public static string OmniPage_FM_Default {
            get {
                return ResourceManager.GetString("OmniPage_FM_Default", resourceCulture);
            }
        }

        public static string OmniPage_FM_DotDigit {
            get {
                return ResourceManager.GetString("OmniPage_FM_DotDigit", resourceCulture);
            }
        }

        public static string OmniPage_FM_DraftDot24 {
            get {
                return ResourceManager.GetString("OmniPage_FM_DraftDot24", resourceCulture);
            }
        }

        public static string OmniPage_FM_DraftDot9 {
            get {
                return ResourceManager.GetString("OmniPage_FM_DraftDot9", resourceCulture);
            }
        }

        public static string OmniPage_FM_HandPrint {
            get {
                return ResourceManager.GetString("OmniPage_FM_HandPrint", resourceCulture);
            }
        }

        public static string OmniPage_FM_Micr {
            get {
                return ResourceManager.GetString("OmniPage_FM_Micr", resourceCulture);
            }
        }

        public static string OmniPage_FM_NoOcr {
            get {
                return ResourceManager.GetString("OmniPage_FM_NoOcr", resourceCulture);
            }
        }

        public static string OmniPage_FM_OCRA {
            get {
                return ResourceManager.GetString("OmniPage_FM_OCRA", resourceCulture);
            }
        }

        public static string OmniPage_FM_OCRB {
            get {
                return ResourceManager.GetString("OmniPage_FM_OCRB", resourceCulture);
            }
        }

        public static string OmniPage_FM_OmniFont {
            get {
                return ResourceManager.GetString("OmniPage_FM_OmniFont", resourceCulture);
            }
        }

        public static string OmniPage_FM_Omr {
            get {
                return ResourceManager.GetString("OmniPage_FM_Omr", resourceCulture);
            }
        }

        public static string OmniPage_MarkFields {
            get {
                return ResourceManager.GetString("OmniPage_MarkFields", resourceCulture);
            }
        }

        public static string OmniPage_MarkFieldsDesc {
            get {
                return ResourceManager.GetString("OmniPage_MarkFieldsDesc", resourceCulture);
            }
        }

        public static string OmniPage_MultiValuedToken {
            get {
                return ResourceManager.GetString("OmniPage_MultiValuedToken", resourceCulture);
            }
        }

        public static string OmniPage_MultiValuedTokenDesc {
            get {
                return ResourceManager.GetString("OmniPage_MultiValuedTokenDesc", resourceCulture);
            }
        }

        public static string OmniPage_OCM_Average {
            get {
                return ResourceManager.GetString("OmniPage_OCM_Average", resourceCulture);
            }
        }

        public static string OmniPage_OCM_Default {
            get {
                return ResourceManager.GetString("OmniPage_OCM_Default", resourceCulture);
            }
        }

        public static string OmniPage_OCM_Median {
            get {
                return ResourceManager.GetString("OmniPage_OCM_Median", resourceCulture);
            }
        }

        public static string OmniPage_OCM_Outlier {
            get {
                return ResourceManager.GetString("OmniPage_OCM_Outlier", resourceCulture);
            }
        }

        public static string OmniPage_Orientation {
            get {
                return ResourceManager.GetString("OmniPage_Orientation", resourceCulture);
            }
        }

        public static string OmniPage_OrientationDesc {
            get {
                return ResourceManager.GetString("OmniPage_OrientationDesc", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Asian {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Asian", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Auto {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Auto", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Bar {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Bar", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Bar2d {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Bar2d", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Bra {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Bra", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Dot {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Dot", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Frx {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Frx", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Hnr {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Hnr", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Mat {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Mat", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Mor {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Mor", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Mtx {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Mtx", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Omr {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Omr", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Plus2W {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Plus2W", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Plus3W {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Plus3W", resourceCulture);
            }
        }

        public static string OmniPage_ORM_Rer {
            get {
                return ResourceManager.GetString("OmniPage_ORM_Rer", resourceCulture);
            }
        }

        public static string OmniPage_OZB_Custom {
            get {
                return ResourceManager.GetString("OmniPage_OZB_Custom", resourceCulture);
            }
        }

        public static string OmniPage_OZB_Letters {
            get {
                return ResourceManager.GetString("OmniPage_OZB_Letters", resourceCulture);
            }
        }

        public static string OmniPage_OZB_None {
            get {
                return ResourceManager.GetString("OmniPage_OZB_None", resourceCulture);
            }
        }

        public static string OmniPage_OZB_Numbers {
            get {
                return ResourceManager.GetString("OmniPage_OZB_Numbers", resourceCulture);
            }
        }

        public static string OmniPage_RecognitionModule {
            get {
                return ResourceManager.GetString("OmniPage_RecognitionModule", resourceCulture);
            }
        }

        public static string OmniPage_RecognitionModuleDesc {
            get {
                return ResourceManager.GetString("OmniPage_RecognitionModuleDesc", resourceCulture);
            }
        }

        public static string OmniPage_SingleLine {
            get {
                return ResourceManager.GetString("OmniPage_SingleLine", resourceCulture);
            }
        }

        public static string OmniPage_SingleLineDesc {
            get {
                return ResourceManager.GetString("OmniPage_SingleLineDesc", resourceCulture);
            }
        }

        public static string OmniZoneOCRProcessDesc {
            get {
                return ResourceManager.GetString("OmniZoneOCRProcessDesc", resourceCulture);
            }
        }

        public static string OmniZoneOCRProcessDisplayName {
            get {
                return ResourceManager.GetString("OmniZoneOCRProcessDisplayName", resourceCulture);
            }
        }

        public static string OMRAnchorDisplayName {
            get {
                return ResourceManager.GetString("OMRAnchorDisplayName", resourceCulture);
            }
        }

        public static string OMRAnchorInstructions {
            get {
                return ResourceManager.GetString("OMRAnchorInstructions", resourceCulture);
            }
        }

        public static string OMRBlankValue {
            get {
                return ResourceManager.GetString("OMRBlankValue", resourceCulture);
            }
        }

        public static string OMRCollection {
            get {
                return ResourceManager.GetString("OMRCollection", resourceCulture);
            }
        }

        public static string OMRCondition_IsMarked {
            get {
                return ResourceManager.GetString("OMRCondition_IsMarked", resourceCulture);
            }
        }

        public static string OMRCondition_IsNotMarked {
            get {
                return ResourceManager.GetString("OMRCondition_IsNotMarked", resourceCulture);
            }
        }

        public static string OMRConfidenceDisplayName {
            get {
                return ResourceManager.GetString("OMRConfidenceDisplayName", resourceCulture);
            }
        }

        public static string OMRConfidenceInstructions {
            get {
                return ResourceManager.GetString("OMRConfidenceInstructions", resourceCulture);
            }
        }

        public static string OMRDefaultCollectionName {
            get {
                return ResourceManager.GetString("OMRDefaultCollectionName", resourceCulture);
            }
        }

        public static string OMRDefaultGroupName {
            get {
                return ResourceManager.GetString("OMRDefaultGroupName", resourceCulture);
            }
        }

        public static string OMRDefaultMarkName {
            get {
                return ResourceManager.GetString("OMRDefaultMarkName", resourceCulture);
            }
        }

        public static string OMRDefaultValueLabel {
            get {
                return ResourceManager.GetString("OMRDefaultValueLabel", resourceCulture);
            }
        }

        public static string OMRExclusiveGroupingDisplayName {
            get {
                return ResourceManager.GetString("OMRExclusiveGroupingDisplayName", resourceCulture);
            }
        }

        public static string OMRExclusiveGroupingInstructions {
            get {
                return ResourceManager.GetString("OMRExclusiveGroupingInstructions", resourceCulture);
            }
        }

        public static string OMRFalseValueLabel {
            get {
                return ResourceManager.GetString("OMRFalseValueLabel", resourceCulture);
            }
        }

        public static string OMRFindRegionsDisplayName {
            get {
                return ResourceManager.GetString("OMRFindRegionsDisplayName", resourceCulture);
            }
        }

        public static string OMRFindRegionsInstructions {
            get {
                return ResourceManager.GetString("OMRFindRegionsInstructions", resourceCulture);
            }
        }

        public static string OMRFindRegionsWizardName {
            get {
                return ResourceManager.GetString("OMRFindRegionsWizardName", resourceCulture);
            }
        }

        public static string OMRGroup {
            get {
                return ResourceManager.GetString("OMRGroup", resourceCulture);
            }
        }

        public static string OMRGroupFormatString {
            get {
                return ResourceManager.GetString("OMRGroupFormatString", resourceCulture);
            }
        }

        public static System.Drawing.Icon OMRIcon {
            get {
                object obj = ResourceManager.GetObject("OMRIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string OMRIsMarked {
            get {
                return ResourceManager.GetString("OMRIsMarked", resourceCulture);
            }
        }

        public static string OMRMark {
            get {
                return ResourceManager.GetString("OMRMark", resourceCulture);
            }
        }

        public static string OMRMarkedValueName {
            get {
                return ResourceManager.GetString("OMRMarkedValueName", resourceCulture);
            }
        }

        public static string OMRMatchRegionDisplayName {
            get {
                return ResourceManager.GetString("OMRMatchRegionDisplayName", resourceCulture);
            }
        }

        public static string OMRMatchRegionInstructions {
            get {
                return ResourceManager.GetString("OMRMatchRegionInstructions", resourceCulture);
            }
        }

        public static string OMRMultipleChoice {
            get {
                return ResourceManager.GetString("OMRMultipleChoice", resourceCulture);
            }
        }

        public static string OMRNoTokenValueName {
            get {
                return ResourceManager.GetString("OMRNoTokenValueName", resourceCulture);
            }
        }

        public static string OMRPotentialValuesLabel {
            get {
                return ResourceManager.GetString("OMRPotentialValuesLabel", resourceCulture);
            }
        }

        public static string OMRProcessDesc {
            get {
                return ResourceManager.GetString("OMRProcessDesc", resourceCulture);
            }
        }

        public static string OMRProcessDisplayName {
            get {
                return ResourceManager.GetString("OMRProcessDisplayName", resourceCulture);
            }
        }

        public static string OMRProcessFindRegionsDescription {
            get {
                return ResourceManager.GetString("OMRProcessFindRegionsDescription", resourceCulture);
            }
        }

        public static string OMRProcessFindRegionsText {
            get {
                return ResourceManager.GetString("OMRProcessFindRegionsText", resourceCulture);
            }
        }

        public static string OMRRegionDisplayName {
            get {
                return ResourceManager.GetString("OMRRegionDisplayName", resourceCulture);
            }
        }

        public static string OMRRegionInstructions {
            get {
                return ResourceManager.GetString("OMRRegionInstructions", resourceCulture);
            }
        }

        public static string OMRRenameError_Dup {
            get {
                return ResourceManager.GetString("OMRRenameError_Dup", resourceCulture);
            }
        }

        public static string OMRRenameError_HasDot {
            get {
                return ResourceManager.GetString("OMRRenameError_HasDot", resourceCulture);
            }
        }

        public static string OMRSearchDisplayName {
            get {
                return ResourceManager.GetString("OMRSearchDisplayName", resourceCulture);
            }
        }

        public static string OMRSearchRegionDisplayName {
            get {
                return ResourceManager.GetString("OMRSearchRegionDisplayName", resourceCulture);
            }
        }

        public static string OMRSearchRegionInstructions {
            get {
                return ResourceManager.GetString("OMRSearchRegionInstructions", resourceCulture);
            }
        }

        public static string OMRSummary_GroupsByMarks {
            get {
                return ResourceManager.GetString("OMRSummary_GroupsByMarks", resourceCulture);
            }
        }

        public static string OMRSummary_GroupsByMarksPl {
            get {
                return ResourceManager.GetString("OMRSummary_GroupsByMarksPl", resourceCulture);
            }
        }

        public static string OMRSummary_Marked {
            get {
                return ResourceManager.GetString("OMRSummary_Marked", resourceCulture);
            }
        }

        public static string OMRSummary_Marks {
            get {
                return ResourceManager.GetString("OMRSummary_Marks", resourceCulture);
            }
        }

        public static string OMRSummary_OrUnmarkedValue {
            get {
                return ResourceManager.GetString("OMRSummary_OrUnmarkedValue", resourceCulture);
            }
        }

        public static string OMRSummary_Unmarked {
            get {
                return ResourceManager.GetString("OMRSummary_Unmarked", resourceCulture);
            }
        }

        public static string OMRSummary_Values {
            get {
                return ResourceManager.GetString("OMRSummary_Values", resourceCulture);
            }
        }

        public static string OMRTokenFormatDisplayName {
            get {
                return ResourceManager.GetString("OMRTokenFormatDisplayName", resourceCulture);
            }
        }

        public static string OMRTokenFormatInstructions {
            get {
                return ResourceManager.GetString("OMRTokenFormatInstructions", resourceCulture);
            }
        }

        public static string OMRTokenNameDisplayName {
            get {
                return ResourceManager.GetString("OMRTokenNameDisplayName", resourceCulture);
            }
        }

        public static string OMRTokenNameInstructions {
            get {
                return ResourceManager.GetString("OMRTokenNameInstructions", resourceCulture);
            }
        }

        public static string OMRTokenValuesDisplayName {
            get {
                return ResourceManager.GetString("OMRTokenValuesDisplayName", resourceCulture);
            }
        }

        public static string OMRTokenValuesInstructions {
            get {
                return ResourceManager.GetString("OMRTokenValuesInstructions", resourceCulture);
            }
        }

        public static string OMRTrueValueLabel {
            get {
                return ResourceManager.GetString("OMRTrueValueLabel", resourceCulture);
            }
        }

        public static string One {
            get {
                return ResourceManager.GetString("One", resourceCulture);
            }
        }

        public static string OperatorCondition_EmptyListItems {
            get {
                return ResourceManager.GetString("OperatorCondition_EmptyListItems", resourceCulture);
            }
        }

        public static string OperatorCondition_ListMustHaveItems {
            get {
                return ResourceManager.GetString("OperatorCondition_ListMustHaveItems", resourceCulture);
            }
        }

        public static string OperatorCondition_MustHaveValue {
            get {
                return ResourceManager.GetString("OperatorCondition_MustHaveValue", resourceCulture);
            }
        }

        public static string OperatorCondition_OperatorNotSet {
            get {
                return ResourceManager.GetString("OperatorCondition_OperatorNotSet", resourceCulture);
            }
        }

        public static string OperatorCondition_SetFirstValue {
            get {
                return ResourceManager.GetString("OperatorCondition_SetFirstValue", resourceCulture);
            }
        }

        public static string OperatorCondition_SetSecondValue {
            get {
                return ResourceManager.GetString("OperatorCondition_SetSecondValue", resourceCulture);
            }
        }

        public static string OptimizationDisplayName {
            get {
                return ResourceManager.GetString("OptimizationDisplayName", resourceCulture);
            }
        }

        public static string OptimizationInstructions {
            get {
                return ResourceManager.GetString("OptimizationInstructions", resourceCulture);
            }
        }

        public static string Options {
            get {
                return ResourceManager.GetString("Options", resourceCulture);
            }
        }

        public static string OrientationDisplayName {
            get {
                return ResourceManager.GetString("OrientationDisplayName", resourceCulture);
            }
        }

        public static string OrientationInstructions {
            get {
                return ResourceManager.GetString("OrientationInstructions", resourceCulture);
            }
        }

        public static string OtherIndex {
            get {
                return ResourceManager.GetString("OtherIndex", resourceCulture);
            }
        }

        public static string PageOrientation {
            get {
                return ResourceManager.GetString("PageOrientation", resourceCulture);
            }
        }

        public static string PageRangeDisplayName {
            get {
                return ResourceManager.GetString("PageRangeDisplayName", resourceCulture);
            }
        }

        public static string PageRangeInstructions {
            get {
                return ResourceManager.GetString("PageRangeInstructions", resourceCulture);
            }
        }

        public static string PageSizeIDErrorDisplayName {
            get {
                return ResourceManager.GetString("PageSizeIDErrorDisplayName", resourceCulture);
            }
        }

        public static string PageSizeIDErrorInstructions {
            get {
                return ResourceManager.GetString("PageSizeIDErrorInstructions", resourceCulture);
            }
        }

        public static System.Drawing.Icon PageSizeIDIcon {
            get {
                object obj = ResourceManager.GetObject("PageSizeIDIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string PageSizeIDOrientationDisplayName {
            get {
                return ResourceManager.GetString("PageSizeIDOrientationDisplayName", resourceCulture);
            }
        }

        public static string PageSizeIDOrientationInstructions {
            get {
                return ResourceManager.GetString("PageSizeIDOrientationInstructions", resourceCulture);
            }
        }

        public static string PageSizeIDProcess {
            get {
                return ResourceManager.GetString("PageSizeIDProcess", resourceCulture);
            }
        }

        public static string PageSizeIDProcessDisplayName {
            get {
                return ResourceManager.GetString("PageSizeIDProcessDisplayName", resourceCulture);
            }
        }

        public static string PageSizeIDSizeDisplayName {
            get {
                return ResourceManager.GetString("PageSizeIDSizeDisplayName", resourceCulture);
            }
        }

        public static string PageSizeIDSizeInstructions {
            get {
                return ResourceManager.GetString("PageSizeIDSizeInstructions", resourceCulture);
            }
        }

        public static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }

        public static System.Drawing.Icon PasteIcon {
            get {
                object obj = ResourceManager.GetObject("PasteIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string PathToken {
            get {
                return ResourceManager.GetString("PathToken", resourceCulture);
            }
        }

        public static string PatternMatching_AddNewToken {
            get {
                return ResourceManager.GetString("PatternMatching_AddNewToken", resourceCulture);
            }
        }

        public static string PatternMatching_AllMatches {
            get {
                return ResourceManager.GetString("PatternMatching_AllMatches", resourceCulture);
            }
        }

        public static string PatternMatching_AllMatchesMV {
            get {
                return ResourceManager.GetString("PatternMatching_AllMatchesMV", resourceCulture);
            }
        }

        public static string PatternMatching_EditToken {
            get {
                return ResourceManager.GetString("PatternMatching_EditToken", resourceCulture);
            }
        }

        public static string PatternMatching_Expression {
            get {
                return ResourceManager.GetString("PatternMatching_Expression", resourceCulture);
            }
        }

        public static string PatternMatching_Input {
            get {
                return ResourceManager.GetString("PatternMatching_Input", resourceCulture);
            }
        }

        public static string PatternMatching_MatchAll {
            get {
                return ResourceManager.GetString("PatternMatching_MatchAll", resourceCulture);
            }
        }

        public static string PatternMatching_MatchCase {
            get {
                return ResourceManager.GetString("PatternMatching_MatchCase", resourceCulture);
            }
        }

        public static string PatternMatching_NewToken {
            get {
                return ResourceManager.GetString("PatternMatching_NewToken", resourceCulture);
            }
        }

        public static string PatternMatching_OneMatch {
            get {
                return ResourceManager.GetString("PatternMatching_OneMatch", resourceCulture);
            }
        }

        public static string PatternMatching_TextType {
            get {
                return ResourceManager.GetString("PatternMatching_TextType", resourceCulture);
            }
        }

        public static string PatternMatching_TokenTitle {
            get {
                return ResourceManager.GetString("PatternMatching_TokenTitle", resourceCulture);
            }
        }

        public static string PatternMatching_TokenType {
            get {
                return ResourceManager.GetString("PatternMatching_TokenType", resourceCulture);
            }
        }

        public static string PatternMatching_Type {
            get {
                return ResourceManager.GetString("PatternMatching_Type", resourceCulture);
            }
        }

        public static string PatternMatchingAllMatches {
            get {
                return ResourceManager.GetString("PatternMatchingAllMatches", resourceCulture);
            }
        }

        public static string PatternMatchingAllMatchesMV {
            get {
                return ResourceManager.GetString("PatternMatchingAllMatchesMV", resourceCulture);
            }
        }

        public static System.Drawing.Icon PatternMatchingIcon {
            get {
                object obj = ResourceManager.GetObject("PatternMatchingIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string PatternMatchingMultiValued {
            get {
                return ResourceManager.GetString("PatternMatchingMultiValued", resourceCulture);
            }
        }

        public static string PatternMatchingOneMatch {
            get {
                return ResourceManager.GetString("PatternMatchingOneMatch", resourceCulture);
            }
        }

        public static string PatternMatchingProcessDesc {
            get {
                return ResourceManager.GetString("PatternMatchingProcessDesc", resourceCulture);
            }
        }

        public static string PatternMatchingProcessDisplayName {
            get {
                return ResourceManager.GetString("PatternMatchingProcessDisplayName", resourceCulture);
            }
        }

        public static string PatternsDisplayName {
            get {
                return ResourceManager.GetString("PatternsDisplayName", resourceCulture);
            }
        }

        public static string PatternsInstructions {
            get {
                return ResourceManager.GetString("PatternsInstructions", resourceCulture);
            }
        }

        public static string PDF417DisplayName {
            get {
                return ResourceManager.GetString("PDF417DisplayName", resourceCulture);
            }
        }

        public static string PDFEnterAPassword {
            get {
                return ResourceManager.GetString("PDFEnterAPassword", resourceCulture);
            }
        }

        public static string PDFFields_DefaultValue {
            get {
                return ResourceManager.GetString("PDFFields_DefaultValue", resourceCulture);
            }
        }

        public static string PDFFields_GroupCaptionFormat {
            get {
                return ResourceManager.GetString("PDFFields_GroupCaptionFormat", resourceCulture);
            }
        }

        public static string PDFFields_ImportFilter {
            get {
                return ResourceManager.GetString("PDFFields_ImportFilter", resourceCulture);
            }
        }

        public static string PDFFields_ImportTitle {
            get {
                return ResourceManager.GetString("PDFFields_ImportTitle", resourceCulture);
            }
        }

        public static string PdfFlattenPostProcessing {
            get {
                return ResourceManager.GetString("PdfFlattenPostProcessing", resourceCulture);
            }
        }

        public static string PdfMakeReadOnlyPostProcessing {
            get {
                return ResourceManager.GetString("PdfMakeReadOnlyPostProcessing", resourceCulture);
            }
        }

        public static string PdfNoPostProcessing {
            get {
                return ResourceManager.GetString("PdfNoPostProcessing", resourceCulture);
            }
        }

        public static string PDFPostProcessingType_Instructions {
            get {
                return ResourceManager.GetString("PDFPostProcessingType_Instructions", resourceCulture);
            }
        }

        public static string PDFPostProcessingType_Name {
            get {
                return ResourceManager.GetString("PDFPostProcessingType_Name", resourceCulture);
            }
        }

        public static System.Drawing.Icon PermanentStampIcon {
            get {
                object obj = ResourceManager.GetObject("PermanentStampIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string PermanentStampProcessDesc {
            get {
                return ResourceManager.GetString("PermanentStampProcessDesc", resourceCulture);
            }
        }

        public static string PermanentStampProcessDisplayName {
            get {
                return ResourceManager.GetString("PermanentStampProcessDisplayName", resourceCulture);
            }
        }

        public static string Photo1 {
            get {
                return ResourceManager.GetString("Photo1", resourceCulture);
            }
        }

        public static string Photo2 {
            get {
                return ResourceManager.GetString("Photo2", resourceCulture);
            }
        }

        public static string PleaseConfigureASource {
            get {
                return ResourceManager.GetString("PleaseConfigureASource", resourceCulture);
            }
        }

        public static string PortraitOrientation {
            get {
                return ResourceManager.GetString("PortraitOrientation", resourceCulture);
            }
        }

        public static string PreprocessAlignmentDescription {
            get {
                return ResourceManager.GetString("PreprocessAlignmentDescription", resourceCulture);
            }
        }

        public static string PreprocessAlignmentDisplayName {
            get {
                return ResourceManager.GetString("PreprocessAlignmentDisplayName", resourceCulture);
            }
        }

        public static string ProcessConversionNotAllowed {
            get {
                return ResourceManager.GetString("ProcessConversionNotAllowed", resourceCulture);
            }
        }

        public static string ProcessesCategory {
            get {
                return ResourceManager.GetString("ProcessesCategory", resourceCulture);
            }
        }

        public static string ProcessNameExists {
            get {
                return ResourceManager.GetString("ProcessNameExists", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap ProcessWizard {
            get {
                object obj = ResourceManager.GetObject("ProcessWizard", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string QRCodeDisplayName {
            get {
                return ResourceManager.GetString("QRCodeDisplayName", resourceCulture);
            }
        }

        public static string Rdi {
            get {
                return ResourceManager.GetString("Rdi", resourceCulture);
            }
        }

        public static System.Drawing.Icon ReadPDFIcon {
            get {
                object obj = ResourceManager.GetObject("ReadPDFIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string ReadPDFProcess_AddButtonText {
            get {
                return ResourceManager.GetString("ReadPDFProcess_AddButtonText", resourceCulture);
            }
        }

        public static string ReadPDFProcessDesc {
            get {
                return ResourceManager.GetString("ReadPDFProcessDesc", resourceCulture);
            }
        }

        public static string ReadPDFProcessDisplayName {
            get {
                return ResourceManager.GetString("ReadPDFProcessDisplayName", resourceCulture);
            }
        }

        public static System.Drawing.Icon RealTimeFieldList {
            get {
                object obj = ResourceManager.GetObject("RealTimeFieldList", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string RealTimeFieldList_Description {
            get {
                return ResourceManager.GetString("RealTimeFieldList_Description", resourceCulture);
            }
        }

        public static string RealTimeFieldList_Name {
            get {
                return ResourceManager.GetString("RealTimeFieldList_Name", resourceCulture);
            }
        }

        public static System.Drawing.Icon RealTimeFieldVerification {
            get {
                object obj = ResourceManager.GetObject("RealTimeFieldVerification", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string RealTimeFieldVerification_DefaultDescription {
            get {
                return ResourceManager.GetString("RealTimeFieldVerification_DefaultDescription", resourceCulture);
            }
        }

        public static string RealTimeFieldVerification_Description {
            get {
                return ResourceManager.GetString("RealTimeFieldVerification_Description", resourceCulture);
            }
        }

        public static string RealTimeFieldVerification_Name {
            get {
                return ResourceManager.GetString("RealTimeFieldVerification_Name", resourceCulture);
            }
        }

        public static System.Drawing.Icon RealTimeLookup {
            get {
                object obj = ResourceManager.GetObject("RealTimeLookup", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string RealTimeLookup_DefaultDescription {
            get {
                return ResourceManager.GetString("RealTimeLookup_DefaultDescription", resourceCulture);
            }
        }

        public static string RealTimeLookup_Description {
            get {
                return ResourceManager.GetString("RealTimeLookup_Description", resourceCulture);
            }
        }

        public static string RealTimeLookup_Name {
            get {
                return ResourceManager.GetString("RealTimeLookup_Name", resourceCulture);
            }
        }

        public static string RealTimeLookupDisplayName {
            get {
                return ResourceManager.GetString("RealTimeLookupDisplayName", resourceCulture);
            }
        }

        public static string RealTimeProcess_SourceApplyPrompt {
            get {
                return ResourceManager.GetString("RealTimeProcess_SourceApplyPrompt", resourceCulture);
            }
        }

        public static string RealTimeProcess_SourceApplyPromptMessage {
            get {
                return ResourceManager.GetString("RealTimeProcess_SourceApplyPromptMessage", resourceCulture);
            }
        }

        public static string RegexEmpty {
            get {
                return ResourceManager.GetString("RegexEmpty", resourceCulture);
            }
        }

        public static string RegexError {
            get {
                return ResourceManager.GetString("RegexError", resourceCulture);
            }
        }

        public static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }

        public static string RTL_ClearFields {
            get {
                return ResourceManager.GetString("RTL_ClearFields", resourceCulture);
            }
        }

        public static string RTL_FieldIcons {
            get {
                return ResourceManager.GetString("RTL_FieldIcons", resourceCulture);
            }
        }

        public static string RTL_FieldVerification {
            get {
                return ResourceManager.GetString("RTL_FieldVerification", resourceCulture);
            }
        }

        public static string RTL_LoggingLevel {
            get {
                return ResourceManager.GetString("RTL_LoggingLevel", resourceCulture);
            }
        }

        public static string RTL_ProtectOutputFields {
            get {
                return ResourceManager.GetString("RTL_ProtectOutputFields", resourceCulture);
            }
        }

        public static System.Drawing.Icon RTLInputFieldIcon {
            get {
                object obj = ResourceManager.GetObject("RTLInputFieldIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string RTLOutputField {
            get {
                return ResourceManager.GetString("RTLOutputField", resourceCulture);
            }
        }

        public static System.Drawing.Icon RTLOutputFieldIcon {
            get {
                object obj = ResourceManager.GetObject("RTLOutputFieldIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Icon ScanMasterFormImage {
            get {
                object obj = ResourceManager.GetObject("ScanMasterFormImage", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string SearchDirectoryLabel {
            get {
                return ResourceManager.GetString("SearchDirectoryLabel", resourceCulture);
            }
        }

        public static string SearchRegion {
            get {
                return ResourceManager.GetString("SearchRegion", resourceCulture);
            }
        }

        public static string SiftZoneName {
            get {
                return ResourceManager.GetString("SiftZoneName", resourceCulture);
            }
        }

        public static string SimpleOMRProcessDisplayName {
            get {
                return ResourceManager.GetString("SimpleOMRProcessDisplayName", resourceCulture);
            }
        }

        public static System.Drawing.Icon SkipWizard {
            get {
                object obj = ResourceManager.GetObject("SkipWizard", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string SourceDisplayName {
            get {
                return ResourceManager.GetString("SourceDisplayName", resourceCulture);
            }
        }

        public static System.Drawing.Icon SourceInformationIcon {
            get {
                object obj = ResourceManager.GetObject("SourceInformationIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string SourceInstructions {
            get {
                return ResourceManager.GetString("SourceInstructions", resourceCulture);
            }
        }

        public static string SourceNodeDisplayNameformat_Dsn {
            get {
                return ResourceManager.GetString("SourceNodeDisplayNameformat_Dsn", resourceCulture);
            }
        }

        public static string SourceNodeDisplayNameformat_Other {
            get {
                return ResourceManager.GetString("SourceNodeDisplayNameformat_Other", resourceCulture);
            }
        }

        public static string SourcePathToken {
            get {
                return ResourceManager.GetString("SourcePathToken", resourceCulture);
            }
        }

        public static string SpaceDelimiter {
            get {
                return ResourceManager.GetString("SpaceDelimiter", resourceCulture);
            }
        }

        public static string StampAlignmentDisplayName {
            get {
                return ResourceManager.GetString("StampAlignmentDisplayName", resourceCulture);
            }
        }

        public static string StampAlignmentInstructions {
            get {
                return ResourceManager.GetString("StampAlignmentInstructions", resourceCulture);
            }
        }

        public static string StampBitDepthDisplayName {
            get {
                return ResourceManager.GetString("StampBitDepthDisplayName", resourceCulture);
            }
        }

        public static string StampBitDepthInstructions {
            get {
                return ResourceManager.GetString("StampBitDepthInstructions", resourceCulture);
            }
        }

        public static string StampColorMoreOptions {
            get {
                return ResourceManager.GetString("StampColorMoreOptions", resourceCulture);
            }
        }

        public static string StampRegionDisplayName {
            get {
                return ResourceManager.GetString("StampRegionDisplayName", resourceCulture);
            }
        }

        public static string StampRegionInstructions {
            get {
                return ResourceManager.GetString("StampRegionInstructions", resourceCulture);
            }
        }

        public static string StampRegionShadingDisplayName {
            get {
                return ResourceManager.GetString("StampRegionShadingDisplayName", resourceCulture);
            }
        }

        public static string StampRegionShadingInstructions {
            get {
                return ResourceManager.GetString("StampRegionShadingInstructions", resourceCulture);
            }
        }

        public static string StampTypeDisplayName {
            get {
                return ResourceManager.GetString("StampTypeDisplayName", resourceCulture);
            }
        }

        public static string StampTypeInstructions {
            get {
                return ResourceManager.GetString("StampTypeInstructions", resourceCulture);
            }
        }

        public static string Substitution_AddNewSubstitution {
            get {
                return ResourceManager.GetString("Substitution_AddNewSubstitution", resourceCulture);
            }
        }

        public static string Substitution_EditControl_AllLines {
            get {
                return ResourceManager.GetString("Substitution_EditControl_AllLines", resourceCulture);
            }
        }

        public static string Substitution_EditControl_Lines {
            get {
                return ResourceManager.GetString("Substitution_EditControl_Lines", resourceCulture);
            }
        }

        public static string Substitution_EditControl_LinesDescription {
            get {
                return ResourceManager.GetString("Substitution_EditControl_LinesDescription", resourceCulture);
            }
        }

        public static string Substitution_EditSubstitution {
            get {
                return ResourceManager.GetString("Substitution_EditSubstitution", resourceCulture);
            }
        }

        public static string Substitution_InputToken {
            get {
                return ResourceManager.GetString("Substitution_InputToken", resourceCulture);
            }
        }

        public static string Substitution_Lines {
            get {
                return ResourceManager.GetString("Substitution_Lines", resourceCulture);
            }
        }

        public static string Substitution_MatchCase {
            get {
                return ResourceManager.GetString("Substitution_MatchCase", resourceCulture);
            }
        }

        public static string Substitution_NewSubstitution {
            get {
                return ResourceManager.GetString("Substitution_NewSubstitution", resourceCulture);
            }
        }

        public static string Substitution_NewToken {
            get {
                return ResourceManager.GetString("Substitution_NewToken", resourceCulture);
            }
        }

        public static string Substitution_Replace {
            get {
                return ResourceManager.GetString("Substitution_Replace", resourceCulture);
            }
        }

        public static string Substitution_SubstitutionTitle {
            get {
                return ResourceManager.GetString("Substitution_SubstitutionTitle", resourceCulture);
            }
        }

        public static string Substitution_With {
            get {
                return ResourceManager.GetString("Substitution_With", resourceCulture);
            }
        }

        public static string SubstitutionProcessDesc {
            get {
                return ResourceManager.GetString("SubstitutionProcessDesc", resourceCulture);
            }
        }

        public static string SubstitutionProcessDisplayName {
            get {
                return ResourceManager.GetString("SubstitutionProcessDisplayName", resourceCulture);
            }
        }

        public static string SubstitutionReplaceIn {
            get {
                return ResourceManager.GetString("SubstitutionReplaceIn", resourceCulture);
            }
        }

        public static string SubstitutionsDisplayName {
            get {
                return ResourceManager.GetString("SubstitutionsDisplayName", resourceCulture);
            }
        }

        public static string SubstitutionsInstructions {
            get {
                return ResourceManager.GetString("SubstitutionsInstructions", resourceCulture);
            }
        }

        public static string SubstitutionSubInPlace {
            get {
                return ResourceManager.GetString("SubstitutionSubInPlace", resourceCulture);
            }
        }

        public static string SummaryDisplayName {
            get {
                return ResourceManager.GetString("SummaryDisplayName", resourceCulture);
            }
        }

        public static string TagDoesntExist {
            get {
                return ResourceManager.GetString("TagDoesntExist", resourceCulture);
            }
        }

        public static string TemplateDoesntExist {
            get {
                return ResourceManager.GetString("TemplateDoesntExist", resourceCulture);
            }
        }

        public static string TemplateFilterLabel {
            get {
                return ResourceManager.GetString("TemplateFilterLabel", resourceCulture);
            }
        }

        public static string TextExtractionFileTypesDesc {
            get {
                return ResourceManager.GetString("TextExtractionFileTypesDesc", resourceCulture);
            }
        }

        public static string TextExtractionFileTypesDisplayName {
            get {
                return ResourceManager.GetString("TextExtractionFileTypesDisplayName", resourceCulture);
            }
        }

        public static System.Drawing.Icon TextExtractionIcon {
            get {
                object obj = ResourceManager.GetObject("TextExtractionIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string TextExtractionLinesPerPageDisplayName {
            get {
                return ResourceManager.GetString("TextExtractionLinesPerPageDisplayName", resourceCulture);
            }
        }

        public static string TextExtractionLinesPerPageInstructions {
            get {
                return ResourceManager.GetString("TextExtractionLinesPerPageInstructions", resourceCulture);
            }
        }

        public static string TextExtractionPDFTextImporting {
            get {
                return ResourceManager.GetString("TextExtractionPDFTextImporting", resourceCulture);
            }
        }

        public static string TextExtractionProcessDesc {
            get {
                return ResourceManager.GetString("TextExtractionProcessDesc", resourceCulture);
            }
        }

        public static string TextExtractionProcessDisplayName {
            get {
                return ResourceManager.GetString("TextExtractionProcessDisplayName", resourceCulture);
            }
        }

        public static string TextIdentification_AddNewSearch {
            get {
                return ResourceManager.GetString("TextIdentification_AddNewSearch", resourceCulture);
            }
        }

        public static string TextIdentification_EditSearch {
            get {
                return ResourceManager.GetString("TextIdentification_EditSearch", resourceCulture);
            }
        }

        public static string TextIdentification_NewSearch {
            get {
                return ResourceManager.GetString("TextIdentification_NewSearch", resourceCulture);
            }
        }

        public static string TextIdentification_SearchTitle {
            get {
                return ResourceManager.GetString("TextIdentification_SearchTitle", resourceCulture);
            }
        }

        public static string TextIdentificationDialog_NameMustBeSpecified {
            get {
                return ResourceManager.GetString("TextIdentificationDialog_NameMustBeSpecified", resourceCulture);
            }
        }

        public static string TextIdentificationDialog_NameMustBeUnique {
            get {
                return ResourceManager.GetString("TextIdentificationDialog_NameMustBeUnique", resourceCulture);
            }
        }

        public static System.Drawing.Icon TextIdentificationIcon {
            get {
                object obj = ResourceManager.GetObject("TextIdentificationIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string TextIdentificationProcessDesc {
            get {
                return ResourceManager.GetString("TextIdentificationProcessDesc", resourceCulture);
            }
        }

        public static string TextIdentificationProcessDisplayName {
            get {
                return ResourceManager.GetString("TextIdentificationProcessDisplayName", resourceCulture);
            }
        }

        public static string TextIdentificationSearchesDisplayName {
            get {
                return ResourceManager.GetString("TextIdentificationSearchesDisplayName", resourceCulture);
            }
        }

        public static string TextIdentificationSearchesInstructions {
            get {
                return ResourceManager.GetString("TextIdentificationSearchesInstructions", resourceCulture);
            }
        }

        public static string TextRetrieverAllMatches {
            get {
                return ResourceManager.GetString("TextRetrieverAllMatches", resourceCulture);
            }
        }

        public static string TextRetrieverAllMatchesMV {
            get {
                return ResourceManager.GetString("TextRetrieverAllMatchesMV", resourceCulture);
            }
        }

        public static string TextRetrieverOneMatch {
            get {
                return ResourceManager.GetString("TextRetrieverOneMatch", resourceCulture);
            }
        }

        public static string TextSubstitution_AddNewSubstitution {
            get {
                return ResourceManager.GetString("TextSubstitution_AddNewSubstitution", resourceCulture);
            }
        }

        public static string TextSubstitution_Description {
            get {
                return ResourceManager.GetString("TextSubstitution_Description", resourceCulture);
            }
        }

        public static string TextSubstitution_EditControl_Lines {
            get {
                return ResourceManager.GetString("TextSubstitution_EditControl_Lines", resourceCulture);
            }
        }

        public static string TextSubstitution_EditControl_LinesDescription {
            get {
                return ResourceManager.GetString("TextSubstitution_EditControl_LinesDescription", resourceCulture);
            }
        }

        public static string TextSubstitution_EditSubstitution {
            get {
                return ResourceManager.GetString("TextSubstitution_EditSubstitution", resourceCulture);
            }
        }

        public static string TextSubstitution_Lines {
            get {
                return ResourceManager.GetString("TextSubstitution_Lines", resourceCulture);
            }
        }

        public static string TextSubstitution_MatchCase {
            get {
                return ResourceManager.GetString("TextSubstitution_MatchCase", resourceCulture);
            }
        }

        public static string TextSubstitution_NewSubstitution {
            get {
                return ResourceManager.GetString("TextSubstitution_NewSubstitution", resourceCulture);
            }
        }

        public static string TextSubstitution_Replace {
            get {
                return ResourceManager.GetString("TextSubstitution_Replace", resourceCulture);
            }
        }

        public static string TextSubstitution_SubstitutionTitle {
            get {
                return ResourceManager.GetString("TextSubstitution_SubstitutionTitle", resourceCulture);
            }
        }

        public static string TextSubstitution_With {
            get {
                return ResourceManager.GetString("TextSubstitution_With", resourceCulture);
            }
        }

        public static string TextSubstitutionProcessDesc {
            get {
                return ResourceManager.GetString("TextSubstitutionProcessDesc", resourceCulture);
            }
        }

        public static string TextSubstitutionProcessDisplayName {
            get {
                return ResourceManager.GetString("TextSubstitutionProcessDisplayName", resourceCulture);
            }
        }

        public static string TextSubstitutionsDisplayName {
            get {
                return ResourceManager.GetString("TextSubstitutionsDisplayName", resourceCulture);
            }
        }

        public static string TextSubstitutionsInstructions {
            get {
                return ResourceManager.GetString("TextSubstitutionsInstructions", resourceCulture);
            }
        }

        public static string TextTokenizer_AddNewToken {
            get {
                return ResourceManager.GetString("TextTokenizer_AddNewToken", resourceCulture);
            }
        }

        public static string TextTokenizer_EditToken {
            get {
                return ResourceManager.GetString("TextTokenizer_EditToken", resourceCulture);
            }
        }

        public static string TextTokenizer_Find {
            get {
                return ResourceManager.GetString("TextTokenizer_Find", resourceCulture);
            }
        }

        public static string TextTokenizer_NewToken {
            get {
                return ResourceManager.GetString("TextTokenizer_NewToken", resourceCulture);
            }
        }

        public static string TextTokenizer_Title {
            get {
                return ResourceManager.GetString("TextTokenizer_Title", resourceCulture);
            }
        }

        public static string TextTokenizerMultiValued {
            get {
                return ResourceManager.GetString("TextTokenizerMultiValued", resourceCulture);
            }
        }

        public static string TextTokenizerProcessDesc {
            get {
                return ResourceManager.GetString("TextTokenizerProcessDesc", resourceCulture);
            }
        }

        public static string TextTokenizerProcessDisplayName {
            get {
                return ResourceManager.GetString("TextTokenizerProcessDisplayName", resourceCulture);
            }
        }

        public static string TextTokenizerTokensDisplayName {
            get {
                return ResourceManager.GetString("TextTokenizerTokensDisplayName", resourceCulture);
            }
        }

        public static string TextTokenizerTokensInstructions {
            get {
                return ResourceManager.GetString("TextTokenizerTokensInstructions", resourceCulture);
            }
        }

        public static string TokenAggregatorProcessDesc {
            get {
                return ResourceManager.GetString("TokenAggregatorProcessDesc", resourceCulture);
            }
        }

        public static string TokenAggregatorProcessDisplayName {
            get {
                return ResourceManager.GetString("TokenAggregatorProcessDisplayName", resourceCulture);
            }
        }

        public static System.Drawing.Icon TokenAggregatorProcessIcon {
            get {
                object obj = ResourceManager.GetObject("TokenAggregatorProcessIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string TokenAssignerDesc {
            get {
                return ResourceManager.GetString("TokenAssignerDesc", resourceCulture);
            }
        }

        public static string TokenAssignerDisplayName {
            get {
                return ResourceManager.GetString("TokenAssignerDisplayName", resourceCulture);
            }
        }

        public static System.Drawing.Icon TokenAssignerIcon {
            get {
                object obj = ResourceManager.GetObject("TokenAssignerIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string TokenCaptureDisplayName {
            get {
                return ResourceManager.GetString("TokenCaptureDisplayName", resourceCulture);
            }
        }

        public static string TokenCaptureInstructions {
            get {
                return ResourceManager.GetString("TokenCaptureInstructions", resourceCulture);
            }
        }

        public static string TokenCollectorDefaultValueDisplayName {
            get {
                return ResourceManager.GetString("TokenCollectorDefaultValueDisplayName", resourceCulture);
            }
        }

        public static string TokenCollectorDefaultValueInstructions {
            get {
                return ResourceManager.GetString("TokenCollectorDefaultValueInstructions", resourceCulture);
            }
        }

        public static System.Drawing.Icon TokenCollectorIcon {
            get {
                object obj = ResourceManager.GetObject("TokenCollectorIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string TokenCollectorProcessDesc {
            get {
                return ResourceManager.GetString("TokenCollectorProcessDesc", resourceCulture);
            }
        }

        public static string TokenCollectorProcessDisplayName {
            get {
                return ResourceManager.GetString("TokenCollectorProcessDisplayName", resourceCulture);
            }
        }

        public static string TokenCollectorTokenDisplayName {
            get {
                return ResourceManager.GetString("TokenCollectorTokenDisplayName", resourceCulture);
            }
        }

        public static string TokenCollectorTokenInstructions {
            get {
                return ResourceManager.GetString("TokenCollectorTokenInstructions", resourceCulture);
            }
        }

        public static string TokenConditionDisplayName {
            get {
                return ResourceManager.GetString("TokenConditionDisplayName", resourceCulture);
            }
        }

        public static string TokenConditionEditor_DefaultInstructions {
            get {
                return ResourceManager.GetString("TokenConditionEditor_DefaultInstructions", resourceCulture);
            }
        }

        public static string TokenEndChar {
            get {
                return ResourceManager.GetString("TokenEndChar", resourceCulture);
            }
        }

        public static string TokenIdConditionDisplayName {
            get {
                return ResourceManager.GetString("TokenIdConditionDisplayName", resourceCulture);
            }
        }

        public static System.Drawing.Icon TokenIdentifierIcon {
            get {
                object obj = ResourceManager.GetObject("TokenIdentifierIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string TokenIdentifierProcessDesc {
            get {
                return ResourceManager.GetString("TokenIdentifierProcessDesc", resourceCulture);
            }
        }

        public static string TokenIdentifierProcessDisplayName {
            get {
                return ResourceManager.GetString("TokenIdentifierProcessDisplayName", resourceCulture);
            }
        }

        public static string TokenInstructions {
            get {
                return ResourceManager.GetString("TokenInstructions", resourceCulture);
            }
        }

        public static string TokenInstructionsSecondary {
            get {
                return ResourceManager.GetString("TokenInstructionsSecondary", resourceCulture);
            }
        }

        public static System.Drawing.Icon TokenRetrieverIcon {
            get {
                object obj = ResourceManager.GetObject("TokenRetrieverIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string TokenRetrieverProcessDesc {
            get {
                return ResourceManager.GetString("TokenRetrieverProcessDesc", resourceCulture);
            }
        }

        public static string TokenRetrieverProcessDisplayName {
            get {
                return ResourceManager.GetString("TokenRetrieverProcessDisplayName", resourceCulture);
            }
        }

        public static string TokenRetrieverTokenDisplayName {
            get {
                return ResourceManager.GetString("TokenRetrieverTokenDisplayName", resourceCulture);
            }
        }

        public static string TokenRetrieverTokenInstructions {
            get {
                return ResourceManager.GetString("TokenRetrieverTokenInstructions", resourceCulture);
            }
        }

        public static string TokenStartChar {
            get {
                return ResourceManager.GetString("TokenStartChar", resourceCulture);
            }
        }

        public static string TokenSubstitution_AddNewSubstitution {
            get {
                return ResourceManager.GetString("TokenSubstitution_AddNewSubstitution", resourceCulture);
            }
        }

        public static string TokenSubstitution_SubstitutionTitle {
            get {
                return ResourceManager.GetString("TokenSubstitution_SubstitutionTitle", resourceCulture);
            }
        }

        public static System.Drawing.Icon TokenSubstitutionIcon {
            get {
                object obj = ResourceManager.GetObject("TokenSubstitutionIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string TokenSubstitutionProcessDesc {
            get {
                return ResourceManager.GetString("TokenSubstitutionProcessDesc", resourceCulture);
            }
        }

        public static string TokenSubstitutionProcessDisplayName {
            get {
                return ResourceManager.GetString("TokenSubstitutionProcessDisplayName", resourceCulture);
            }
        }

        public static string TokenSubstitutionReplaceIn {
            get {
                return ResourceManager.GetString("TokenSubstitutionReplaceIn", resourceCulture);
            }
        }

        public static string TokenSubstitutionsDisplayName {
            get {
                return ResourceManager.GetString("TokenSubstitutionsDisplayName", resourceCulture);
            }
        }

        public static string TokenSubstitutionsInstructions {
            get {
                return ResourceManager.GetString("TokenSubstitutionsInstructions", resourceCulture);
            }
        }

        public static string TokenSubstitutionSubInPlace {
            get {
                return ResourceManager.GetString("TokenSubstitutionSubInPlace", resourceCulture);
            }
        }

        public static string TokenVerification_AddItem {
            get {
                return ResourceManager.GetString("TokenVerification_AddItem", resourceCulture);
            }
        }

        public static string TokenVerification_ClearData {
            get {
                return ResourceManager.GetString("TokenVerification_ClearData", resourceCulture);
            }
        }

        public static string TokenVerification_Column {
            get {
                return ResourceManager.GetString("TokenVerification_Column", resourceCulture);
            }
        }

        public static string TokenVerification_DetermineAction {
            get {
                return ResourceManager.GetString("TokenVerification_DetermineAction", resourceCulture);
            }
        }

        public static string TokenVerification_DetermineActionInstructions {
            get {
                return ResourceManager.GetString("TokenVerification_DetermineActionInstructions", resourceCulture);
            }
        }

        public static string TokenVerification_MarkUnverified {
            get {
                return ResourceManager.GetString("TokenVerification_MarkUnverified", resourceCulture);
            }
        }

        public static string TokenVerification_RecordTitle {
            get {
                return ResourceManager.GetString("TokenVerification_RecordTitle", resourceCulture);
            }
        }

        public static string TokenVerification_Table {
            get {
                return ResourceManager.GetString("TokenVerification_Table", resourceCulture);
            }
        }

        public static string TokenVerification_ValidateMultiple {
            get {
                return ResourceManager.GetString("TokenVerification_ValidateMultiple", resourceCulture);
            }
        }

        public static string TokenVerification_Value {
            get {
                return ResourceManager.GetString("TokenVerification_Value", resourceCulture);
            }
        }

        public static string TokenVerification_Verifications {
            get {
                return ResourceManager.GetString("TokenVerification_Verifications", resourceCulture);
            }
        }

        public static string TokenVerification_VerificationsInstructions {
            get {
                return ResourceManager.GetString("TokenVerification_VerificationsInstructions", resourceCulture);
            }
        }

        public static string TokenVerificationDescription {
            get {
                return ResourceManager.GetString("TokenVerificationDescription", resourceCulture);
            }
        }

        public static string TokenVerificationDisplayName {
            get {
                return ResourceManager.GetString("TokenVerificationDisplayName", resourceCulture);
            }
        }

        public static string TokenVerificationEditor_ChooseAColumn {
            get {
                return ResourceManager.GetString("TokenVerificationEditor_ChooseAColumn", resourceCulture);
            }
        }

        public static string TokenVerificationEditor_ChooseATable {
            get {
                return ResourceManager.GetString("TokenVerificationEditor_ChooseATable", resourceCulture);
            }
        }

        public static System.Drawing.Icon TokenVerificationIcon {
            get {
                object obj = ResourceManager.GetObject("TokenVerificationIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string Toolbox_WhatIsThis {
            get {
                return ResourceManager.GetString("Toolbox_WhatIsThis", resourceCulture);
            }
        }

        public static string TriggerDisplayName {
            get {
                return ResourceManager.GetString("TriggerDisplayName", resourceCulture);
            }
        }

        public static string TriggerInstructions {
            get {
                return ResourceManager.GetString("TriggerInstructions", resourceCulture);
            }
        }

        public static string True {
            get {
                return ResourceManager.GetString("True", resourceCulture);
            }
        }

        public static System.Drawing.Icon UpArrow {
            get {
                object obj = ResourceManager.GetObject("UpArrow", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string UPCADisplayName {
            get {
                return ResourceManager.GetString("UPCADisplayName", resourceCulture);
            }
        }

        public static string UPCEDisplayName {
            get {
                return ResourceManager.GetString("UPCEDisplayName", resourceCulture);
            }
        }

        public static string UseCheckSumDisplayName {
            get {
                return ResourceManager.GetString("UseCheckSumDisplayName", resourceCulture);
            }
        }

        public static string UseCheckSumInstructions {
            get {
                return ResourceManager.GetString("UseCheckSumInstructions", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap VerticalBarcode {
            get {
                object obj = ResourceManager.GetObject("VerticalBarcode", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string VerticalDisplayName {
            get {
                return ResourceManager.GetString("VerticalDisplayName", resourceCulture);
            }
        }

        public static string View {
            get {
                return ResourceManager.GetString("View", resourceCulture);
            }
        }

        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }

        public static string ZF_NoFieldsAvailable {
            get {
                return ResourceManager.GetString("ZF_NoFieldsAvailable", resourceCulture);
            }
        }

        public static string ZF_NoSamples {
            get {
                return ResourceManager.GetString("ZF_NoSamples", resourceCulture);
            }
        }

        public static string ZF_PickASample {
            get {
                return ResourceManager.GetString("ZF_PickASample", resourceCulture);
            }
        }

        public static string ZF_SelectAField {
            get {
                return ResourceManager.GetString("ZF_SelectAField", resourceCulture);
            }
        }

        public static System.Drawing.Icon Zone_OCR {
            get {
                object obj = ResourceManager.GetObject("Zone_OCR", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string ZoneActionClearDisplayName {
            get {
                return ResourceManager.GetString("ZoneActionClearDisplayName", resourceCulture);
            }
        }

        public static string ZoneActionDisplayName {
            get {
                return ResourceManager.GetString("ZoneActionDisplayName", resourceCulture);
            }
        }

        public static string ZoneActionIconDisplayName {
            get {
                return ResourceManager.GetString("ZoneActionIconDisplayName", resourceCulture);
            }
        }

        public static string ZoneActionInstructions {
            get {
                return ResourceManager.GetString("ZoneActionInstructions", resourceCulture);
            }
        }

        public static string ZoneActionsDisplayName {
            get {
                return ResourceManager.GetString("ZoneActionsDisplayName", resourceCulture);
            }
        }

        public static string ZoneOCRProcessDisplayName {
            get {
                return ResourceManager.GetString("ZoneOCRProcessDisplayName", resourceCulture);
            }
        }

        public static string ZoneOCRRegionDisplayName {
            get {
                return ResourceManager.GetString("ZoneOCRRegionDisplayName", resourceCulture);
            }
        }

        public static string ZoneOCRRegionInstructions {
            get {
                return ResourceManager.GetString("ZoneOCRRegionInstructions", resourceCulture);
            }
        }

        public static string ZoneOrientation0DisplayName {
            get {
                return ResourceManager.GetString("ZoneOrientation0DisplayName", resourceCulture);
            }
        }

        public static string ZoneOrientation180DisplayName {
            get {
                return ResourceManager.GetString("ZoneOrientation180DisplayName", resourceCulture);
            }
        }

        public static string ZoneOrientation270DisplayName {
            get {
                return ResourceManager.GetString("ZoneOrientation270DisplayName", resourceCulture);
            }
        }

        public static string ZoneOrientation90DisplayName {
            get {
                return ResourceManager.GetString("ZoneOrientation90DisplayName", resourceCulture);
            }
        }
    }
}
