using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Obnevio.OfficePlugin.Base.Utility
{
    /// <summary>
    /// Calls into the operating system that the add-ins share.
    /// </summary>
    public static class SystemMethod
    {
        [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Winapi)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsWow64Process(IntPtr hProcess, [MarshalAs(UnmanagedType.Bool)] out bool wow64Process);

        /// <summary>
        /// True when this 32-bit process runs on a 64-bit Windows. Any other system has no WOW64
        /// and gives false.
        /// </summary>
        public static bool CheckIsWow64Process()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return false;
            }
            try
            {
                bool wow64;
                using (Process current = Process.GetCurrentProcess())
                {
                    return IsWow64Process(current.Handle, out wow64) && wow64;
                }
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr NativeGetForegroundWindow();

        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto)]
        private static extern int NativeGetClassName(IntPtr hWnd, System.Text.StringBuilder className, int maxCount);

        [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeSetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "BringWindowToTop")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeBringWindowToTop(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
        private static extern IntPtr NativeGetActiveWindow();

        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto)]
        private static extern IntPtr NativeFindWindow(string className, string windowName);

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        // The window calls below do nothing (zero, false) where the system has no such windows.

        public static bool ShowWindowAsync(IntPtr hWnd, int nCmdShow)
        {
            return IsWindows && NativeShowWindowAsync(hWnd, nCmdShow);
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            return IsWindows && NativeSetForegroundWindow(hWnd);
        }

        public static bool BringWindowToTop(IntPtr hWnd)
        {
            return IsWindows && NativeBringWindowToTop(hWnd);
        }

        /// <summary>The window in front (the Office window the user works in).</summary>
        public static IntPtr GetForegroundWindow()
        {
            return IsWindows ? NativeGetForegroundWindow() : IntPtr.Zero;
        }

        /// <summary>The window's class name into className (its length; 0 where there are no such windows).</summary>
        public static int GetClassName(IntPtr hWnd, System.Text.StringBuilder className, int maxCount)
        {
            return IsWindows ? NativeGetClassName(hWnd, className, maxCount) : 0;
        }

        /// <summary>The active window of this thread (the Office window the command came from).</summary>
        public static IntPtr GetActiveWindow()
        {
            return IsWindows ? NativeGetActiveWindow() : IntPtr.Zero;
        }

        /// <summary>The top-level window of this class and title (either may be null).</summary>
        public static IntPtr FindWindow(string className, string windowName)
        {
            return IsWindows ? NativeFindWindow(className, windowName) : IntPtr.Zero;
        }

        /// <summary>The process that started this one (the Web Access monitor when it opened the document).</summary>
        public static class ParentProcessUtilities
        {
            public static Process GetParentProcess()
            {
                using (Process current = Process.GetCurrentProcess())
                {
                    int parentId = 0;
                    string stat = "/proc/" + current.Id + "/stat";
                    if (System.IO.File.Exists(stat))
                    {
                        // pid (name) state ppid ...: the name may hold spaces, so read after its ')'.
                        string text = System.IO.File.ReadAllText(stat);
                        parentId = int.Parse(text.Substring(text.LastIndexOf(')') + 2).Split(' ')[1], System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(
                            "SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = " + current.Id))
                        {
                            foreach (System.Management.ManagementObject process in searcher.Get())
                                parentId = Convert.ToInt32(process["ParentProcessId"]);
                        }
                    }
                    return Process.GetProcessById(parentId);
                }
            }
        }

        /// <summary>A window handle (an Office window) as the owner of an add-in dialog.</summary>
        public sealed class OPWindowOwner : System.Windows.Forms.IWin32Window
        {
            public OPWindowOwner(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetScrollInfo(IntPtr hwnd, int fnBar, ref SCROLLINFO lpsi);

        [DllImport("user32.dll")]
        public static extern int SetScrollInfo(IntPtr hwnd, int fnBar, [In] ref SCROLLINFO lpsi, bool fRedraw);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, ref int lParam);

        /// <summary>
        /// The window in front (the Office window the user works in) as a dialog owner; null where
        /// the system has no such window to give.
        /// </summary>
        public static System.Windows.Forms.IWin32Window GetForegroundWin32Window()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return null;
            try
            {
                IntPtr handle = NativeGetForegroundWindow();
                return handle == IntPtr.Zero ? null : new OPWindowOwner(handle);
            }
            catch (DllNotFoundException)
            {
                return null;
            }
            catch (EntryPointNotFoundException)
            {
                return null;
            }
        }
    }
}

namespace Obnevio.OfficePlugin.Base.Utility
{
    /// <summary>SCROLLINFO of the scroll-bar calls.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SCROLLINFO
    {
        public uint cbSize;
        public uint fMask;
        public int nMin;
        public int nMax;
        public uint nPage;
        public int nPos;
        public int nTrackPos;
    }

    /// <summary>SIF_* parts of a SCROLLINFO.</summary>
    [Flags]
    public enum ScrollInfoMask : uint
    {
        SIF_RANGE = 0x1,
        SIF_PAGE = 0x2,
        SIF_POS = 0x4,
        SIF_DISABLENOSCROLL = 0x8,
        SIF_TRACKPOS = 0x10,
        SIF_ALL = SIF_RANGE | SIF_PAGE | SIF_POS | SIF_TRACKPOS,
    }

    /// <summary>SB_* scroll bars.</summary>
    public enum ScrollBarDirection
    {
        SB_HORZ = 0,
        SB_VERT = 1,
        SB_CTL = 2,
        SB_BOTH = 3,
    }

    /// <summary>LVM_* list-view messages.</summary>
    public enum ListViewMessage
    {
        LVM_FIRST = 0x1000,
        LVM_SCROLL = LVM_FIRST + 20,
    }
}
