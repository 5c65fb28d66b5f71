using System;
using System.Runtime.InteropServices;

namespace Obnevio.Project.Windows6
{
    /// <summary>
    /// Structures of the Windows shell and COM calls of the Windows 7 taskbar support.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The bind options of CoGetObject (BIND_OPTS3 of objidl.h).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct BIND_OPTS3
        {
            internal uint cbStruct;
            internal uint grfFlags;
            internal uint grfMode;
            internal uint dwTickCountDeadline;
            internal uint dwTrackFlags;
            internal uint dwClassContext;
            internal uint locale;
            internal IntPtr pServerInfo;
            internal IntPtr hwnd;
        }
    }

    /// <summary>
    /// The state of a thumbnail toolbar button (THUMBBUTTONFLAGS of shobjidl.h).
    /// </summary>
    [Flags]
    public enum THUMBBUTTONFLAGS
    {
        THBF_ENABLED = 0x00000000,
        THBF_DISABLED = 0x00000001,
        THBF_DISMISSONCLICK = 0x00000002,
        THBF_NOBACKGROUND = 0x00000004,
        THBF_HIDDEN = 0x00000008,
        THBF_NONINTERACTIVE = 0x00000010
    }
}
