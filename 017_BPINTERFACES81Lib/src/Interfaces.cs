using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: ImportedFromTypeLib("BPINTERFACES81Lib")]
[assembly: Guid("CFC31094-7FC4-42F2-8703-4E6502BDFCB3")]

namespace BPINTERFACES81Lib
{
    /// <summary>
    /// Numbering starts at 1, so default(BPStatusMessageType) is 0 and matches no named member. The
    /// Guid on an enum only identifies it in the type library.
    /// </summary>
    [Guid("431208A9-F287-4122-8CBB-EA865FC2DA50")]
    public enum BPStatusMessageType
    {
        bpStatusTypeError = 1,
        bpStatusTypeWarning = 2,
        bpStatusTypeInformation = 3
    }

    [Guid("33388438-9BAD-454F-BA95-61622CF9972F")]
    public enum ZoneExUnitEnum
    {
        /// <summary>
        /// The units are distinct bits (1, 2, 4, 8, 16), so a value such as 3 names no unit.
        /// </summary>
        bpZoneExUnitMillimeters = 1,
        bpZoneExUnitInches = 2,
        bpZoneExUnitPixels = 4,
        bpZoneExUnitCharacters = 8,
        bpZoneExUnitPercent = 16,
        // The names other callers give the same units.
        ZONE_UNIT_PIXELS = bpZoneExUnitPixels,
        ZONE_UNIT_PERCENTAGE = bpZoneExUnitPercent,
        ZoneUnitPercent = bpZoneExUnitPercent
    }

    /// <summary>
    /// The engine's own settings dialogs; the engine's OnHelp event names the one help is asked for.
    /// </summary>
    [Guid("CFDDA488-4FD4-4396-AE3F-F66457C112B0")]
    public enum DialogExTypeEnum
    {
        CDLG_SETTINGS = 0,
        CDLG_OPTIONS = 1,
        CDLG_ADVANCED = 2
    }

    [Guid("14947890-9B61-4727-BCC7-D5427DC130EA")]
    public enum BPTokenVerificationStatus
    {
        /// <summary>
        /// Zero is Verified, so a field or array element of this type that is never assigned reads
        /// as verified.
        /// </summary>
        bpTokenStatusVerified = 0,
        bpTokenStatusUnverified = 1
    }

