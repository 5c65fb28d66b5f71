/*
 * Declares managed views of a COM type library's enumerations and one entry interface, so .NET
 * code can call into that library through COM interop. Each type carries a GUID and a
 * TypeIdentifier with the same scope GUID. That lets the runtime treat it as equivalent to the
 * same-named type declared in other assemblies, without a shared interop assembly. The enums
 * supply the integer codes passed to or returned from COM calls, and ILFEntry reports an entry's
 * kind as Entry_Type and its path as a string. Nothing is cached here; every property read goes
 * across to the COM object.
 */
namespace LFSO110Lib {
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    
    
    [System.Runtime.InteropServices.GuidAttribute("BB123EFB-1B9B-48B4-A322-74DA3F6492FA")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("DD1B6A7B-3C34-45D1-A24B-76DCB9149B69", "LFSO110Lib.Column_Type")]
    public enum Column_Type {
        
        /// <summary>
        /// Values are the COM library's own codes and must not be renumbered. They are sparse: 3
        /// and 16 through 25 have no member, so casting an arbitrary int yields an unnamed value,
        /// and Enum.IsDefined(typeof(Column_Type), 3) returns false.
        /// </summary>
        COLUMN_TYPE_ID = 1,
        
        COLUMN_TYPE_NAME = 2,
        
        COLUMN_TYPE_TEMPLATENAME = 4,
        
        COLUMN_TYPE_VOLUMENAME = 5,
        
        COLUMN_TYPE_LINKTO = 6,
        
        COLUMN_TYPE_FLAGS = 7,
        
        COLUMN_TYPE_CREATEDATE = 8,
        
        COLUMN_TYPE_LASTDATE = 9,
        
        COLUMN_TYPE_NUMPAGES = 10,
        
        COLUMN_TYPE_HIGHESTPAGE = 11,
        
        COLUMN_TYPE_MIMETYPE = 12,
        
        COLUMN_TYPE_EXTENSION = 13,
        
        COLUMN_TYPE_PERMISSIONS = 14,
        
        COLUMN_TYPE_LINKTYPE = 15,
        
        COLUMN_TYPE_VOLUMEID = 26,
        
        COLUMN_TYPE_TEMPLATEID = 27,
        
        COLUMN_TYPE_OCREDPAGES = 28,
        
        COLUMN_TYPE_VERSION = 31,
        
        COLUMN_TYPE_ISLATEST_VER = 32,
        
        COLUMN_TYPE_HASCHILDFOLDERS = 34,
        
        COLUMN_TYPE_PARENTID = 35,
        
        COLUMN_TYPE_PATH = 36,
        
        COLUMN_TYPE_HITCOUNT = 37,
        
        COLUMN_TYPE_DISPLAYNAME = 38,
        
        COLUMN_TYPE_ENTRYTYPE = 39,
        
        COLUMN_TYPE_ISINDEXED = 40,
        
        COLUMN_TYPE_PERMISSIONS_RAW = 41,
        
        COLUMN_TYPE_CREATOR_SID = 42,
        
        COLUMN_TYPE_LANGUAGE = 44,
        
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
        
        COLUMN_TYPE_ETAG = 87,
        
        COLUMN_TYPE_MODIFIER_NAME = 88,
        
        COLUMN_TYPE_MODIFIER_SID = 89,
        
        COLUMN_TYPE_FEATURE_RIGHTS = 90,
        
        COLUMN_TYPE_FEATURE_RIGHTS_RAW = 91,
        
        COLUMN_TYPE_TOTAL_DOC_SIZE = 92,
        
        COLUMN_TYPE_RELEVANCE_RANKING = 93,
        
        COLUMN_TYPE_VERSIONED = 94,
        
        COLUMN_TYPE_CHECKED_OUT = 95,
        
        COLUMN_TYPE_CHECKED_OUT_BY_NAME = 96,
        
        COLUMN_TYPE_CHECKED_OUT_BY_SID = 97,
        
        COLUMN_TYPE_LATEST_REVISION = 98,
        
        COLUMN_TYPE_CLASSIFICATION_LEVEL = 99,
        
        COLUMN_TYPE_CLASSLVL_NAME = 100,
        
        COLUMN_TYPE_AUTOVER_CHILDREN = 101,
        
        COLUMN_TYPE_EDOC_LASTMODIFIED = 102,
        
        COLUMN_TYPE_DOC_SIG_COUNT = 103,
        
