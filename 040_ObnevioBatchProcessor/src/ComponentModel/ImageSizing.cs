/*
 * Ways to size an image, manual, by percentage or by DPI, each with a display-name key.
 */
namespace Obnevio.BatchProcessor.ComponentModel;

public enum ImageSizing
{
    [SRDisplayName( "ImageSizingManualDisplayName" )]
    Manual,
    [SRDisplayName( "ImageSizingPercentageDisplayName" )]
    Percentage,
    [SRDisplayName( "ImageSizingDPIDisplayName" )]
    DPI
}
