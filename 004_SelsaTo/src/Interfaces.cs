using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The interop assembly of the engine's client type library: the canonical home of the SelsaTo
// types, against which copies embedded in other assemblies (Obnevio.DocumentServices) are matched by GUID.
[assembly: ImportedFromTypeLib("SelsaTo")]
[assembly: Guid("4EF741F4-77C2-4169-AD9C-53A5779090D5")]

namespace SelsaTo
{
    /// <summary>
    /// Values start at 1, so default(BPStatusMessageType), which is 0, names no member.
    /// </summary>
    [Guid("68029DE2-6358-4018-8F1D-BF677D89BC12")]
    public enum BPStatusMessageType
    {
        BPMsgError = 1,
        BPMsgWarning = 2,
        BPMsgInfo = 3
    }

    /// <summary>
    /// The engine's own settings dialogs that it may offer and show.
    /// </summary>
    [Guid("17BBDF54-FFFA-470E-B9F6-95B12AFB4E36")]
    public enum DialogExTypeEnum
    {
        /// <summary>
        /// Starts at 0, so an unset DialogExTypeEnum field means CDLG_SETTINGS.
        /// </summary>
        CDLG_SETTINGS = 0,
        CDLG_OPTIONS = 1,
        CDLG_ADVANCED = 2
    }

    /// <summary>
    /// Token data types, numbered as the VARIANT types they carry; a date with a time has a value of
    /// its own.
    /// </summary>
    [Guid("FE58566C-0C64-43CA-81A7-DD0473F959F5")]
    public enum BPTokenDataType
    {
        /// <summary>
        /// These numbers cross to the engine unchanged as ints, so renumbering a member changes
        /// what the engine receives.
        /// </summary>
        VT_EMPTY = 0,
        VT_NULL = 1,
        VT_DATE = 7,
        VT_BSTR = 8,
        VT_BOOL = 11,
        VT_DATETIME = 64
    }

    [Guid("11859D6B-4210-4ADA-97CE-F41A7F69D1AC")]
    public enum ZoneExUnitEnum
    {
        /// <summary>
        /// The values are single bits, but the enum has no [Flags]. A combined value such as 3
        /// prints as a number and matches no member.
        /// </summary>
        bpZoneExUnitMillimeters = 1,
        bpZoneExUnitInches = 2,
        bpZoneExUnitPixels = 4,
        bpZoneExUnitCharacters = 8,
        bpZoneExUnitPercent = 16
    }