        COLUMN_TYPE_ISDISPOSITIONED = 104,
        
        COLUMN_TYPE_HAS_EDOC = 105,
        
        COLUMN_TYPE_HAS_TEXT = 106,
        
        COLUMN_TYPE_HAS_IMAGE = 107,
        
        COLUMN_TYPE_HAS_THMB = 108,
        
        COLUMN_TYPE_HAS_LOC = 109,
        
        COLUMN_TYPE_HAS_SIGNATURES = 110,
        
        COLUMN_TYPE_TEMPLATE_COLOR = 111,
        
        COLUMN_TYPE_CHECKED_OUT_BY_NAME2 = 112,
        
        COLUMN_TYPE_CHECKED_OUT_BY_SID2 = 113,
        
        COLUMN_TYPE_REVIEW_INTERVAL = 114,
        
        COLUMN_TYPE_REVIEW_INTERVAL_UNIT = 115,
        
        COLUMN_TYPE_RECYCLED_BY = 116,
        
        COLUMN_TYPE_RECYCLE_DATE = 117,
        
        COLUMN_TYPE_USER_AREA_ENTRY_MODIFIED = 118,
        
        COLUMN_TYPE_USER_AREA_ENTRY_COMMENT = 119,
        
        COLUMN_TYPE_USER_AREA_ENTRY_DATA = 120,
        
        COLUMN_TYPE_USER_AREA_ENTRY_POSITION = 121,
        
        COLUMN_TYPE_GEOGRAPHY = 122,
        
        COLUMN_TYPE_GEOGRAPHY_TEXT = 123,
        
        COLUMN_TYPE_PLOCK_DATE = 124,
        
        COLUMN_TYPE_INRECORDSERIES = 125,
        
        COLUMN_TYPE_IN_CLOSED_FOLDER = 126,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("F06340C0-BEE8-4683-B1C2-A28CB09E2F59")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("DD1B6A7B-3C34-45D1-A24B-76DCB9149B69", "LFSO110Lib.Entry_Type")]
    public enum Entry_Type {
        
        /// <summary>
        /// Document and shortcut use negative codes, folder is 0 and series is 1.
        /// default(Entry_Type) is therefore ENTRY_TYPE_FOLDER, so an unassigned field reads as a
        /// folder rather than as "no type".
        /// </summary>
        ENTRY_TYPE_DOCUMENT = -2,
        
        ENTRY_TYPE_SHORTCUT = -1,
        
        ENTRY_TYPE_FOLDER = 0,
        
        ENTRY_TYPE_SERIES = 1,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("FC0C397A-B29F-407E-92AB-FF78E8A26E0D")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("DD1B6A7B-3C34-45D1-A24B-76DCB9149B69", "LFSO110Lib.Entry_Filter")]
    public enum Entry_Filter {
        
        /// <summary>
        /// Codes run without gaps from 0 to 7. default(Entry_Filter) is ENTRY_FILTER_ALL, so a
        /// filter left unset means no filtering.
        /// </summary>
        ENTRY_FILTER_ALL = 0,
        
        ENTRY_FILTER_DOCUMENTS = 1,
        
        ENTRY_FILTER_FOLDERS = 2,
        
        ENTRY_FILTER_DOCUMENT_SHORTCUTS = 3,
        
        ENTRY_FILTER_FOLDER_SHORTCUTS = 4,
        
        ENTRY_FILTER_NOT_DOCUMENTS = 5,
        
        ENTRY_FILTER_NOT_FOLDERS = 6,
        
        ENTRY_FILTER_ALL_SHORTCUTS = 7,
    }

    /// <summary>
    /// ComImport with bodiless members means the runtime supplies the implementation as a wrapper
    /// around a COM object that must answer to the Guid below. With no InterfaceTypeAttribute the
    /// interface is treated as dual. Member declaration order fixes the vtable slots used for
    /// early-bound calls, so the two properties must not be reordered.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("AD64B06D-EFCF-4B11-B781-6DFB29440DCF")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface ILFEntry {
        
        /// <summary>
        /// Dispatch ID 504 is what late-bound IDispatch calls use to find this member. It is
        /// repeated on the getter so the property and its accessor resolve to the same ID.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(504)]
        Entry_Type EntryType {
            [System.Runtime.InteropServices.DispIdAttribute(504)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispIdAttribute(514)]
        string FullPath {
            [System.Runtime.InteropServices.DispIdAttribute(514)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    }
}
