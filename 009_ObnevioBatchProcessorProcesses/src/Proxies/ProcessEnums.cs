/*
 * Enumerations for the choices shown in process edit panels. Each member carries an SRDisplayName
 * attribute whose string is a resource key for its display text. Each member also has an explicit
 * number, so a stored or cast integer keeps naming the same member, and reordering or renumbering
 * members would change which member an existing integer maps to.
 */
namespace Obnevio.BatchProcessor.Processes.Proxies
{
  public enum BorderSelection
  {
    [SRDisplayName("CropWhiteBordersDisplayName")]
    CropWhiteBorders = 0,
    [SRDisplayName("CropBlackBordersDisplayName")]
    CropBlackBorders = 1,
    [SRDisplayName("FillBlackBordersDisplayName")]
    FillBlackBorders = 2,
  }

  public enum BorderSensitivity
  {
    [SRDisplayName("LowSensitivityDisplayName")]
    Low = 0,
    [SRDisplayName("MediumSensitivityDisplayName")]
    Medium = 1,
    [SRDisplayName("HighSensitivityDisplayName")]
    High = 2,
    [SRDisplayName("SpecifiedSensitivityDisplayName")]
    Specified = 3,
  }

  public enum CharacterReconstruction
  {
    [SRDisplayName("CharacterReconstructionNoneDisplayName")]
    None = 0,
    [SRDisplayName("CharacterReconstructionSmallDisplayName")]
    Small = 1,
    [SRDisplayName("CharacterReconstructionMediumDisplayName")]
    Medium = 2,
    [SRDisplayName("CharacterReconstructionLargeDisplayName")]
    Large = 3,
    [SRDisplayName("CharacterReconstructionSpecifiedDisplayName")]
    Specified = 4,
    // The names other callers give the same levels.
    [System.ComponentModel.Browsable(false)]
    Minimum = Small,
    /// <summary>
    /// Minimum and Light share the values 1 and 2 with Small and Medium, so they compare equal and
    /// parse to the same value. Because two names share one value, ToString on 1 or 2 is not
    /// guaranteed to give Small or Medium. Browsable(false) keeps the aliases out of the property
    /// grid.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    Light = Medium,
  }

  public enum LineCleanup
  {
    [SRDisplayName("LineCleanupNoneDisplayName")]
    None = 0,
    [SRDisplayName("LineCleanupSmallDisplayName")]
    Small = 1,
    [SRDisplayName("LineCleanupMediumDisplayName")]
    Medium = 2,
    [SRDisplayName("LineCleanupLargeDisplayName")]
    Large = 3,
    [SRDisplayName("LineCleanupSpecifiedDisplayName")]
    Specified = 4,
  }

  public enum LineGap
  {
    [SRDisplayName("LineGapNoneDisplayName")]
    None = 0,
    [SRDisplayName("LineGapSmallDisplayName")]
    Small = 1,
    [SRDisplayName("LineGapMediumDisplayName")]
    Medium = 2,
    [SRDisplayName("LineGapLargeDisplayName")]
    Large = 3,
    [SRDisplayName("LineGapSpecifiedDisplayName")]
    Specified = 4,
  }

  public enum LineOrientation
  {
    [SRDisplayName("HorizontalDisplayName")]
    Horizontal = 0,
    [SRDisplayName("VerticalDisplayName")]
    Vertical = 1,
  }

  public enum LineSize
  {
    [SRDisplayName("LineSizeShortDisplayName")]
    Short = 0,
    [SRDisplayName("LineSizeMediumDisplayName")]
    Medium = 1,
    [SRDisplayName("LineSizeLongDisplayName")]
    Long = 2,
    [SRDisplayName("LineSizeSpecifiedDisplayName")]
    Specified = 3,
  }

  public enum LineThickness
  {
    [SRDisplayName("LineThicknessThinDisplayName")]
    Thin = 0,
    [SRDisplayName("LineThicknessMediumDisplayName")]
    Medium = 1,
    [SRDisplayName("LineThicknessThickDisplayName")]
    Thick = 2,
    [SRDisplayName("LineThicknessSpecifiedDisplayName")]
    Specified = 3,
  }

  public enum RegionType
  {
    [SRDisplayName("EntirePageDisplayName")]
    EntirePage = 0,
    [SRDisplayName("RegionDisplayName")]
    Region = 1,
  }

  public enum ResizeQuality
  {
    [SRDisplayName("ResizeQualityLowDisplayName")]
    Low = 0,
    [SRDisplayName("ResizeQualityMediumDisplayName")]
    Medium = 1,
    [SRDisplayName("ResizeQualityHighDisplayName")]
    High = 2,
  }

  public enum SkewDetection
  {
    [SRDisplayName("SkewLinesDisplayName")]
    Lines = 0,
    [SRDisplayName("SkewTextDisplayName")]
    Text = 1,
    [SRDisplayName("SkewAngleDisplayName")]
    Angle = 2,
  }

  /// <summary>
  /// SmoothProcessProxy saves ProcessOrder by member name and reads it back with Enum.Parse, so
  /// renaming Before or After breaks loading saved sessions. When publishing, After makes an
  /// enabled Grow amount negative: Grow 3 is published as DIALATION -3, while Before publishes it
  /// as 3.
  /// </summary>
  public enum SmoothProcessOrder
  {
    [SRDisplayName("SmoothBefore")]
    Before = 0,
    [SRDisplayName("SmoothAfter")]
    After = 1,
  }
}