    /// <summary>
    /// Dual interface: early-bound calls go through the vtable in declaration order, so members
    /// must keep this order. Late-bound calls go by DispId.
    /// </summary>
    [ComImport, Guid("56F277A4-174E-417E-A15C-1B84BB13F25D"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPXMLMarkup
    {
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
        /// A bool with no MarshalAs crosses as VARIANT_BOOL, the COM interop default for interface
        /// methods.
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
        /// The getter and setter share DISPID 16; COM tells them apart by invoke kind, property get
        /// or property put.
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

    [ComImport, Guid("AEE6199F-4E01-4CD7-87D1-D879858D8802"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("XML")]
    public interface IBPToken
    {
        /// <summary>
        /// DISPID 0 is DISPID_VALUE, the default member named by DefaultMember. A late-bound caller
        /// reads it when it uses the object itself as a value.
        /// </summary>
        [DispId(0)]
        string XML
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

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

        [DispId(4)]
        BPTokenDataType DataType
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [param: In]
            set;
        }
    }

    [ComImport, Guid("7227A11B-5D22-4500-9738-E5283F63FABF"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("XML")]
    public interface IBPTokenManager
    {
        [DispId(0)]
        string XML
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// The vtable slot comes from declaration order, not from the DispId value, so inserting a
        /// member between these moves every later slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        int GetTokenCount();

        /// <summary>
        /// Takes the token's zero-based index or its name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBPToken GetToken([In, MarshalAs(UnmanagedType.Struct)] object varIndexorName);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        bool IsToken([In, MarshalAs(UnmanagedType.BStr)] string Name);
    }

    [ComImport, Guid("DA0ED9D3-41BB-4238-B174-AEAA3D65FFE5"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPTokenResolver
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveTokens([In, MarshalAs(UnmanagedType.Interface)] IBPTokenManager tokenManager, [In, MarshalAs(UnmanagedType.BStr)] string input);
    }

    /// <summary>
    /// The same IID as the copy embedded in Obnevio.DocumentServices, so both name one interface.
    /// </summary>
    [ComImport, Guid("AE64860A-C9EE-44B4-A400-E4FD30E5F077"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("XML")]
    public interface IBPPageEx
    {
        /// <summary>
        /// An interface matched to another copy by IID must also keep the same members in the same
        /// order. Otherwise calls through the other copy land on the wrong slot.
        /// </summary>
        [DispId(0)]
        string XML
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }

    [ComImport, Guid("102B1ECA-207C-43CD-AC31-CA8DAC7AAA65"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("XML")]
    public interface IBPDocumentEx
    {
        [DispId(0)]
        string XML
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }

    /// <summary>
    /// A page range such as "1-3,5"; setting an invalid Range fails with a COM error. Properties (a
    /// named, indexed property reached through its accessors) tunes it, e.g. SUPPORTSNEGATIVES.
    /// </summary>
    [ComImport, Guid("FA0077F7-0676-4090-81D5-363D3BED4046"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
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
        /// Both accessors carry DISPID 201, the one indexed Properties property. Get before set is
        /// also the vtable order and must be kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Properties([In, MarshalAs(UnmanagedType.BStr)] string Name);

        /// <summary>
        /// pVal is marshalled as a VARIANT, so its managed type decides what the engine sees: an
        /// int goes as VT_I4, a string as VT_BSTR, a bool as VT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void set_Properties([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] object pVal);
    }

    /// <summary>
    /// A zone on a page, as the zone manager events hand it over.
    /// </summary>
    [ComImport, Guid("424B4AFE-AFE3-4751-B205-B9F66D49FD9F"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPZoneEx
    {
    }

    /// <summary>
    /// The capture engine (scanner). Properties is a named, indexed property, so it is reached
    /// through its accessors get_Properties and set_Properties.
    /// </summary>
    [ComImport, Guid("DCDEC08F-2528-4059-95F3-C38309135A66"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPEngineEx
    {
        /// <summary>
        /// DISPID 0 makes XML the default value for late-bound callers. This interface has no
        /// DefaultMember attribute, so C# sees no default member.
        /// </summary>
        [DispId(0)]
        string XML
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// The folder the engine writes the pages it creates into.
        /// </summary>
        [DispId(2)]
        string Directory
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// When true, StartEngine creates one page and stops.
        /// </summary>
        [DispId(3)]
        bool SinglePage
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
            [param: In]
            set;
        }

        /// <summary>
        /// Window handles cross as 32-bit ints. IntPtr.ToInt32 throws OverflowException in a 64-bit
        /// process when the handle does not fit.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void Initialize([In] int hWnd);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void StartEngine();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void StopEngine();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        bool SupportsDialog([In] DialogExTypeEnum dialogType);

        /// <summary>
        /// hWndParent is also a 32-bit int; the same conversion rule applies.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        void ShowDialog([In] DialogExTypeEnum dialogType, [In] int hWndParent);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBPTokenManager GetEngineTokens();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(101)]
        void LoadProperties([In, MarshalAs(UnmanagedType.Interface)] IBPXMLMarkup pXMLMarkup);

        /// <summary>
        /// Get comes before set in the vtable; swapping them breaks early-bound calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Properties([In, MarshalAs(UnmanagedType.BStr)] string Name);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void set_Properties([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] object pVal);
    }

    /// <summary>
    /// The processing session that runs the session's processes on the pages the engine creates.
    /// </summary>
    [ComImport, Guid("6C3DE8C8-030C-4AEC-85B4-610EBAB70013"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPSession
    {
        /// <summary>
        /// The setter passes an interface pointer, so the session refers to the same COM object
        /// rather than a copy.
        /// </summary>
        [DispId(1)]
        IBPEngineEx Engine
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [param: In, MarshalAs(UnmanagedType.Interface)]
            set;
        }

        [DispId(2)]
        bool CanResume
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void LoadFromXML([In, MarshalAs(UnmanagedType.BStr)] string bstrSessionXML);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void BeginProcessing();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void StopProcessing();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void Cancel();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void ResumeProcessing();

        /// <summary>
        /// Runs the processes described by the first XML on the page described by the second and
        /// returns the page's XML afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ProcessPage([In, MarshalAs(UnmanagedType.BStr)] string bstrProcessesXML, [In, MarshalAs(UnmanagedType.BStr)] string bstrPageXML);

        /// <summary>
        /// DISPID 201 is reused here; DISPIDs only need to be unique within one interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Properties([In, MarshalAs(UnmanagedType.BStr)] string Name);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void set_Properties([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] object pVal);
    }

    /// <summary>
    /// An output process: stores a finished document, raising _IBPOutputProcessExEvents as it goes.
    /// </summary>
    [ComImport, Guid("850EB662-D832-4F3F-97A7-BB397225E6DF"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IBPOutputProcessEx
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void Store([In, MarshalAs(UnmanagedType.BStr)] string bstrDocumentFile);

        /// <summary>
        /// The Properties accessors stay after Store in this order to match the vtable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Properties([In, MarshalAs(UnmanagedType.BStr)] string Name);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void set_Properties([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] object pVal);
    }
}
