/*
 * Declares COM interfaces marked TypeIdentifier, so the runtime matches each one to the external
 * component's type by GUID and not by the declaring assembly. Managed code calls the members
 * through the component, using the listed dispatch IDs. A page object exposes XML and holds image,
 * text and location file objects, each of which carries only a filename. A process object exposes
 * XML and named properties, and its Process method takes a page.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelsaTo
{
    /// <summary>
    /// With ComImport and InternalCall, members have no managed body, and each call goes through
    /// runtime COM interop. The GUID must match the component's interface ID exactly, or
    /// equivalence fails.
    /// </summary>
    [ComImport, Guid("F7237A92-0CFA-45D4-BFF6-F767927993EE"), TypeIdentifier]
    public interface IBPImageFile
    {
        [DispId(4)]
        string Filename
        {
            // Strings cross as BSTRs. The setter marshals its value In only, so changes made by
            // the component are not copied back.
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
    [ComImport, TypeIdentifier, Guid("4BF1AFE2-4EBF-42A4-93AA-22D8B28937A0")]
    public interface IBPLocFile
    {
        /// <summary>
        /// Dispatch IDs are scoped per interface, so the 5 here is unrelated to the 5 on
        /// IBPPageEx.Text.
        /// </summary>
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
    /// <summary>
    /// DefaultMember names XML, which has DispId 0, so it is the default property for late-bound
    /// callers.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("AE64860A-C9EE-44B4-A400-E4FD30E5F077"), DefaultMember("XML")]
    public interface IBPPageEx
    {
        [DispId(0)]
        string XML
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(4)]
        IBPImageFile Image
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            // The setter passes an interface pointer to the component.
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
    }
    [ComImport, TypeIdentifier, Guid("5F93EACA-A983-45C9-A7C5-B7533F04B554")]
    public interface IBPProcessEx
    {
        [DispId(0)]
        string XML
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// The indexer is exposed under the name Properties with DispId 0xc9 (201). Struct
        /// marshaling on object means each value travels as a VARIANT.
        /// </summary>
        [DispId(0xc9), IndexerName("Properties")]
        object this[[In, MarshalAs(UnmanagedType.BStr)] string Name]
        {
            [DispId(0xc9), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0xc9)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }

        /// <summary>
        /// The page is passed In as an interface pointer, and the component decides what the bool
        /// result means.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        bool Process([In, MarshalAs(UnmanagedType.Interface)] IBPPageEx pUnkPage);
    }
    [ComImport, TypeIdentifier, Guid("FBC7EB72-5EFF-44B3-B746-4326BB2989B4")]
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
}
