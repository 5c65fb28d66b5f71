/*
 * COM interface that resolves tokens in an input string against a given token manager and returns
 * the result as a BSTR-marshalled string.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.BPINTERFACES10Lib;

[ComImport]
[Guid("40419774-BECA-450F-96DA-5D1CFE8B0DE9")]
public interface IBPTokenResolver
{
    [DispId(1)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string ResolveTokens(
        [In][MarshalAs(UnmanagedType.Interface)] IBPTokenManager tokenManager,
        [In][MarshalAs(UnmanagedType.BStr)] string input);
}
