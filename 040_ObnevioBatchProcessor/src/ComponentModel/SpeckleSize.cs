namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Maximum size of speck to remove.
/// </summary>
public enum SpeckleSize
{
    /// <summary>
    /// Small to Large are 0 to 2; Specified (3) is a separate choice, not a larger size.
    /// </summary>
    [SRDisplayName( "SpeckleSizeSmallDisplayName" )]
    Small = 0,
    [SRDisplayName( "SpeckleSizeMediumDisplayName" )]
    Medium = 1,
    [SRDisplayName( "SpeckleSizeLargeDisplayName" )]
    Large = 2,
    [SRDisplayName( "SpeckleSizeSpecifiedDisplayName" )]
    Specified = 3
}
