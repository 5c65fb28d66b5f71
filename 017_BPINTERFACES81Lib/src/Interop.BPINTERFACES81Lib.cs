/*
 * Declares COM event sink helpers for three event interfaces and the enums those interfaces use.
 * Each sink helper method checks its own delegate field and, if one is set, calls it with the
 * arguments unchanged, so events reach managed code only through those delegates. The constructors
 * set the cookie to zero and clear every delegate, so a new helper ignores all events until
 * handlers are assigned. The enums are plain value sets: token flags, rotation angles in degrees
 * and annotation kinds, and each has a second enum with the same members and values.
 */
namespace BPINTERFACES81Lib
{
	using System.Runtime.InteropServices;
	using System;
	
	/// <summary>
	/// _IBPOutputProcessExEvents_SinkHelper
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed partial class _IBPOutputProcessExEvents_SinkHelper
	{
		/// <summary>
		/// OnDocumentStarted
		/// </summary>
		public void OnDocumentStarted(string a, int b)
		{
			// When no handler is assigned, the event is ignored rather than causing a
			// NullReferenceException; every method in these helpers follows this check-then-invoke
			// pattern.
			if(m_OnDocumentStartedDelegate != null)
				m_OnDocumentStartedDelegate(a, b);
			return;
		}
		
		/// <summary>
		/// OnDocumentStored
		/// </summary>
		public void OnDocumentStored(string a)
		{
			if(m_OnDocumentStoredDelegate != null)
				m_OnDocumentStoredDelegate(a);
			return;
		}
		
		/// <summary>
		/// OnPageStored
		/// </summary>
		public void OnPageStored(string a, int b)
		{
			if(m_OnPageStoredDelegate != null)
				m_OnPageStoredDelegate(a, b);
			return;
		}
		
		/// <summary>
		/// Error
		/// </summary>
		public void Error(string a, string b, int c)
		{
			// All three arguments are passed to the handler in the order they were received.
			if(m_ErrorDelegate != null)
				m_ErrorDelegate(a, b, c);
			return;
		}
		
		/// <summary>
		/// Warning
		/// </summary>
		public void Warning(string a, string b)
		{
			if(m_WarningDelegate != null)
				m_WarningDelegate(a, b);
			return;
		}
		
		/// <summary>
		/// Info
		/// </summary>
		public void Info(string a, string b)
		{
			if(m_InfoDelegate != null)
				m_InfoDelegate(a, b);
			return;
		}
		
		/// <summary>
		/// _IBPOutputProcessExEvents_SinkHelper..ctor
		/// </summary>
		internal _IBPOutputProcessExEvents_SinkHelper()
		{
			// The constructor is internal, so only code in this assembly can create a helper, and
			// a new helper starts with no handlers attached.
			m_dwCookie = 0;
			m_OnDocumentStartedDelegate = null;
			m_OnDocumentStoredDelegate = null;
			m_OnPageStoredDelegate = null;
			m_ErrorDelegate = null;
			m_WarningDelegate = null;
			m_InfoDelegate = null;
		}
	}
	
	/// <summary>
	/// The Guid attribute gives the enum the identity recorded for it in the type library.
	/// </summary>
	[Guid("01BDB6AB-6F85-4302-8F79-FCCB83F0E0DB")]
	public enum BPTokenType : int
	{
		/// <summary>
		/// Each value is a separate bit, so values can be combined with bitwise OR and tested with
		/// AND; for example, bpTokenTypeDocument | bpTokenTypeReadOnly is 8 | 0x10 = 0x18. Zero
		/// sets no bits.
		/// </summary>
		bpTokenTypeUndefined = 0,
		bpTokenTypeGlobal = 1,
		bpTokenTypeProcess = 2,
		bpTokenTypePage = 4,
		bpTokenTypeDocument = 8,
		bpTokenTypeReadOnly = 0x10,
		/// <summary>
		/// The behaviour flags start at 0x100, which leaves them clear of the scope bits 1 to 8 and
		/// the 0x10 read-only bit.
		/// </summary>
		bpTokenTypeHidden = 0x100,
		bpTokenTypeMultiValued = 0x200,
		bpTokenTypeReplaceAlways = 0x400,
		bpTokenTypeReplaceIfBlank = 0x800,
		bpTokenTypeAppendToValue = 0x1000,
	}
	
	[Guid("A40749CD-2AA5-4F05-849B-109C3151C93B")]
	public enum BPRotation : int
	{
		/// <summary>
		/// Each value equals its angle in degrees, so casting to int gives the angle directly; for
		/// example, (int)BPRotate270 is 270.
		/// </summary>
		BPRotate0 = 0,
		BPRotate90 = 90,
		BPRotate180 = 180,
		BPRotate270 = 270,
	}
	
	[Guid("E5D0F3B5-F165-4E5E-AF14-E0EA128EDFF8")]
	public enum BPAnnotationTypeEx : int
	{
		/// <summary>
		/// The values are not contiguous: 1, 3, 5 and 7 have no name, and a cast from one of those
		/// ints produces an unnamed value.
		/// </summary>
		bpHighlight = 0,
		bpBlackout = 2,
		bpStrikeout = 4,
		bpUnderline = 6,
		bpStickyNote = 8,
		bpAttachment = 9,
		bpTextbox = 10,
		bpBitmap = 11,
		bpLine = 12,
		bpRectangle = 13,
		bpPolygon = 14,
		bpCallout = 15,
		bpStamp = 16,
		bpFreehand = 17,
		bpUnknown = 18,
	}
	
