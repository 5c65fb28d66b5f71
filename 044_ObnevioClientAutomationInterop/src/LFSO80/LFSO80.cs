using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO80
{
	// Summary:
	//     Values that represent Column_Type.
	[System.Runtime.InteropServices.Guid("C4529B20-82EE-4268-AC54-772515EECAC7")]
    [TypeIdentifier("DC37D6AD-1489-45B9-8F1E-162CF65E1FB2", "Obnevio.ClientAutomation.Interop.LFSO80.Column_Type")]
    public enum Column_Type
	{
		// Summary:
		//     The ID of entry.
		COLUMN_TYPE_ID = 1,
		//
		// Summary:
		//     The name of entry.
		COLUMN_TYPE_NAME = 2,
		//
		// Summary:
		//     The name of the template assigned to entry.
		COLUMN_TYPE_TEMPLATENAME = 4,
		//
		// Summary:
		//     The name of the disk volume.
		COLUMN_TYPE_VOLUMENAME = 5,
		//
		// Summary:
		//     The path of entry's link.
		COLUMN_TYPE_LINKTO = 6,
		//
		// Summary:
		//     The flags of entry.
		COLUMN_TYPE_FLAGS = 7,
		//
		// Summary:
		//     The date/time when entry was created.
		COLUMN_TYPE_CREATEDATE = 8,
		//
		// Summary:
		//     The date/time when entry was last modified.
		COLUMN_TYPE_LASTDATE = 9,
		//
		// Summary:
		//     The number of pages in entry.
		COLUMN_TYPE_NUMPAGES = 10,
		//
		// Summary:
		//     The highest page of the document that has been rendered to cache.
		COLUMN_TYPE_HIGHESTPAGE = 11,
		//
		// Summary:
		//     The MIME type of the document.
		COLUMN_TYPE_MIMETYPE = 12,
		//
		// Summary:
		//     The file extension attached to the name of the document.
		COLUMN_TYPE_EXTENSION = 13,
		//
		// Summary:
		//     The settings protecting the entry.
		COLUMN_TYPE_PERMISSIONS = 14,
		//
		// Summary:
		//     The type of the entry's link.
		COLUMN_TYPE_LINKTYPE = 15,
		//
		// Summary:
		//     The ID of the volume.
		COLUMN_TYPE_VOLUMEID = 26,
		//
		// Summary:
		//     The ID of the template assigned to entry.
		COLUMN_TYPE_TEMPLATEID = 27,
		//
		// Summary:
		//     The OCR status of the document.
		COLUMN_TYPE_OCREDPAGES = 28,
		//
		// Summary:
		//     Version number of this revision.
		COLUMN_TYPE_VERSION = 31,
		//
		// Summary:
		//     True if this is the latest revision.
		COLUMN_TYPE_ISLATEST_VER = 32,
		//
		// Summary:
		//     True if folder (entry) has sub-folders.
		COLUMN_TYPE_HASCHILDFOLDERS = 34,
		//
		// Summary:
		//     ID of the parent folder of the entry.
		COLUMN_TYPE_PARENTID = 35,
		//
		// Summary:
		//     The path of entry.
		COLUMN_TYPE_PATH = 36,
		//
		// Summary:
		//     The number of entries that match the search results.
		COLUMN_TYPE_HITCOUNT = 37,
		//
		// Summary:
		//     The display name of the entry.
		COLUMN_TYPE_DISPLAYNAME = 38,
		//
		// Summary:
		//     The type of the entry.
		COLUMN_TYPE_ENTRYTYPE = 39,
		//
		// Summary:
		//     True if the document is indexed.
		COLUMN_TYPE_ISINDEXED = 40,
		/// <summary>
		/// The values that follow are gaps in the numbering rather than errors. They must keep the
		/// server's numeric values, because callers pass raw ints that are cast to this enum.
		/// </summary>
		COLUMN_TYPE_PERMISSIONS_RAW = 41,
		COLUMN_TYPE_CREATOR_SID = 42,
		COLUMN_TYPE_COLOR = 43,
		COLUMN_TYPE_DOCLINK = 48,
		COLUMN_TYPE_TAGS = 49,
		COLUMN_TYPE_UUID = 51,
		COLUMN_TYPE_ELEC_SIZE = 52,
		COLUMN_TYPE_CREATOR_NAME = 53,
		COLUMN_TYPE_PLOCK_OWNER_NAME = 54,
		COLUMN_TYPE_PLOCK_OWNER_SID = 55,
		COLUMN_TYPE_PLOCK_COMMENT = 56,
		COLUMN_TYPE_ISNOTINDEXABLE = 57,
		COLUMN_TYPE_COMMENT = 58,
		COLUMN_TYPE_LOCK_OWNER_NAME = 59,
		COLUMN_TYPE_LOCK_OWNER_SID = 60,
		COLUMN_TYPE_LOCK_TYPE = 61,
		COLUMN_TYPE_RECORDFOLDERID = 62,
		COLUMN_TYPE_SERIESCODE = 63,
		COLUMN_TYPE_CUTOFFCYCLE = 64,
		COLUMN_TYPE_REVIEWCYCLE = 65,
		COLUMN_TYPE_LOCATIONNAME = 66,
		COLUMN_TYPE_RETENTION_SCHEDULE = 67,
		COLUMN_TYPE_CUTOFF_CRITERION = 68,
		COLUMN_TYPE_EVENTDATE = 69,
		COLUMN_TYPE_CUTOFFDATE = 70,
		COLUMN_TYPE_CUTOFFELIG = 71,
		COLUMN_TYPE_LAST_REVIEWDATE = 72,
		COLUMN_TYPE_NEXT_REVIEWDATE = 73,
		COLUMN_TYPE_ISFROZEN = 74,
		COLUMN_TYPE_ISCLOSED = 75,
		COLUMN_TYPE_ISCUTOFF = 76,
		COLUMN_TYPE_ISVITAL = 77,
		COLUMN_TYPE_DISPTYPE = 78,
		COLUMN_TYPE_LOCATION = 79,
		COLUMN_TYPE_DISPACTION = 80,
		COLUMN_TYPE_OWNER_SID = 81,
		COLUMN_TYPE_OWNER_NAME = 82,
		COLUMN_TYPE_FILINGDATE = 83,
		COLUMN_TYPE_FINALDISPDATE = 84,
		COLUMN_TYPE_FILTEREXPR = 85,
		COLUMN_TYPE_INHERIT_FILTER = 86,
	}

	/// <summary>
	/// TypeIdentifier marks these as embedded local type equivalents. The GUID must match the
	/// registered interface for casts from COM objects to succeed.
	/// </summary>
	[System.Runtime.InteropServices.Guid("F86555CB-2948-4CF6-8B5D-4C186EDCA2CC")]
    [TypeIdentifier]
	[ComImport()]
	public interface ILFConnection
	{
		/// <summary>
		/// The property and its accessors share one DispId. Marshalling is as a BSTR in both
		/// directions.
		/// </summary>
		[System.Runtime.InteropServices.DispId(3)]
		string UserName
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[System.Runtime.InteropServices.DispId(3)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[System.Runtime.InteropServices.DispId(3)]
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			[param: System.Runtime.InteropServices.In()]
			set;
		}
		//
		// Summary:
		//     Access the database object for a connection.
		//
		// Remarks:
		//     This exposes an ILFDatabaseObject representing the current or specified database.
		//     Get this on a local connection to obtain the database object for that connection.
		[System.Runtime.InteropServices.DispId(1800)]
		object Database
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
			[System.Runtime.InteropServices.DispId(1800)]
			get;
		}
		//
		// Summary:
		//     Initialize an ILFConnection by using another ILFConnection.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(32)]
		void CloneFromSerializedConnection([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pVal);
	}

	[System.Runtime.InteropServices.Guid("209E10C5-BDAF-4CCD-ADE7-07181C30F780")]
    [TypeIdentifier]
    [ComImport()]
	public interface ILFDatabase
	{
		[System.Runtime.InteropServices.DispId(22)]
		//
		// Summary:
		//     The name of this database.
		string Name
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			[System.Runtime.InteropServices.DispId(22)]
			get;
		}
	}

	/// <summary>
	/// Only the one method used here is declared. Its DispId identifies the server method, since
	/// the interface lists only a subset of the members.
	/// </summary>
	[Guid("E9634E60-671A-4141-BADE-CAD6AA1AD822")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    [ComImport()]
	public interface ILFSearchListingParams
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(800)]
		void AddStandardColumn([In()] Column_Type Type);
	}

	[Guid("394A156F-8C8D-4F8C-B70E-A1808C8956FD")]
    [TypeIdentifier]
    [ComImport()]
	public interface ILFSearch
	{
		[DispId(3)]
		int NumObjectsFound
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3)]
			get;
		}
		/// <summary>
		/// The params argument is marshalled as IDispatch, so the 8.0 params object must support
		/// dispatch.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(8)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object GetSearchResultListing([In()] [MarshalAs(UnmanagedType.IDispatch)] object SearchListingParams, [In()] int RowsToPreload);

    }

	[Guid("5710678A-51DC-44A4-9066-6F7FC84A8B79")]
    [TypeIdentifier]
    [ComImport()]
	public interface ILFSearchResultListing
	{
		/// <summary>
		/// The indexer is exposed to COM as DatumByColType. It returns a VARIANT, which arrives as
		/// a boxed value whose .NET type depends on the column.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("DatumByColType")]
		[DispId(1207)]
		object this[[In()] int Row, [In()] Column_Type ColType]
		{
			[return: MarshalAs(UnmanagedType.Struct)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1207)]
			get;
		}

		/// <summary>
		/// Reports the rows in the listing, which can differ from NumObjectsFound on the search.
		/// </summary>
		[DispId(1100)]
		int RowCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1100)]
			get;
		}

	}
}
