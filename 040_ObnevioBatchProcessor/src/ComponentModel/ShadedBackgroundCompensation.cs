/*
 * Compensation levels for shaded backgrounds, from None (0) through High (3), with Specified (4)
 * set apart.
 */
namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Options for compensating for shaded backgrounds.
/// </summary>
public enum ShadedBackgroundCompensation
{
    [SRDisplayName( "ShadedBackgroundNoneDisplayName" )]
    None = 0,
    [SRDisplayName( "ShadedBackgroundLowDisplayName" )]
    Low = 1,
    [SRDisplayName( "ShadedBackgroundMediumDisplayName" )]
    Medium = 2,
    [SRDisplayName( "ShadedBackgroundHighDisplayName" )]
    High = 3,
    /// <summary>
    /// Each value is fixed explicitly, so stored numbers keep their meaning even if members are
    /// reordered.
    /// </summary>
    [SRDisplayName( "ShadedBackgroundSpecifiedDisplayName" )]
    Specified = 4
}
