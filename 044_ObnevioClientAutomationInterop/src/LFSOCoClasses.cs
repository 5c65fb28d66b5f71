using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Embedded (no-PIA) coclass interfaces of the repository-server COM library, one set per version.
// Each carries its default interface's Guid, as the compiler embeds them; the objects themselves come
// from the registered server (LFSearchListingParams by its CLSID in LFSOHelper, the others as return values).

namespace Obnevio.ClientAutomation.Interop.LFSO80
{
	[ComImport]
	[Guid("E9634E60-671A-4141-BADE-CAD6AA1AD822")]
	[TypeIdentifier]
	public interface LFSearchListingParams : ILFSearchListingParams
	{
	}
}

namespace Obnevio.ClientAutomation.Interop.LFSO81
{
	[ComImport]
	[Guid("54AF05DD-215F-43A6-9D44-7B19B11ECDC0")]
	[TypeIdentifier]
	public interface LFDatabase : ILFDatabase
	{
	}

	[ComImport]
	[Guid("514AD497-2CCF-4072-9337-5C45AE7491BD")]
	[TypeIdentifier]
	public interface LFSearchListingParams : ILFSearchListingParams
	{
	}

	[ComImport]
	[Guid("9B920AD1-58F2-4ADC-AB77-A297CC0764CC")]
	[TypeIdentifier]
	public interface LFSearchResultListing : ILFSearchResultListing
	{
	}
}

namespace Obnevio.ClientAutomation.Interop.LFSO82
{
	[ComImport]
	[Guid("3DDB17B6-8732-4F38-BEC5-8F357A7B6CB9")]
	[TypeIdentifier]
	public interface LFDatabase : ILFDatabase
	{
	}

	[ComImport]
	[Guid("11CF33D0-C3E3-4FE2-AE90-9176E8335E19")]
	[TypeIdentifier]
	public interface LFSearchListingParams : ILFSearchListingParams
	{
	}

	[ComImport]
	[Guid("74325FE9-223C-495A-8CFB-0268D62E150D")]
	[TypeIdentifier]
	public interface LFSearchResultListing : ILFSearchResultListing
	{
	}
}

namespace Obnevio.ClientAutomation.Interop.LFSO83
{
	[ComImport]
	[Guid("603773E3-20F6-429E-983F-BE944112C8F2")]
	[TypeIdentifier]
	public interface LFDatabase : ILFDatabase
	{
	}

	[ComImport]
	[Guid("7C05295C-6AF8-4016-9387-5BBE0AD83CD7")]
	[TypeIdentifier]
	public interface LFSearchListingParams : ILFSearchListingParams
	{
	}

	[ComImport]
	[Guid("AF6847F3-9B2A-481E-88A0-F391FCE4D174")]
	[TypeIdentifier]
	public interface LFSearchResultListing : ILFSearchResultListing
	{
	}
}
