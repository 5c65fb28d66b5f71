/*
 * Declares the managed COM interfaces through which .NET code reaches native objects. A process
 * object's Process call takes a context. The context carries a page, a document, session variables
 * and a document ID. The page exposes image, text, location and annotation file objects. Token
 * managers add, look up and test tokens, and a resolver turns a token manager plus an input string
 * into a result string. No type here keeps managed state: every member is an InternalCall stub, so
 * each property access or call is forwarded by the runtime to the native object behind the
 * reference.
 */
namespace Interop.BPINTERFACES10Lib
{

    /// <summary>
    /// TypeIdentifier together with the Guid makes this an equivalence-checked type, so the runtime
    /// treats any interface with the same GUID and TypeIdentifier as the same type, even when the
    /// copy is embedded in another assembly. ComImport means implementations come from existing COM
    /// objects, never from managed code. Casting an object to this type queries it for this GUID
    /// and throws InvalidCastException if it is not supported. With no InterfaceType attribute the
    /// interface is treated as dual, and calls bind by vtable slot in declaration order. Moving,
    /// adding or removing a member shifts every later slot.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("0FFAD3A5-8841-4D3E-A9C5-535EAC927C21")]
    public interface IBPContext
    {
        
        /// <summary>
        /// XML is read-only and uses dispatch ID 0, the ID late-bound clients use for an object's
        /// default value. This interface still carries no DefaultMember("XML"). The C# compiler
        /// records the SessionVariables indexer as the type's default member and rejects an
        /// explicit DefaultMember on a type that declares an indexer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        string XML
        {
            // For the BStr return, the marshaler copies the native BSTR into a new managed string
            // and frees the native one, so the caller only ever holds the managed copy. A null
            // BSTR arrives as null.
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The returned interface pointer is wrapped in a runtime callable wrapper, and a null
        /// pointer arrives as null. Dispatch IDs belong to each interface: GetTokenManager is ID 2
        /// here, 4 on IBPDocumentEx and 3 on IBPPageEx. A late-bound caller must use the ID of the
        /// interface it actually holds.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        Interop.BPINTERFACES10Lib.IBPTokenManager GetTokenManager();
        
        /// <summary>
        /// Page is read-write, and the getter, the setter and the property all share dispatch ID 4.
        /// That is how a dispatch interface pairs its get and put operations under one ID.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.BPINTERFACES10Lib.IBPPageEx Page
        {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // InAttribute on the setter's value makes marshaling run only into the call. Nothing
            // is copied back, so the native side cannot replace the caller's reference through
            // this setter. Whatever the context keeps after the call is decided natively.
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// Document has the same read-write interface shape as Page, on dispatch ID 5. Assigning
        /// null passes a null interface pointer to the native object, and whether that is accepted
        /// or raises a failure HRESULT is up to that object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.BPINTERFACES10Lib.IBPDocumentEx Document
        {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// For the setter, the marshaler allocates a BSTR copy of the managed string for the
        /// duration of the call and frees it on return. Under COM ownership rules, a callee that
        /// wants to keep an in BSTR must copy it. A null string goes across as a null BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        string DocumentID
        {
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// This indexer reads and writes string values keyed by a string name under dispatch ID 8.
        /// IndexerName changes only the metadata name: C# callers write context["Key"], while
        /// reflection and late-bound callers see a property called SessionVariables. For example,
        /// context["Key"] = "7" becomes a put of SessionVariables with two in BSTRs, "Key" and "7".
        /// </summary>
        [System.Runtime.CompilerServices.IndexerNameAttribute("SessionVariables")]
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        string this[[System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name]
        {
            // The value returned for a name that was never set comes from the native object. This
            // declaration only defines how the key goes in and how the BSTR result comes back.
            [System.Runtime.InteropServices.DispIdAttribute(8)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(8)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }

    /// <summary>
    /// DefaultMember("XML") matches XML's dispatch ID 0. .NET late binding, such as
    /// Type.InvokeMember with an empty member name, and COM dispatch of the default value both
    /// resolve to the same read-only property.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("5E883AA4-D8B1-45CF-AE19-02D791EEEED0")]
    [System.Reflection.DefaultMemberAttribute("XML")]
    public interface IBPDocumentEx
    {
        
        /// <summary>
        /// There is no setter, so managed code can read the document's XML through this interface
        /// but cannot replace it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        string XML
        {
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// On this interface the token manager sits at dispatch ID 4, while the context and the
        /// page use 2 and 3. Because binding here goes through the vtable, its position among the
        /// three members matters more than that number for early-bound callers.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        Interop.BPINTERFACES10Lib.IBPTokenManager GetTokenManager();
        
        /// <summary>
        /// The document and the page each hand out an IBPStatusMessages object, at dispatch IDs 11
        /// and 9. Its only member is a read-only XML string.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        Interop.BPINTERFACES10Lib.IBPStatusMessages GetStatusMessages();
    }

    /// <summary>
    /// Only Filename is declared, at dispatch ID 4. IBPTextFile and IBPLocFile declare their
    /// Filename at ID 5, so late-bound code cannot reuse one dispatch ID across the three even
    /// though the members look alike.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("7172078B-122F-4DA8-BFA6-629A8A5073F5")]
    public interface IBPImageFile
    {
        
        /// <summary>
        /// The property carries only a BSTR in each direction. Any opening or checking of a file
        /// named by it happens inside the native object, not in this declaration.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        string Filename
        {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }

    /// <summary>
    /// IBPLocFile has the same member shape and dispatch ID as IBPTextFile but a different GUID. A
    /// reference of one type cannot simply be cast to the other: the cast queries a different
    /// interface ID on the object.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("E8CB3CBD-D48C-4C9C-8EB5-78A9378AEEF5")]
    public interface IBPLocFile
    {
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        string Filename
        {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }

    /// <summary>
    /// This is the page view used by the context. It offers property loading, its own XML, a token
    /// manager, status messages, and four read-write interface properties for image, text,
    /// locations and annotations. Its DefaultMember("XML") lines up with dispatch ID 0.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("956703D1-0525-4C20-8685-C06784094358")]
    [System.Reflection.DefaultMemberAttribute("XML")]
    public interface IBPPageEx
    {
        
        /// <summary>
        /// LoadProperties shares dispatch ID 101 with IBPProcessEx.LoadProperties, but this page
        /// interface has no SaveProperties. Only the interface pointer is passed in. The callee
        /// works through that pointer on the caller's markup object, so any change it makes is seen
        /// by the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(101)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LoadProperties([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Interop.BPINTERFACES10Lib.IBPXMLMarkup pXMLMarkup);
        
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        string XML
        {
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The page's token manager is reached at dispatch ID 3. Whether it holds the same tokens
        /// as the context's or the document's manager is decided natively, since nothing in these
        /// declarations links them.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        Interop.BPINTERFACES10Lib.IBPTokenManager GetTokenManager();
        
        /// <summary>
        /// Image, Text, Locations and Annotations use consecutive dispatch IDs 4 to 7, each shared
        /// by its getter and setter. Setting one of them passes an in-only interface pointer, and
        /// reading it back returns whatever the native page holds at that moment.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.BPINTERFACES10Lib.IBPImageFile Image
        {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.BPINTERFACES10Lib.IBPTextFile Text
        {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// The property is named Locations while its type is IBPLocFile. Late-bound code must use
        /// the name Locations, or dispatch ID 6, to reach it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        Interop.BPINTERFACES10Lib.IBPLocFile Locations
        {
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// Like the other three file members, assigning here sends only the interface pointer; the
        /// annotation object stays owned by the COM reference-counting rules of the native side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        Interop.BPINTERFACES10Lib.IBPAnnotationFile Annotations
        {
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// The page's status messages are at dispatch ID 9, unlike the document's at 11. Reading
        /// them from the page or from the document are two separate native calls that may return
        /// different objects.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        Interop.BPINTERFACES10Lib.IBPStatusMessages GetStatusMessages();
    }

    /// <summary>
    /// A page range exposes its XML, a named property bag, a Range string and a page-number test.
    /// It has no DefaultMember attribute because its Properties indexer already takes the
    /// default-member slot in metadata.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("DC390546-B434-4FD4-BB6A-63ED36B72C11")]
    public interface IBPPageRange
    {
        
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        string XML
        {
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Values travel as VARIANTs, via UnmanagedType.Struct on an object. Setting an int 3 sends
        /// VT_I4, a string sends VT_BSTR, and null sends VT_EMPTY. Reading converts the VARIANT
        /// back to a boxed managed value, so callers must test the runtime type before casting.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerNameAttribute("Properties")]
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        object this[[System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name]
        {
            [System.Runtime.InteropServices.DispIdAttribute(201)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(201)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// Range is a plain read-write BSTR. No format is checked on the managed side, so any
        /// string, including null, reaches the native object unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        string Range
        {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// The page number is passed by value as a 32-bit signed int. A bool return with no
        /// MarshalAs is marshaled as VARIANT_BOOL in COM interop, and any nonzero native value
        /// becomes true. Because PreserveSig is not set, a failure HRESULT throws instead of
        /// returning false.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool InRange([System.Runtime.InteropServices.InAttribute()] int lPageNumber);
    }

    /// <summary>
    /// The process object is configured through Name, Mode, ProcessType, Culture, a property bag
    /// and XML markup load and save. Process then runs against a context, and GetZoneManager and
    /// GetPageRange expose further native objects belonging to this process.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("F02A9CB5-A258-48F5-B115-3C2378F33CE0")]
    public interface IBPProcessEx
    {
        
        /// <summary>
        /// LoadProperties and SaveProperties sit at dispatch IDs 101 and 102 and each take an
        /// in-only markup interface pointer. Both work on the caller's markup object through that
        /// pointer rather than on a copy.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(101)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LoadProperties([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Interop.BPINTERFACES10Lib.IBPXMLMarkup pXMLMarkup);
        
        [System.Runtime.InteropServices.DispIdAttribute(102)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SaveProperties([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Interop.BPINTERFACES10Lib.IBPXMLMarkup pXMLMarkup);
        
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        string XML
        {
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The Properties indexer uses the same VARIANT marshaling and dispatch ID 201 as
        /// IBPPageRange's. Code written against one bag behaves the same way on the other at the
        /// marshaling level.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerNameAttribute("Properties")]
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        object this[[System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name]
        {
            [System.Runtime.InteropServices.DispIdAttribute(201)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(201)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// The result is a VARIANT converted to object, so its managed type depends on what the
        /// native side puts in it. Callers must inspect it before use, and GetPropertyNames at
        /// dispatch ID 202 sits next to the indexer at 201.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetPropertyNames();
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        string Name
        {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// An enum with no MarshalAs crosses as its underlying integer. .NET does not range-check
        /// enums, so a cast integer with no named member is sent to the native side unchanged, and
        /// an unknown native value comes back as that raw number.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        Interop.BPINTERFACES10Lib.BPProcessMode Mode
        {
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// The zone manager comes back as an interface pointer wrapped in a runtime callable
        /// wrapper. Its lifetime follows that wrapper's reference on the native object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        Interop.BPINTERFACES10Lib.IBPZoneManager GetZoneManager();
        
        /// <summary>
        /// Process takes the context as an in-only interface pointer and returns the native result
        /// as a bool. A failure HRESULT raises a COMException, or a mapped exception, instead. A
        /// false return and a thrown exception are therefore two distinct outcomes for the caller
        /// to handle.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Process([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Interop.BPINTERFACES10Lib.IBPContext pContext);
        
        /// <summary>
        /// ProcessType is a read-write enum on dispatch ID 7 and follows the same integer
        /// marshaling as Mode.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        Interop.BPINTERFACES10Lib.BPProcessTypeEnum ProcessType
        {
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// The page range is fetched per call through dispatch ID 8. Changes made through the
        /// returned IBPPageRange affect the native object, not a managed copy.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        Interop.BPINTERFACES10Lib.IBPPageRange GetPageRange();
        
        /// <summary>
        /// Culture is a free-form BSTR. Nothing here validates it against culture names, so the
        /// native object decides how it interprets or rejects a value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        string Culture
        {
            [System.Runtime.InteropServices.DispIdAttribute(9)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(9)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }

    /// <summary>
    /// Status messages are exposed only as one read-only XML string, which is also the default
    /// member at dispatch ID 0. Consumers must parse that string themselves.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("63284B02-3D04-4662-9644-8A53C1044524")]
    [System.Reflection.DefaultMemberAttribute("XML")]
    public interface IBPStatusMessages
    {
        
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        string XML
        {
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }

    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("206E2BBA-826F-4EA6-867A-8759989D2593")]
    public interface IBPTextFile
    {
        
        /// <summary>
        /// The text file's Filename uses dispatch ID 5, matching IBPLocFile and differing from
        /// IBPImageFile's 4.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        string Filename
        {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }

    /// <summary>
    /// A token carries a string value, a name, an integer type, a VARIANT value and a verification
    /// status. Its default member is the read-only XML.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("3C77F9C4-EC4C-4863-AEE0-121C6E2ABAC4")]
    [System.Reflection.DefaultMemberAttribute("XML")]
    public interface IBPToken
    {
        
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        string XML
        {
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// TokenValue and TokenValueEx are separate members with separate dispatch IDs, 1 and 7.
        /// Nothing here ties one to the other, so whether setting one updates the other is native
        /// behavior.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        string TokenValue
        {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        string Name
        {
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// TokenType crosses as a plain 32-bit signed integer, with no enum type to limit the
        /// values it can hold.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        int TokenType
        {
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// TokenValueEx uses VARIANT marshaling. A managed double is sent as VT_R8 and null as
        /// VT_EMPTY, and a value read back arrives boxed as whatever managed type its VARIANT
        /// converts to.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        object TokenValueEx
        {
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// VerificationStatus is an enum read and written as its integer value, like the process
        /// Mode and ProcessType.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        Interop.BPINTERFACES10Lib.BPTokenVerificationStatus VerificationStatus
        {
            [System.Runtime.InteropServices.DispIdAttribute(11)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(11)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }

    /// <summary>
    /// The token manager stores tokens added with AddToken, looks them up with GetToken and tests
    /// names with IsToken. It is handed to IBPTokenResolver.ResolveTokens as its source of tokens.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("41CC64E8-E7E6-470E-85BD-039E1F0582F8")]
    [System.Reflection.DefaultMemberAttribute("XML")]
    public interface IBPTokenManager
    {
        
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        string XML
        {
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// AddToken passes the token's interface pointer in. The manager then holds a reference to
        /// the caller's token object rather than a managed copy, so later changes made through the
        /// caller's reference go to that same native object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AddToken([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Interop.BPINTERFACES10Lib.IBPToken pToken);
        
        /// <summary>
        /// The key is a VARIANT, so one method can take different kinds of key. Passing 2 sends
        /// VT_I4 and passing "Name" sends VT_BSTR. Which kinds are accepted, and what an unknown
        /// key returns or raises, is decided by the native manager.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        Interop.BPINTERFACES10Lib.IBPToken GetToken([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varIndexorName);
        
        /// <summary>
        /// IsToken takes only a BSTR name and returns VARIANT_BOOL, converted to bool. A caller can
        /// use it to test a name before calling GetToken.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsToken([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
    }

    /// <summary>
    /// The resolver has a single method with no state of its own in this declaration. Everything it
    /// needs comes in through its two arguments.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("40419774-BECA-450F-96DA-5D1CFE8B0DE9")]
    public interface IBPTokenResolver
    {
        
        /// <summary>
        /// Both arguments are in-only: the token manager as an interface pointer and the input as a
        /// BSTR, with null passing as a null BSTR. The result is a new BSTR copied into a managed
        /// string and then freed, so the caller's input string is never modified.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        string ResolveTokens([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Interop.BPINTERFACES10Lib.IBPTokenManager tokenManager, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string input);
    }
}
