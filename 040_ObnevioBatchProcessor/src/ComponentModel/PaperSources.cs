using System;

namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Options for selecting paper source.  Multiple values can be
/// OR'ed together to support multiple selections from the same list.
/// </summary>
/// <remarks>
/// These options are based on TWAIN values.  For more info, look at
/// TWAIN_32.h or TWCC.h in the TWAIN directory of the SDK.
/// </remarks>
[Flags]
public enum PaperSources
{
	/// <summary>
	/// Flags: several sources combine with |, e.g. Flatbed | Feeder = 0x6. NoSource, the zero
	/// value, is the empty selection.
	/// </summary>
	NoSource = 0x0,
	[SRDisplayName( "PaperSourceAutomatic" )]
	AutomaticSource = 0x1,
	[SRDisplayName( "PaperSourceFlatbed" )]
	Flatbed = 0x2,
	[SRDisplayName( "PaperSourceFeeder" )]
	Feeder = 0x4,
	[SRDisplayName( "PaperSourceDuplex" )]
	Duplex = 0x8,
	[SRDisplayName( "PaperSourceDoubleSided" )]
	DoubleSided = 0x10
}
