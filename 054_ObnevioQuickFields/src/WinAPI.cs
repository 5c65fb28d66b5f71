using System;
using System.Runtime.InteropServices;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// The user32/kernel32 calls of the program's start: shutdown order, finding the window of an instance
    /// already running and handing it a session file with WM_COPYDATA, and looking for blocking windows.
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

        [DllImport("user32.dll")]
        internal static extern bool EnumThreadWindows(uint dwThreadId, EnumWindowProc lpfn, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern int GetWindowTextLength(IntPtr hWnd);
    }
}
