using System;

namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Options for selecting color depth when scanning.  Multiple values can be
/// OR'ed together to support more than one selection from this list.
/// </summary>
/// <remarks>
/// These options are based on the TWAIN option list for PixelTypes.  For
/// more information, look at TWAIN_32.h in the TWAIN directory of the SDK
/// or go to http://www.twain.org/spec.htm and look at data group, image
/// category, TWMD_PIXELTYPE and TWPT_BW, TWPT_GRAY and TWPT_RGB.
/// </remarks>
[Flags]
public enum ScanColorDepths
{
    /// <summary>
    /// Flags: a choice of several depths is their OR, e.g. BlackWhite | Grayscale | Color = 0x7.
    /// NoColor, zero, is the empty choice.
    /// </summary>
    NoColor = 0x0,
    [SRDisplayName( "ColorDepthBlackWhite" )]
    BlackWhite = 0x1,
    [SRDisplayName( "ColorDepthGrayscale" )]
    Grayscale = 0x2,
    [SRDisplayName( "ColorDepthColor" )]
    Color = 0x4,
    [SRDisplayName( "ColorDepthGrayscale16Bit" )]
    Grayscale16Bit = 0x8,
    [SRDisplayName( "ColorDepthColor16Bit" )]
    Color16Bit = 0x10,
    /// <summary>
    /// Bit values do not follow bit depth: Color3Bit is 0x20, the highest bit.
    /// </summary>
    [SRDisplayName( "ColorDepthColor3Bit" )]
    Color3Bit = 0x20
}
