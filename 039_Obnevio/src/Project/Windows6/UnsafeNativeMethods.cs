using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Principal;

namespace Obnevio.Project.Windows6
{
    /// <summary>
    /// Native methods using the unsafe directive. This must be a non-conditional compilation symbol and does not mean the codeset runs unsafe.
    /// </summary>
    internal static class UnsafeNativeMethods
    {
        /// <summary>
        /// CoGetObject with BIND_OPTS3 structure. Use GetCOMPropertyStore or GetCOMLegacyPropertyStore rather than called directly.
        /// </summary>
        /// <param name="pszName"></param>
        /// <param name="pBindOptions"></param>
        /// <param name="riid"></param>
        /// <returns></returns>
        [DllImport("ole32.dll", ExactSpelling = true, CharSet = CharSet.Unicode, PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Interface)]
        internal static extern object CoGetObject(string pszName, [In] ref NativeMethods.BIND_OPTS3 pBindOptions,
                                                  [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid);

        /// <summary>
        /// The bool lParam marshals as a 4-byte Win32 BOOL, 0 or 1, so this overload suits only
        /// messages whose lParam is a flag. With SetLastError, failures can be read through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int SendMessage(IntPtr hWnd, uint msg, int wParam, bool lParam);
    }
}
