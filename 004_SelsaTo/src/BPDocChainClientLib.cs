/*
 * Declares a token-type enum used by COM interop, plus a second enum with identical members and
 * values, and three sink helper classes for zone, engine and zone-manager events. Each sink method
 * receives one callback with its arguments and forwards them unchanged to the matching delegate
 * field, if one has been assigned. The internal constructors start every helper with a zero cookie
 * and no delegates, so no callback reaches user code until a delegate is set.
 */
using System;
using System.Runtime.InteropServices;

namespace SelsaTo
{
	/// <summary>
	/// Every value after Undefined (0) is a distinct power of two, so values can be OR-ed together,
	/// e.g. Page | ReadOnly = 4 | 0x10 = 0x14.
	/// </summary>
	[Guid("4DB5B1C2-8BFF-4126-A653-E49873E277AC")]
	public enum BPTokenType
	{
		bpTokenTypeUndefined,
		bpTokenTypeGlobal,
		bpTokenTypeProcess,
		/// <summary>
		/// Global and Process take the implicit values 1 and 2, and Page jumps to 4 so that it does
		/// not overlap them.
		/// </summary>
		bpTokenTypePage = 4,
		bpTokenTypeDocument = 8,
		bpTokenTypeReadOnly = 0x10,
		bpTokenTypeHidden = 0x100,
		bpTokenTypeMultiValued = 0x200
	}

	/// <summary>
	/// Has the same member names and numbers as BPTokenType, so casting between the two keeps each
	/// value.
	/// </summary>
	public enum __MIDL___MIDL_itf_BPInterfacesClient_0000_0037_0001
	{
		bpTokenTypeUndefined,
		bpTokenTypeGlobal,
		bpTokenTypeProcess,
		bpTokenTypePage = 4,
		bpTokenTypeDocument = 8,
		bpTokenTypeReadOnly = 0x10,
		bpTokenTypeHidden = 0x100,
		bpTokenTypeMultiValued = 0x200
	}

	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed partial class _IBPZoneExEvents_SinkHelper
	{
		public void OnLeftChanged([In] int nOldLeft, [In] int nNewLeft)
		{
			// Calling a null delegate would throw NullReferenceException, so an event that arrives
			// with no handler assigned is dropped.
			if (m_OnLeftChangedDelegate != null)
			{
				m_OnLeftChangedDelegate(nOldLeft, nNewLeft);
			}
		}

		public void OnTopChanged([In] int nOldTop, [In] int nNewTop)
		{
			if (m_OnTopChangedDelegate != null)
			{
				m_OnTopChangedDelegate(nOldTop, nNewTop);
			}
		}

		public void OnWidthChanged([In] int nOldWidth, [In] int nNewWidth)
		{
			if (m_OnWidthChangedDelegate != null)
			{
				m_OnWidthChangedDelegate(nOldWidth, nNewWidth);
			}
		}

		public void OnHeightChanged([In] int nOldHeight, [In] int nNewHeight)
		{
			if (m_OnHeightChangedDelegate != null)
			{
				m_OnHeightChangedDelegate(nOldHeight, nNewHeight);
			}
		}

		/// <summary>
		/// The old and new units are passed through as enum values, with no conversion of the
		/// position or size figures.
		/// </summary>
		public void OnUnitsChanged([In] ZoneExUnitEnum eOldUnits, [In] ZoneExUnitEnum eNewUnits)
		{
			if (m_OnUnitsChangedDelegate != null)
			{
				m_OnUnitsChangedDelegate(eOldUnits, eNewUnits);
			}
		}

		public void OnNameChanged([In] string strOldName, [In] string strNewName)
		{
			if (m_OnNameChangedDelegate != null)
			{
				m_OnNameChangedDelegate(strOldName, strNewName);
			}
		}

		internal _IBPZoneExEvents_SinkHelper()
		{
			// Zero cookie and null delegates mean the helper forwards nothing until its fields are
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

	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed partial class _IBPEngineExEvents_SinkHelper
	{
		/// <summary>
		/// The attribute marshals the text as a COM BSTR. The error code is passed through without
		/// any check.
		/// </summary>
		public void Error([In][MarshalAs(UnmanagedType.BStr)] string bstrText, [In] int lErrorCode)
		{
			if (m_ErrorDelegate != null)
			{
				m_ErrorDelegate(bstrText, lErrorCode);
			}
		}

		public void Warning([In][MarshalAs(UnmanagedType.BStr)] string bstrText)
		{
			if (m_WarningDelegate != null)
			{
				m_WarningDelegate(bstrText);
			}
		}

		public void Info([In][MarshalAs(UnmanagedType.BStr)] string bstrText)
		{
			if (m_InfoDelegate != null)
			{
				m_InfoDelegate(bstrText);
			}
		}

		public void EngineStarted()
		{
			if (m_EngineStartedDelegate != null)
			{
				m_EngineStartedDelegate();
			}
		}

		public void EngineStopped()
		{
			if (m_EngineStoppedDelegate != null)
			{
				m_EngineStoppedDelegate();
			}
		}

		/// <summary>
		/// The page interface reference is handed to the delegate as received, and may be null if
		/// the caller sends null.
		/// </summary>
		public void PageCreated([In] IBPPageEx pNewPage)
		{
			if (m_PageCreatedDelegate != null)
			{
				m_PageCreatedDelegate(pNewPage);
			}
		}

		public void DocumentCreated([In] IBPDocumentEx pNewDoc)
		{
			if (m_DocumentCreatedDelegate != null)
			{
				m_DocumentCreatedDelegate(pNewDoc);
			}
		}

		internal _IBPEngineExEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_ErrorDelegate = null;
			m_WarningDelegate = null;
			m_InfoDelegate = null;
			m_EngineStartedDelegate = null;
			m_EngineStoppedDelegate = null;
			m_PageCreatedDelegate = null;
			m_DocumentCreatedDelegate = null;
		}
	}

	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed partial class _IBPZoneManagerEvents_SinkHelper
	{
		public void OnAddedZone([In] IBPZoneEx pZone)
		{
			if (m_OnAddedZoneDelegate != null)
			{
				m_OnAddedZoneDelegate(pZone);
			}
		}

		public void OnRemoveZone([In] IBPZoneEx pZone)
		{
			if (m_OnRemoveZoneDelegate != null)
			{
				m_OnRemoveZoneDelegate(pZone);
			}
		}

		internal _IBPZoneManagerEvents_SinkHelper()
		{
			// Resets the cookie and both delegates, as the other helpers do.
			m_dwCookie = 0;
			m_OnAddedZoneDelegate = null;
			m_OnRemoveZoneDelegate = null;
		}
	}
}