	/// <summary>
	/// _IBPDocumentClassEvents_SinkHelper
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed partial class _IBPDocumentClassEvents_SinkHelper
	{
		/// <summary>
		/// Info
		/// </summary>
		public void Info(string a)
		{
			// Here the handler receives only the message argument, while Error also passes an int.
			if(m_InfoDelegate != null)
				m_InfoDelegate(a);
			return;
		}
		
		/// <summary>
		/// Error
		/// </summary>
		public void Error(string a, int b)
		{
			if(m_ErrorDelegate != null)
				m_ErrorDelegate(a, b);
			return;
		}
		
		/// <summary>
		/// Warning
		/// </summary>
		public void Warning(string a)
		{
			if(m_WarningDelegate != null)
				m_WarningDelegate(a);
			return;
		}
		
		/// <summary>
		/// _IBPDocumentClassEvents_SinkHelper..ctor
		/// </summary>
		internal _IBPDocumentClassEvents_SinkHelper()
		{
			// A new helper forwards nothing until Info, Error or Warning handlers are set.
			m_dwCookie = 0;
			m_InfoDelegate = null;
			m_ErrorDelegate = null;
			m_WarningDelegate = null;
		}
	}
	
	/// <summary>
	/// __MIDL___MIDL_itf_BPInterfaces81_0000_0035_0001
	/// </summary>
	public enum __MIDL___MIDL_itf_BPInterfaces81_0000_0035_0001
	{
		/// <summary>
		/// This enum has the same names and values as BPAnnotationTypeEx, so an int cast between
		/// the two maps each member to the member with the same name.
		/// </summary>
		bpHighlight = 0,
		bpBlackout = 2,
		bpStrikeout = 4,
		bpUnderline = 6,
		bpStickyNote = 8,
		bpAttachment = 9,
		bpTextbox = 10,
		bpBitmap = 11,
		bpLine = 12,
		bpRectangle = 13,
		bpPolygon = 14,
		bpCallout = 15,
		bpStamp = 16,
		bpFreehand = 17,
		bpUnknown = 18,
	}
	
	/// <summary>
	/// __MIDL___MIDL_itf_BPInterfaces81_0000_0035_0003
	/// </summary>
	public enum __MIDL___MIDL_itf_BPInterfaces81_0000_0035_0003
	{
		/// <summary>
		/// These are the same bit values as BPTokenType, so combined flags keep their meaning when
		/// cast between the two enums.
		/// </summary>
		bpTokenTypeUndefined = 0,
		bpTokenTypeGlobal = 1,
		bpTokenTypeProcess = 2,
		bpTokenTypePage = 4,
		bpTokenTypeDocument = 8,
		bpTokenTypeReadOnly = 0x10,
		bpTokenTypeHidden = 0x100,
		bpTokenTypeMultiValued = 0x200,
		bpTokenTypeReplaceAlways = 0x400,
		bpTokenTypeReplaceIfBlank = 0x800,
		bpTokenTypeAppendToValue = 0x1000,
	}
	
	/// <summary>
	/// __MIDL___MIDL_itf_BPInterfaces81_0000_0035_0002
	/// </summary>
	public enum __MIDL___MIDL_itf_BPInterfaces81_0000_0035_0002
	{
		/// <summary>
		/// These values match BPRotation and are likewise angles in degrees.
		/// </summary>
		BPRotate0 = 0,
		BPRotate90 = 90,
		BPRotate180 = 180,
		BPRotate270 = 270,
	}
	
	/// <summary>
	/// _IBPZoneExEvents_SinkHelper
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed partial class _IBPZoneExEvents_SinkHelper
	{
		/// <summary>
		/// OnLeftChanged
		/// </summary>
		public void OnLeftChanged(int a, int b)
		{
			// Both int arguments are passed to the handler in the order received; the same holds
			// for the top, width and height events.
			if(m_OnLeftChangedDelegate != null)
				m_OnLeftChangedDelegate(a, b);
			return;
		}
		
		/// <summary>
		/// OnTopChanged
		/// </summary>
		public void OnTopChanged(int a, int b)
		{
			if(m_OnTopChangedDelegate != null)
				m_OnTopChangedDelegate(a, b);
			return;
		}
		
		/// <summary>
		/// OnWidthChanged
		/// </summary>
		public void OnWidthChanged(int a, int b)
		{
			if(m_OnWidthChangedDelegate != null)
				m_OnWidthChangedDelegate(a, b);
			return;
		}
		
		/// <summary>
		/// OnHeightChanged
		/// </summary>
		public void OnHeightChanged(int a, int b)
		{
			if(m_OnHeightChangedDelegate != null)
				m_OnHeightChangedDelegate(a, b);
			return;
		}
		
		/// <summary>
		/// OnUnitsChanged
		/// </summary>
		public void OnUnitsChanged(ZoneExUnitEnum a, ZoneExUnitEnum b)
		{
			// This event carries ZoneExUnitEnum values instead of ints, and both are passed
			// through unchanged.
			if(m_OnUnitsChangedDelegate != null)
				m_OnUnitsChangedDelegate(a, b);
			return;
		}
		
		/// <summary>
		/// OnNameChanged
		/// </summary>
		public void OnNameChanged(string a, string b)
		{
			if(m_OnNameChangedDelegate != null)
				m_OnNameChangedDelegate(a, b);
			return;
		}
		
		/// <summary>
		/// _IBPZoneExEvents_SinkHelper..ctor
		/// </summary>
		internal _IBPZoneExEvents_SinkHelper()
		{
			// Clearing all six handlers means no zone change is reported until a delegate is
			// assigned.
			m_dwCookie = 0;
			m_OnLeftChangedDelegate = null;
			m_OnTopChangedDelegate = null;
			m_OnWidthChangedDelegate = null;
			m_OnHeightChangedDelegate = null;
			m_OnUnitsChangedDelegate = null;
			m_OnNameChangedDelegate = null;
		}
	}
}