    /// <summary>
    /// Each interface is identified by the IID in its Guid and called through a dual vtable laid
    /// out in declaration order. Keep members, and each getter ahead of its setter, in the order
    /// shown. Early-bound calls go by slot, so a moved or inserted member makes callers reach the
    /// wrong method. Late-bound callers go by DispId and are unaffected.
    /// </summary>
    [ComImport, Guid("CF6B3F6B-12A1-4CAD-9CE3-7272716F77E5"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPXMLMarkup
    {
        /// <summary>
        /// No member sets PreserveSig, so a failing HRESULT from any call here is thrown as an
        /// exception rather than returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDocument();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void SetDocument([In, MarshalAs(UnmanagedType.BStr)] string bstrDocument);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void OpenFile([In, MarshalAs(UnmanagedType.BStr)] string bstrFilename);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void Create();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void Close();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string bstrFilename);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void WriteStartElement([In, MarshalAs(UnmanagedType.BStr)] string elementName, [In, MarshalAs(UnmanagedType.BStr)] string data);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        void WriteAttribute([In, MarshalAs(UnmanagedType.BStr)] string attributeName, [In, MarshalAs(UnmanagedType.BStr)] string data);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        void WriteEndElement();

        /// <summary>
        /// An unmarked bool on a COM interface marshals as a two-byte VARIANT_BOOL, with true as
        /// -1. Adding MarshalAs(UnmanagedType.Bool) would turn it into a four-byte BOOL the server
        /// does not expect.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        bool FindElement([In, MarshalAs(UnmanagedType.BStr)] string elementName);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ReadAttribute([In, MarshalAs(UnmanagedType.BStr)] string attributeName);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ReadData();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ReadNode();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        void WriteNode([In, MarshalAs(UnmanagedType.BStr)] string data);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCurrentElementName();

        /// <summary>
        /// One DispId serves both accessors; IDispatch tells them apart by invoke kind (property
        /// get or put), not by id.
        /// </summary>
        [DispId(16)]
        string Version
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(16)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(16)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(17)]
        bool IsElementEmpty();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(18)]
        bool FindSibling([In, MarshalAs(UnmanagedType.BStr)] string siblingElementName);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
        bool FindChild([In, MarshalAs(UnmanagedType.BStr)] string childElementName);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
        bool ReadToNextElement();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(21)]
        int GetDepth();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(22)]
        bool IsStartElement();
    }

    [ComImport, Guid("55DCF0F5-3354-44FE-9123-AB3E82EA3ECF"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("XML")]
    public interface IBPToken
    {
        /// <summary>
        /// DispId 0 is DISPID_VALUE. Together with DefaultMember("XML") it makes XML the object's
        /// default value, so a late-bound caller that reads the object itself as a value gets this
        /// string.
        /// </summary>
        [DispId(0)]
        string XML
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// TokenValue crosses as a BSTR; TokenValueEx at DispId 7 is a separate accessor that
        /// carries a VARIANT.
        /// </summary>
        [DispId(1)]
        string TokenValue
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(2)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// A combination of BPTokenType flags.
        /// </summary>
        [DispId(3)]
        int TokenType
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
            [param: In]
            set;
        }

        /// <summary>
        /// The value as a VARIANT; a multi-valued token holds an array.
        /// </summary>
        [DispId(7)]
        object TokenValueEx
        {
            // MarshalAs Struct passes object as a VARIANT. A boxed int goes as VT_I4, a string as
            // VT_BSTR, a string[] as a SAFEARRAY of BSTR, and null as VT_EMPTY. What comes back
            // has whatever runtime type the returned VARIANT carries, so check it before casting.
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }

        /// <summary>
        /// The enum crosses as its int value and is not range-checked, so a value other than 0 or 1
        /// reads back unnamed rather than failing.
        /// </summary>
        [DispId(11)]
        BPTokenVerificationStatus VerificationStatus
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
            [param: In]
            set;
        }
    }

    [ComImport, Guid("86E8136A-3FC9-4FE2-AEF5-19E5E30C7605"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("XML")]
    public interface IBPTokenManager
    {
        [DispId(0)]
        string XML
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void AddToken([In, MarshalAs(UnmanagedType.Interface)] IBPToken pToken);

        /// <summary>
        /// Takes the token's zero-based index or its name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBPToken GetToken([In, MarshalAs(UnmanagedType.Struct)] object varIndexorName);

        /// <summary>
        /// IsToken takes only a name, whereas GetToken takes an index or a name. For example,
        /// GetToken(0) asks for the first token and GetToken("Total") for the token named Total.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        bool IsToken([In, MarshalAs(UnmanagedType.BStr)] string Name);
    }

    [ComImport, Guid("9630AFC2-080C-4C67-A91C-56A9A8CF61AA"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPTokenResolver
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveTokens([In, MarshalAs(UnmanagedType.Interface)] IBPTokenManager tokenManager, [In, MarshalAs(UnmanagedType.BStr)] string input);
    }

    [ComImport, Guid("8E8A89D4-0599-4E3C-ADD0-41EB51FF14A1"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("XML")]
    public interface IBPStatusMessages
    {
        [DispId(0)]
        string XML
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }

    [ComImport, Guid("4AD09F4B-B19E-4097-B3F4-53003A82D873"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPImageFile
    {
        [DispId(4)]
        string Filename
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    [ComImport, Guid("AC46B3C0-905D-4101-86EB-46BC0E80C6D1"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPTextFile
    {
        [DispId(5)]
        string Filename
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    [ComImport, Guid("8E6C11D3-4067-4823-A678-C95C18CC75DB"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPLocFile
    {
        [DispId(5)]
        string Filename
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    [ComImport, Guid("FE1F777F-4A78-4723-9B23-EDE8E2679472"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPAnnotationFile
    {
        [DispId(1)]
        string Filename
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    /// <summary>
    /// A page: its XML, its tokens and status messages, and the image, text, location and
    /// annotation files that belong to it.
    /// </summary>
    [ComImport, Guid("DA5F7D9B-E6A2-41DF-A87E-5BE8D440471F"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("XML")]
    public interface IBPPageEx
    {
        /// <summary>
        /// LoadProperties takes the first vtable slot although its DispId is 101. Slot order and
        /// DispId are independent, so neither may be sorted to follow the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(101)]
        void LoadProperties([In, MarshalAs(UnmanagedType.Interface)] IBPXMLMarkup pXMLMarkup);

        /// <summary>
        /// As on IBPToken, XML at DispId 0 is the default member.
        /// </summary>
        [DispId(0)]
        string XML
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBPTokenManager GetTokenManager();

        [DispId(4)]
        IBPImageFile Image
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [param: In, MarshalAs(UnmanagedType.Interface)]
            set;
        }

        [DispId(5)]
        IBPTextFile Text
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [param: In, MarshalAs(UnmanagedType.Interface)]
            set;
        }

        [DispId(6)]
        IBPLocFile Locations
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
            [param: In, MarshalAs(UnmanagedType.Interface)]
            set;
        }

        [DispId(7)]
        IBPAnnotationFile Annotations
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
            [param: In, MarshalAs(UnmanagedType.Interface)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBPStatusMessages GetStatusMessages();
    }

    [ComImport, Guid("3CDDF75E-1AFE-4FC4-94C9-D5C7104F19E4"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("XML")]
    public interface IBPDocumentEx
    {
        [DispId(0)]
        string XML
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBPTokenManager GetTokenManager();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBPStatusMessages GetStatusMessages();
    }

    /// <summary>
    /// What a process is handed to work on: the page or the document, and the session's tokens and
    /// variables. SessionVariables is a named, indexed property, reached through get_SessionVariables.
    /// </summary>
    [ComImport, Guid("E5CD4E9A-DB5F-434C-9A09-90C193497CCA"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPContext
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBPTokenManager GetTokenManager();

        [DispId(4)]
        IBPPageEx Page
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [param: In, MarshalAs(UnmanagedType.Interface)]
            set;
        }

        [DispId(5)]
        IBPDocumentEx Document
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [param: In, MarshalAs(UnmanagedType.Interface)]
            set;
        }

        [DispId(7)]
        string DocumentID
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// SessionVariables is reachable only through this getter. Each value comes back as a BSTR
        /// looked up by name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_SessionVariables([In, MarshalAs(UnmanagedType.BStr)] string Name);
    }

    /// <summary>
    /// A page range such as "1-3,5". Properties (a named, indexed property reached through its
    /// accessors) tunes it, e.g. NUMPAGES and SUPPORTSNEGATIVES.
    /// </summary>
    [ComImport, Guid("FEF9629C-F77F-49B3-9BFE-58F4FCF22469"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPPageRange
    {
        [DispId(1)]
        string Range
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Whether the one-based page number lies in the range.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        bool InRange([In] int lPageNumber);

        /// <summary>
        /// get_Properties and set_Properties are the two halves of one indexed property, sharing
        /// DispId 201 and told apart by invoke kind. From C# they are called as methods, e.g.
        /// range.set_Properties("NUMPAGES", 10) and later range.get_Properties("NUMPAGES"). The
        /// value read back is whatever VARIANT the server holds, so cast it to the expected type
        /// explicitly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Properties([In, MarshalAs(UnmanagedType.BStr)] string Name);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void set_Properties([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] object pVal);
    }

    /// <summary>
    /// A zone on a page, measured in its Units.
    /// </summary>
    [ComImport, Guid("AF5ECF9C-1E0C-4B6F-A4DA-6E7A0BEBE55D"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPZoneEx
    {
        /// <summary>
        /// Left, Top, Width and Height are ints in whatever Units holds. A fractional measure such
        /// as 2.5 inches cannot be held as given.
        /// </summary>
        [DispId(1)]
        int Left
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [param: In]
            set;
        }

        [DispId(2)]
        int Top
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            [param: In]
            set;
        }

        [DispId(3)]
        int Width
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
            [param: In]
            set;
        }

        [DispId(4)]
        int Height
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [param: In]
            set;
        }

        /// <summary>
        /// Because aliases share values, setting ZONE_UNIT_PIXELS is the same as setting
        /// bpZoneExUnitPixels.
        /// </summary>
        [DispId(5)]
        ZoneExUnitEnum Units
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [param: In]
            set;
        }

        /// <summary>
        /// Converts the zone to the given units. For percent the two values are the page's width and
        /// height in pixels; otherwise its horizontal and vertical resolution.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void Convert([In] ZoneExUnitEnum eUnits, [In] int lHorizontal, [In] int lVertical);
    }

    /// <summary>
    /// A processing step the engine runs on a page or document.
    /// </summary>
    [ComImport, Guid("34217E86-AE49-4B4B-B022-A9F1E50C324D"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPProcessEx
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(101)]
        void LoadProperties([In, MarshalAs(UnmanagedType.Interface)] IBPXMLMarkup pXMLMarkup);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(102)]
        void SaveProperties([In, MarshalAs(UnmanagedType.Interface)] IBPXMLMarkup pXMLMarkup);

        /// <summary>
        /// The bool result is the process's own answer. A failure of the call itself arrives as an
        /// exception, not as false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        bool Process([In, MarshalAs(UnmanagedType.Interface)] IBPContext pContext);
    }

    /// <summary>
    /// The processing session that runs a session's processes page by page and document by
    /// document; each call takes and returns XML. Properties is a named, indexed property, reached
    /// through its accessors.
    /// </summary>
    [ComImport, Guid("88272626-4740-4994-BB7C-4678F9C55887"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPSessionEx
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void LoadFromXML([In, MarshalAs(UnmanagedType.BStr)] string bstrSessionXML);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Cancel();

        [DispId(3)]
        string Culture
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string RunPreProcesses([In, MarshalAs(UnmanagedType.BStr)] string bstrPageXML);

        /// <summary>
        /// The out BSTR is allocated by the server. The marshaller copies it into a managed string
        /// and frees the native copy, so the caller supplies no initial value. A failing HRESULT
        /// throws before any value is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        bool IdentifyPage([In, MarshalAs(UnmanagedType.BStr)] string bstrDocumentClass, [In, MarshalAs(UnmanagedType.BStr)] string bstrPageXML, [MarshalAs(UnmanagedType.BStr)] out string pbstrIdentifiedPage);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string RunImageProcesses([In, MarshalAs(UnmanagedType.BStr)] string bstrDocumentClass, [In, MarshalAs(UnmanagedType.BStr)] string bstrPageXML, [In] int lPageNumber);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string RunPostProcesses([In, MarshalAs(UnmanagedType.BStr)] string bstrDocumentClass, [In, MarshalAs(UnmanagedType.BStr)] string bstrPageXML, [In] int lPageNumber);

        /// <summary>
        /// Whether the page ends a document of the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        bool RunEndProcesses([In, MarshalAs(UnmanagedType.BStr)] string bstrDocumentClass, [In, MarshalAs(UnmanagedType.BStr)] string bstrPageXML, [In] int lPageNumber);

        /// <summary>
        /// As with IdentifyPage, the identified document comes back through an out BSTR that the
        /// server allocates and the marshaller frees.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        bool IdentifyDocument([In, MarshalAs(UnmanagedType.BStr)] string bstrDocumentClass, [In, MarshalAs(UnmanagedType.BStr)] string bstrDocumentXML, [MarshalAs(UnmanagedType.BStr)] out string pbstrIdentifiedDocument);

        /// <summary>
        /// The XML goes in as a copy and the processed XML comes back as the return value. .NET
        /// strings are immutable, so callers must keep the returned string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ProcessPage([In, MarshalAs(UnmanagedType.BStr)] string bstrProcessesXML, [In, MarshalAs(UnmanagedType.BStr)] string bstrPageXML);

        /// <summary>
        /// As with ProcessPage, only the return value carries the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ProcessDocument([In, MarshalAs(UnmanagedType.BStr)] string bstrProcessesXML, [In, MarshalAs(UnmanagedType.BStr)] string bstrDocumentXML);

        /// <summary>
        /// The names of the session's properties, as an array of strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetPropertyNames();

        /// <summary>
        /// Same pairing as on IBPPageRange: one indexed property at DispId 201, read here and
        /// written by set_Properties below.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Properties([In, MarshalAs(UnmanagedType.BStr)] string Name);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void set_Properties([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] object pVal);
    }

    /// <summary>
    /// A zip archive: opened from a file (an existing one to extract, or a new one to fill), filled
    /// file by file, extracted whole, and closed.
    /// </summary>
    [ComImport, Guid("C5134FF5-B59B-4842-8BE9-C2498D649000"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPZipArchive
    {
        /// <summary>
        /// bOpenExisting crosses as VARIANT_BOOL. True opens an archive to extract, and false
        /// starts one to fill by AddFile.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void OpenArchiveFromFile([In, MarshalAs(UnmanagedType.BStr)] string bstrFilename, [In] bool bOpenExisting);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void AddFile([In, MarshalAs(UnmanagedType.BStr)] string bstrFilename);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void ExtractAll([In, MarshalAs(UnmanagedType.BStr)] string bstrDirectory);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void CloseArchive();
    }
}
