using System;
using System.Runtime.InteropServices;

namespace Interop.BPINTERFACES10Lib
{
	// Constants for enum BPAnnotationTypeEx
	[Guid("48B8C784-4B57-472A-9FA1-4C6B388093B5")]
	public enum BPAnnotationTypeEx
	{
		/// <summary>
		/// Values are not consecutive and are stored as raw numbers, so existing values must not be
		/// renumbered.
		/// </summary>
		bpHighlight = 0,
		bpBlackout = 0x2,
		bpStrikeout = 0x4,
		bpUnderline = 0x6,
		bpStickyNote = 0x8,
		bpAttachment = 0x9,
		bpTextbox = 0xa,
		bpBitmap = 0xb,
		bpLine = 0xc,
		bpRectangle = 0xd,
		bpPolygon = 0xe,
		bpCallout = 0xf,
		bpStamp = 0x10,
		bpFreehand = 0x11,
		bpUnknown = 0x12,
	}


	// Constants for enum BPProcessMode
	[Guid("ABFC212F-CCAD-400E-A52C-7DBBA40C13AC")]
	public enum BPProcessMode
	{
		/// <summary>
		/// Values are single bits, so modes can be combined with bitwise OR.
		/// </summary>
		bpProcessModeNone = 0x0,
		bpProcessModeSilent = 0x1,
		bpProcessModeUnattended = 0x2,
		bpProcessModeDebug = 0x4,
		bpProcessModeTest = 0x8,
	}


	// Constants for enum BPProcessTypeEnum
	[Guid("E8E47AA8-4E20-4C6A-84BB-D17DE4A549A0")]
	public enum BPProcessTypeEnum
	{
		bpUnknownProcess = 0x0,
		/// <summary>
		/// The numbering is in blocks; the names with a 6 suffix use a lower block than the names
		/// without one.
		/// </summary>
		bpEngineProcess6 = 0x258,
		bpExtractionProcess6 = 0x259,
		bpEnhancementProcess6 = 0x25A,
		bpFormProcess6 = 0x25B,
		bpOutputProcess6 = 0x2BB,
		bpEngineProcess = 0x2BC,
		bpExtractionProcess = 0x2BD,
		bpEnhancementProcess = 0x2BE,
		bpIdentificationProcess = 0x2BF,
		bpProcess = 0x31E,
		bpOutputProcess = 0x31F,
	}


	// Constants for enum BPRotation
	[Guid("CAE29359-8C0F-48DF-A3B9-318C8131E643")]
	public enum BPRotation
	{
		BPRotate0 = 0x0,
		/// <summary>
		/// Each value equals its angle in degrees, e.g. 0x5A is 90 and 0x10E is 270.
		/// </summary>
		BPRotate90 = 0x5A,
		BPRotate180 = 0xB4,
		BPRotate270 = 0x10E,
	}


	// Constants for enum BPStatusMessageType
	[Guid("625DA75D-047A-4436-A16B-E8458E9DF6CF")]
	public enum BPStatusMessageType
	{
		/// <summary>
		/// Numbering starts at 1; 0 is not a named message type.
		/// </summary>
		bpStatusTypeError = 0x1,
		bpStatusTypeWarning = 0x2,
		bpStatusTypeInformation = 0x3,
	}


	// Constants for enum BPTokenDataType
	[Guid("6A1C0A6F-0934-4535-9C48-30F110D74800")]
	public enum BPTokenDataType
	{
		bpTokenDataTypeUndefined = 0x0,
		bpTokenDataTypeShort = 0x1,
		bpTokenDataTypeLong = 0x2,
		bpTokenDataTypeString = 0x3,
		bpTokenDataTypeDate = 0x4,
		bpTokenDataTypeDateTime = 0x5,
		bpTokenDataTypeCurrency = 0x6,
		bpTokenDataTypeArray = 0x7,
		bpTokenDataTypeBoolean = 0x8,
	}


	// Constants for enum BPTokenType
	[Guid("BA1DEDD6-AACF-4F06-A4D2-2B0419166F70")]
	public enum BPTokenType
	{
		/// <summary>
		/// Values are bit flags, so a scope such as page can be combined with behaviours such as
		/// read-only or hidden; IBPToken.TokenType is an int so it can hold such combinations.
		/// </summary>
		bpTokenTypeUndefined = 0x0,
		bpTokenTypeGlobal = 0x1,
		bpTokenTypeProcess = 0x2,
		bpTokenTypePage = 0x4,
		bpTokenTypeDocument = 0x8,
		bpTokenTypeReadOnly = 0x10,
		bpTokenTypeHidden = 0x100,
		bpTokenTypeMultiValued = 0x200,
		bpTokenTypeReplaceAlways = 0x400,
		bpTokenTypeReplaceIfBlank = 0x800,
		bpTokenTypeAppendToValue = 0x1000,
		// Names the 10 runtime processes (Obnevio.QuickFields.Processes.Runtime) use: a token of no special kind, the multi-valued flag,
		// and a token set from outside the engine (the next free flag).
		bpTokenTypeNormal = bpTokenTypeUndefined,
		bpTokenTypeMultiValue = bpTokenTypeMultiValued,
		bpTokenTypeExternal = 0x2000,
	}

	/// <summary>Whether a token's value has been verified (from the fuller copy of this interop in Obnevio.QuickFields.Processes.Runtime).</summary>
	public enum BPTokenVerificationStatus
	{
		bpTokenStatusVerified = 0,
		bpTokenStatusUnverified = 1
	}
}
