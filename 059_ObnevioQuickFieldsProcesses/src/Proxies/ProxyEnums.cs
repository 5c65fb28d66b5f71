/*
 * Declares the option enums that the process proxies expose as editable properties. Most members
 * carry an SRDisplayName key. Members marked Browsable(false) are left out of designer lists but
 * remain valid values that code can assign. Several enums name a TypeConverter, which the property
 * grid uses to turn values into text and back. Enums marked Flags are combined with bitwise OR and
 * tested bit by bit, while the others hold exactly one member at a time.
 */
using System;
using System.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Backed by a byte. Horizontal (17, binary 10001) and Vertical (10, binary 01010) share no
    /// bits, so both together give 27 and each can still be tested on its own with a mask.
    /// </summary>
    [Flags]
    public enum BarcodeDirections : byte
    {
        [SRDisplayName("HorizontalDisplayName")]
        Horizontal = 17,
        [SRDisplayName("VerticalDisplayName")]
        Vertical = 10,
    }

    /// <summary>
    /// Every member is a distinct power of two, though they are not listed in numeric order. QRCode
    /// is 2^30, the highest bit below the int sign bit. For example, Code39 | QRCode = 1073741826,
    /// and masking with either member recovers it.
    /// </summary>
    [Flags]
    public enum BarcodeTypes
    {
        [SRDisplayName("Code39DisplayName")]
        Code39 = 2,
        [SRDisplayName("Code128DisplayName")]
        Code128 = 4,
        [SRDisplayName("CodabarDisplayName")]
        Codabar = 8,
        [SRDisplayName("UPCADisplayName")]
        UPCA = 16,
        [SRDisplayName("UPCEDisplayName")]
        UPCE = 128,
        [SRDisplayName("Code93DisplayName")]
        Code93 = 64,
        [SRDisplayName("I2Of5DisplayName")]
        I2Of5 = 1,
        [SRDisplayName("EAN8DisplayName")]
        EAN8 = 32,
        [SRDisplayName("EAN13DisplayName")]
        EAN13 = 256,
        [SRDisplayName("PDF417DisplayName")]
        PDF417 = 2048,
        [SRDisplayName("DatamatrixDisplayName")]
        Datamatrix = 2097152,
        [SRDisplayName("QRCodeDisplayName")]
        QRCode = 1073741824,
    }

    /// <summary>
    /// A single choice between two members, with no zero-valued "none" entry.
    /// </summary>
    public enum BlackAndWhiteConversion
    {
        [SRDisplayName("BlackAndWhiteConversion_Stamp")]
        ConvertStamp = 0,
        [SRDisplayName("BlackAndWhiteConversion_Image")]
        ConvertImage = 1,
    }

    /// <summary>
    /// Shown through the generic EnumTypeConverterBase, like CharacterPreference's peers
    /// OmniConfidenceMethod, OmniZoneBias and ZoneOrientation.
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverterBase<CharacterPreference>))]
    public enum CharacterPreference
    {
        [SRDisplayName("CharPreferenceLettersDisplayName")]
        Letters = 0,
        [SRDisplayName("CharPreferenceNumbersDisplayName")]
        Numbers = 1,
    }

    /// <summary>
    /// Lines | Text = 3. Sift (4) is hidden from designer lists, yet it stays a legal bit that code
    /// can OR in.
    /// </summary>
    [Flags]
    public enum CleanupAlignmentWithSift
    {
        [SRDisplayName("CleanupAlignmentLines")]
        Lines = 1,
        [SRDisplayName("CleanupAlignmentText")]
        Text = 2,
        [SRDisplayName("CleanupAlignmentSift")]
        [Browsable(false)]
        Sift = 4,
    }

    /// <summary>
    /// Its bits 8 and 16 do not overlap the 1, 2 and 4 used by CleanupAlignmentWithSift. None (0)
    /// is hidden, so a designer offers only Colors and Stats.
    /// </summary>
    [Flags]
    public enum FormIDCleanupPreprocesses
    {
        [Browsable(false)]
        None = 0,
        [SRDisplayName("CleanupAlignmentColors")]
        Colors = 8,
        [SRDisplayName("CleanupAlignmentStats")]
        Stats = 16,
    }

    /// <summary>
    /// Three preset levels numbered 0 to 2, followed by Specified as the last member.
    /// </summary>
    public enum FormIDConfidence
    {
        [SRDisplayName("FormIDConfidenceSmallDisplayName")]
        Small = 0,
        [SRDisplayName("FormIDConfidenceMediumDisplayName")]
        Medium = 1,
        [SRDisplayName("FormIDConfidenceHighDisplayName")]
        Large = 2,
        [SRDisplayName("ConfidenceSpecifiedDisplayName")]
        Specified = 3,
    }

    /// <summary>
    /// This enum is not marked Flags, so its values are separate levels compared as whole numbers.
    /// Specified = 9 is its own value and is not read as a combination of bits.
    /// </summary>
    public enum LineCleanup
    {
        [SRDisplayName("LineCleanupLowDisplayName")]
        Low = 2,
        [SRDisplayName("LineCleanupMediumDisplayName")]
        Medium = 4,
        [SRDisplayName("LineCleanupHighDisplayName")]
        High = 8,
        [SRDisplayName("LineCleanupSpecifiedDisplayName")]
        Specified = 9,
    }

    /// <summary>
    /// Same layout as the confidence enums: three presets from 0 to 2, then Specified = 3.
    /// </summary>
    public enum MinimumLength
    {
        [SRDisplayName("BarcodeLengthSmallDisplayName")]
        Small = 0,
        [SRDisplayName("BarcodeLengthMediumDisplayName")]
        Medium = 1,
        [SRDisplayName("BarcodeLengthLargeDisplayName")]
        Large = 2,
        [SRDisplayName("BarcodeLengthSpecifiedDisplayName")]
        Specified = 3,
    }

    /// <summary>
    /// Carries no display-name attributes, so any UI shows the raw member names.
    /// </summary>
    public enum NumberingFrequency
    {
        Page = 0,
        PageWithReset = 1,
        Document = 2,
    }

    /// <summary>
    /// Five choices, with None at 0 ahead of the three presets and Specified = 4.
    /// </summary>
    public enum OMRAnchorRadius
    {
        [SRDisplayName("AnchorRadiusNoneDisplayName")]
        None = 0,
        [SRDisplayName("AnchorRadiusSmallDisplayName")]
        Small = 1,
        [SRDisplayName("AnchorRadiusMediumDisplayName")]
        Medium = 2,
        [SRDisplayName("AnchorRadiusHighDisplayName")]
        Large = 3,
        [SRDisplayName("AnchorRadiusSpecifiedDisplayName")]
        Specified = 4,
    }

    /// <summary>
    /// Same 0–3 layout as FormIDConfidence.
    /// </summary>
    public enum OMRConfidence
    {
        [SRDisplayName("ConfidenceSmallDisplayName")]
        Small = 0,
        [SRDisplayName("ConfidenceMediumDisplayName")]
        Medium = 1,
        [SRDisplayName("ConfidenceHighDisplayName")]
        Large = 2,
        [SRDisplayName("ConfidenceSpecifiedDisplayName")]
        Specified = 3,
    }

    public enum OMRGroupingType
    {
        [SRDisplayName("OMRMultipleChoice")]
        MultipleChoice = 0,
        [SRDisplayName("OMRIsMarked")]
        IsMarked = 1,
    }

    /// <summary>
    /// Default is the zero member, so a field that is never assigned holds Default.
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverterBase<OmniConfidenceMethod>))]
    public enum OmniConfidenceMethod
    {
        [SRDisplayName("OmniPage_OCM_Default")]
        Default = 0,
        [SRDisplayName("OmniPage_OCM_Average")]
        Average = 1,
        [SRDisplayName("OmniPage_OCM_Outlier")]
        Outlier = 2,
        [SRDisplayName("OmniPage_OCM_Median")]
        Median = 3,
    }

    /// <summary>
    /// Default (0) is hidden, so a field left at its default holds a value that designer lists do
    /// not offer. The remaining 15 members run consecutively from 1 to 15.
    /// </summary>
    public enum OmniFillingMethod
    {
        [SRDisplayName("OmniPage_FM_Default")]
        [Browsable(false)]
        Default = 0,
        [SRDisplayName("OmniPage_FM_OmniFont")]
        OmniFont = 1,
        [SRDisplayName("OmniPage_FM_DraftDot9")]
        DraftDot9 = 2,
        [SRDisplayName("OmniPage_FM_Barcode")]
        Barcode = 3,
        [SRDisplayName("OmniPage_FM_Omr")]
        Omr = 4,
        [SRDisplayName("OmniPage_FM_HandPrint")]
        HandPrint = 5,
        [SRDisplayName("OmniPage_FM_Braille")]
        Braille = 6,
        [SRDisplayName("OmniPage_FM_DraftDot24")]
        DraftDot24 = 7,
        [SRDisplayName("OmniPage_FM_OCRA")]
        OCRA = 8,
        [SRDisplayName("OmniPage_FM_OCRB")]
        OCRB = 9,
        [SRDisplayName("OmniPage_FM_Micr")]
        Micr = 10,
        [SRDisplayName("OmniPage_FM_Barcode2D")]
        Barcode2D = 11,
        [SRDisplayName("OmniPage_FM_DotDigit")]
        DotDigit = 12,
        [SRDisplayName("OmniPage_FM_DashDigit")]
        DashDigit = 13,
        [SRDisplayName("OmniPage_FM_Asian")]
        Asian = 14,
        [SRDisplayName("OmniPage_FM_NoOcr")]
        NoOcr = 15,
    }

    /// <summary>
    /// Uses the converter nested in OmniZoneOptions rather than EnumTypeConverterBase.
    /// </summary>
    [TypeConverter(typeof(OmniZoneOptions.OmniRecognitionModuleConverter))]
    public enum OmniRecognitionModule
    {
        [SRDisplayName("OmniPage_ORM_Auto")]
        Auto = 0,
        [SRDisplayName("OmniPage_ORM_Mtx")]
        Mtx = 1,
        [SRDisplayName("OmniPage_ORM_Mor")]
        Mor = 2,
        [SRDisplayName("OmniPage_ORM_Dot")]
        Dot = 3,
        [SRDisplayName("OmniPage_ORM_Bar")]
        Bar = 4,
        [SRDisplayName("OmniPage_ORM_Omr")]
        Omr = 5,
        [SRDisplayName("OmniPage_ORM_Hnr")]
        Hnr = 6,
        [SRDisplayName("OmniPage_ORM_Rer")]
        Rer = 7,
        [SRDisplayName("OmniPage_ORM_Bra")]
        Bra = 8,
        [SRDisplayName("OmniPage_ORM_Mat")]
        Mat = 9,
        [SRDisplayName("OmniPage_ORM_Bar2d")]
        Bar2d = 10,
        [SRDisplayName("OmniPage_ORM_Plus2W")]
        Plus2W = 11,
        [SRDisplayName("OmniPage_ORM_Frx")]
        Frx = 12,
        [SRDisplayName("OmniPage_ORM_Plus3W")]
        Plus3W = 13,
        [SRDisplayName("OmniPage_ORM_Asian")]
        Asian = 14,
    }

    /// <summary>
    /// Legacy = 0 has no display name and is hidden, so an unset field holds Legacy while the
    /// designer lists only None through Custom.
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverterBase<OmniZoneBias>))]
    public enum OmniZoneBias
    {
        [Browsable(false)]
        Legacy = 0,
        [SRDisplayName("OmniPage_OZB_None")]
        None = 1,
        [SRDisplayName("OmniPage_OZB_Letters")]
        Letters = 2,
        [SRDisplayName("OmniPage_OZB_Numbers")]
        Numbers = 3,
        [SRDisplayName("OmniPage_OZB_Custom")]
        Custom = 4,
    }

    /// <summary>
    /// Three exclusive choices, with DoNothing as the zero default.
    /// </summary>
    public enum PDFPostProcessType
    {
        [SRDisplayName("PdfNoPostProcessing")]
        DoNothing = 0,
        [SRDisplayName("PdfMakeReadOnlyPostProcessing")]
        MakeReadOnly = 1,
        [SRDisplayName("PdfFlattenPostProcessing")]
        Flatten = 2,
    }

    /// <summary>
    /// Numbering starts at 1, so a field of this type left at its default holds 0, which matches no
    /// member.
    /// </summary>
    public enum PageOrientation
    {
        [SRDisplayName("PortraitOrientation")]
        Portrait = 1,
        [SRDisplayName("LandscapeOrientation")]
        Landscape = 2,
        [SRDisplayName("EitherOrientation")]
        Either = 3,
    }

    /// <summary>
    /// No display attributes; None is the zero default.
    /// </summary>
    public enum PostProcessMoveAction
    {
        None = 0,
        Delete = 1,
        Move = 2,
    }

    /// <summary>
    /// Default = 1 is an alias of MarkUnverified and is hidden, as is None. A designer therefore
    /// lists only MarkUnverified and ClearValue. TokenVerificationProxy tests each bit separately,
    /// so the value 3 turns on both ClearToken and MarkToken.
    /// </summary>
    [Flags]
    public enum TokenVerificationAction
    {
        [Browsable(false)]
        None = 0,
        [SRDisplayName("TokenVerification_MarkUnverified")]
        MarkUnverified = 1,
        [SRDisplayName("TokenVerification_ClearData")]
        ClearValue = 2,
        [Browsable(false)]
        Default = 1,
    }

    /// <summary>
    /// Values count steps of the member names in order, from Zero = 0 up to TwoSeventy = 3.
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverterBase<ZoneOrientation>))]
    public enum ZoneOrientation
    {
        [SRDisplayName("ZoneOrientation0DisplayName")]
        Zero = 0,
        [SRDisplayName("ZoneOrientation90DisplayName")]
        Ninety = 1,
        [SRDisplayName("ZoneOrientation180DisplayName")]
        OneEighty = 2,
        [SRDisplayName("ZoneOrientation270DisplayName")]
        TwoSeventy = 3,
    }
}
