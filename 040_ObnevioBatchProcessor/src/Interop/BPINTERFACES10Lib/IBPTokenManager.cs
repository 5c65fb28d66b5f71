/*
 * COM interface of a token manager: an XML string, adding tokens, fetching one token by a VARIANT
 * key, and a name check.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.BPINTERFACES10Lib;

/// <summary>
/// Binds to the COM interface with this IID; members fill vtable slots in declaration order, so
/// reordering them breaks calls.
/// </summary>
[ComImport]
[Guid("41CC64E8-E7E6-470E-85BD-039E1F0582F8")]
[DefaultMember("XML")]
public interface IBPTokenManager
{
    /// <summary>
    /// DispId 0 is the default member, matching DefaultMember.
    /// </summary>
    [DispId(0)]
    string XML
    {
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    [DispId(2)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void AddTokenFast([In][MarshalAs(UnmanagedType.Interface)] IBPToken pToken);

    [DispId(5)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IBPToken GetToken([In][MarshalAs(UnmanagedType.Struct)] object varIndexorName);

    [DispId(9)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool IsToken([In][MarshalAs(UnmanagedType.BStr)] string Name);

    void AddToken([In] [MarshalAs(UnmanagedType.Interface)] IBPToken pToken);
}
