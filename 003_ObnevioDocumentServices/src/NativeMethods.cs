/*
 * Win32 and COM entry points for reading a locale setting such as the default paper size,
 * resolving a ProgID to a CLSID, and getting a COM class object from the server kinds chosen by
 * CLSCTX. CLSCTX values combine by bitwise OR.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Obnevio.DocumentServices
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Returns the number of characters written, or 0 on failure with the cause in
        /// Marshal.GetLastWin32Error; cchData must not exceed the StringBuilder capacity.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int GetLocaleInfo(uint Locale, uint LCType, [Out] System.Text.StringBuilder lpLCData, int cchData);

        public enum LCTYPE : uint
        {
            LOCALE_IPAPERSIZE = 0x100A,	// paper size
        }

        [DllImport("ole32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int CLSIDFromProgID([In, MarshalAs(UnmanagedType.LPWStr)] string lpszProgID, out Guid pclsid);

        /// <summary>
        /// PreserveSig false turns a failing HRESULT into an exception and returns the requested
        /// interface as the result.
        /// </summary>
        [DllImport("ole32.dll", CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public static extern object CoGetClassObject([In, MarshalAs(UnmanagedType.LPStruct)] Guid rclsid, CLSCTX dwClsContext, IntPtr pServerInfo, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid);

        [Flags]
        public enum CLSCTX : uint
        {
            INPROC_SERVER = 0x1,
            INPROC_HANDLER = 0x2,
            LOCAL_SERVER = 0x4,
            REMOTE_SERVER = 0x10,
            INPROC = INPROC_SERVER | INPROC_HANDLER,
            SERVER = INPROC_SERVER | LOCAL_SERVER | REMOTE_SERVER,
            ALL = INPROC_SERVER | INPROC_HANDLER | LOCAL_SERVER | REMOTE_SERVER,
        };
    }
}
