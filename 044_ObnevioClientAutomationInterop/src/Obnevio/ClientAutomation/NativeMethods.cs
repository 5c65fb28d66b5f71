using System;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation
{
    /// <summary>
    /// Hand-written declarations of Windows API calls and message constants.
    /// </summary>
    static class NativeMethods
    {
        public const uint WM_USER = 0x0400;
        public const uint WM_COMMAND = 0x0111;
        public const uint WM_CLOSE = 0x0010;

        public enum MessageBoxResult : uint
        {
            Ok = 1,
            Cancel = 2,
            Abort = 3,
            Retry = 4,
            Ignore = 5,
            Yes = 6,
            No = 7,
            Close = 8,
            Help = 9,
            TryAgain = 10,
            Continue = 11,
            /// <summary>
            /// Timeout is the value returned when a timed message box closes by itself. It is not a
            /// standard button ID.
            /// </summary>
            Timeout = 32000,
        }

        /// <summary>
        /// PostMessage returns a BOOL, declared here as IntPtr, so a zero value means failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessageW")]
        public static extern IntPtr PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam,
           IntPtr lParam);

        /// <summary>
        /// CharSet.Auto resolves to the wide FindWindowExW on current Windows.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindowEx", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern MessageBoxResult MessageBox(IntPtr hWnd, String text, String caption, int options);

        // Gets an Interop or native COM class Interface for a running instance
        // of an application. Equivalent of VB.NET GetObject function.
        // For e.g., used to retrieve an Interface pointer (as object) for an already running instance
        // of LF CE Windows Client. The Iinterface pointer is the automation class
        // exposed by LF CE Client.
        // The caller may then query supported interfaces on this object to determine capabilities.
        [DllImport("oleaut32.dll", ExactSpelling = true)]
        public static extern int GetActiveObject(ref Guid rclsid, IntPtr reserved, [MarshalAs(UnmanagedType.IUnknown)] out object ppunk);
    }
}
