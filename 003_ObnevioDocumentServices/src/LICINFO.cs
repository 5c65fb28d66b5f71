/*
 * Sequential managed layout of the COM LICINFO structure, whose two flags marshal as four-byte
 * Win32 BOOL values.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace Obnevio.DocumentServices
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct LICINFO
    {
        int cbLicInfo;
        [MarshalAs(UnmanagedType.Bool)]
        bool fRuntimeKeyAvail;
        [MarshalAs(UnmanagedType.Bool)]
        bool fLicVerified;
    }
}
