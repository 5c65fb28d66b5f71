/*
 * Registry key access masks: Read and Execute share 0x20019, and WOW64_Res (0x300) combines both
 * WOW64 view bits, which pick the 32- or 64-bit registry view.
 */
using System.Security;

namespace Obnevio.DocumentServices
{
    internal enum RegSAM
    {
        QueryValue = 0x0001,
        SetValue = 0x0002,
        CreateSubKey = 0x0004,
        EnumerateSubKeys = 0x0008,
        Notify = 0x0010,
        CreateLink = 0x0020,
        WOW64_32Key = 0x0200,
        WOW64_64Key = 0x0100,
        WOW64_Res = 0x0300,
        Read = 0x00020019,
        Write = 0x00020006,
        Execute = 0x00020019,
        AllAccess = 0x000f003f
    }
}
