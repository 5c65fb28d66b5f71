/*
 * Declares Win32 and COM entry points that shorten paths for display, open compiled help and get a
 * COM class factory. It also holds the context flags that the class factory request takes.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security;
using System.Data.Common;

namespace Obnevio
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Writes into pszOut the path shortened to at most cchMax characters, terminator included,
        /// so pszOut needs at least that capacity; reserved must be zero.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
        internal static extern bool PathCompactPathEx(StringBuilder pszOut, string pszPath, int cchMax,
                                                      int reserved);

        [DllImportAttribute("hhctrl.ocx")]
        internal static extern IntPtr HtmlHelp(IntPtr handle, string file, int command, int data);

        /// <summary>
        /// With PreserveSig false, a failing HRESULT is thrown as an exception and the out
        /// interface becomes the return value; both Guids are passed by pointer.
        /// </summary>
        [DllImport("ole32.dll", ExactSpelling = true, CharSet = CharSet.Unicode, PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Interface)]
        internal static extern object CoGetClassObject(
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid rclsid,
            CLSCTX dwClsContext, IntPtr pServerInfo,
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid);

        internal enum CLSCTX : uint
        {
            CLSCTX_INPROC_SERVER = 0x1,
            CLSCTX_INPROC_HANDLER = 0x2,
            CLSCTX_LOCAL_SERVER = 0x4,
            CLSCTX_INPROC_SERVER16 = 0x8,
            CLSCTX_REMOTE_SERVER = 0x10,
            CLSCTX_INPROC_HANDLER16 = 0x20,
            CLSCTX_RESERVED1 = 0x40,
            CLSCTX_RESERVED2 = 0x80,
            CLSCTX_RESERVED3 = 0x100,
            CLSCTX_RESERVED4 = 0x200,
            CLSCTX_NO_CODE_DOWNLOAD = 0x400,
            CLSCTX_RESERVED5 = 0x800,
            CLSCTX_NO_CUSTOM_MARSHAL = 0x1000,
            CLSCTX_ENABLE_CODE_DOWNLOAD = 0x2000,
            CLSCTX_NO_FAILURE_LOG = 0x4000,
            CLSCTX_DISABLE_AAA = 0x8000,
            CLSCTX_ENABLE_AAA = 0x10000,
            CLSCTX_FROM_DEFAULT_CONTEXT = 0x20000,
            /// <summary>
            /// INPROC is 0x1 | 0x2 = 0x3, SERVER is 0x1 | 0x4 | 0x10 = 0x15, and ALL adds
            /// INPROC_HANDLER to SERVER for 0x17.
            /// </summary>
            CLSCTX_INPROC = CLSCTX_INPROC_SERVER | CLSCTX_INPROC_HANDLER,
            CLSCTX_SERVER = CLSCTX_INPROC_SERVER | CLSCTX_LOCAL_SERVER | CLSCTX_REMOTE_SERVER,
            CLSCTX_ALL = CLSCTX_SERVER | CLSCTX_INPROC_HANDLER
        }
    }
}
