using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// The user32/kernel32 calls of the program's start: shutdown order, finding the window of an instance
    /// already running and handing it a session file with WM_COPYDATA, and looking for blocking windows.
    /// Under Mono, QuickFields.exe.config maps user32 to the stand-in of stubs/User32; kernel32 has no
    /// stand-in, and its one call is made best effort. The blocking windows are read through WinForms.
    /// </summary>
    internal static class WinAPI
    {
        internal const int WM_NULL = 0x0000;
        internal const int WM_ACTIVATE = 0x0006;
        internal const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// The data sent with WM_COPYDATA: dwData tells the receiver what it is, lpData the text and
        /// cbData its length in bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        internal delegate bool EnumWindowProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool SetProcessShutdownParameters(uint dwLevel, uint dwFlags);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Finds a top-level window by its caption alone (the class name is passed as 0).
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto)]
        internal static extern IntPtr FindWindowByCaption(int zeroOnly, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Hands each open top-level form of the calling thread (the UI thread, the one its caller asks for)
        /// to lpfn and answers false as soon as lpfn does. Read through WinForms, which keeps the forms on
        /// every platform.
        /// </summary>
        internal static bool EnumThreadWindows(uint dwThreadId, EnumWindowProc lpfn, IntPtr lParam)
        {
            foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
            {
                if (!form.InvokeRequired && !lpfn(form.Handle, lParam))
                    return false;
            }

            return true;
        }

        internal static bool IsWindowVisible(IntPtr hWnd)
        {
            Control control = Control.FromHandle(hWnd);
            return control != null && control.Visible;
        }

        internal static int GetWindowTextLength(IntPtr hWnd)
        {
            Control control = Control.FromHandle(hWnd);
            return control == null ? 0 : control.Text.Length;
        }
    }
}
