/*
 * Platform-invoke declarations for reading a locale setting and for locating COM class objects by
 * ProgID.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Obnevio.DistributedProcessing.Common.ComUtilities
{
    public static class NativeMethods
    {
        /// <summary>
        /// SetLastError lets the caller read the Win32 error after a zero return; cchData is the
        /// buffer size in characters.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int GetLocaleInfo(uint Locale, uint LCType, [Out] StringBuilder lpLCData, int cchData);

        public enum LCTYPE : uint
        {
            LOCALE_IPAPERSIZE = 0x100A
        }

        [Flags]
        public enum CLSCTX : uint
        {
            INPROC_SERVER = 0x1,
            INPROC_HANDLER = 0x2,
            LOCAL_SERVER = 0x4,
            REMOTE_SERVER = 0x10,
            /// <summary>
            /// Combined values: INPROC is 0x3, SERVER is 0x15 and ALL is 0x17.
            /// </summary>
            INPROC = INPROC_SERVER | INPROC_HANDLER,
            SERVER = INPROC_SERVER | LOCAL_SERVER | REMOTE_SERVER,
            ALL = SERVER | INPROC_HANDLER
        }

        [DllImport("ole32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int CLSIDFromProgID([In, MarshalAs(UnmanagedType.LPWStr)]string lpszProgID, out Guid pclsid);

        /// <summary>
        /// PreserveSig false turns a failing HRESULT into an exception and returns the out
        /// interface as the result. CLSIDFromProgID above instead returns its HRESULT for the
        /// caller to check.
        /// </summary>
        [DllImport("ole32.dll", CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public static extern object CoGetClassObject([In, MarshalAs(UnmanagedType.LPStruct)] Guid rclsid, CLSCTX dwClsContext, IntPtr pServerInfo, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid);
    }
}
