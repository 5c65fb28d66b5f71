using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Principal;

namespace Obnevio.Project.Windows6
{
    /// <summary>
    /// The states for the taskbar progress indicator.
    /// </summary>
    public enum TBPFLAG : int
    {
        /// <summary>
        /// No progress is displayed.
        /// </summary>
        TBPF_NOPROGRESS = 0,
        /// <summary>
        /// The progress is indeterminate (marquee).
        /// </summary>
        TBPF_INDETERMINATE = 0x1,
        /// <summary>
        /// Normal progress is displayed.
        /// </summary>
        TBPF_NORMAL = 0x2,
        /// <summary>
        /// An error occurred (red).
        /// </summary>
        TBPF_ERROR = 0x4,
        /// <summary>
        /// The operation is paused (yellow).
        /// </summary>
        TBPF_PAUSED = 0x8
    }

    /// <summary>
    /// Structure representing a thumbbar button.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Unicode)]
    [System.CLSCompliant(false)]
    public struct THUMBBUTTON
    {
        /// <summary>
        /// THB flags.
        /// </summary>
        public THUMBBUTTONMASK dwMask;
        /// <summary>
        /// The ID value of the button.
        /// </summary>
        public uint iId;
        /// <summary>
        /// The image index within the image list.
        /// </summary>
        public uint iBitmap;
        /// <summary>
        /// The icon handle to be assigned.
        /// </summary>
        public IntPtr hIcon;
        /// <summary>
        /// The button tooltip.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 259)]
        public string szTip;
        /// <summary>
        /// Combiniation of <see cref="THUMBBUTTONFLAGS"/>.
        /// </summary>
        public THUMBBUTTONFLAGS dwFlags;
    }

    /// <summary>
    /// Flags for <see cref="THUMBBUTTON.dwMask"/>.
    /// </summary>
    public enum THUMBBUTTONMASK : int
    {
        /// <summary>
        /// Specifies the image index.
        /// </summary>
        THB_BITMAP = 0x1,
        /// <summary>
        /// Specifies the Icon ID.
        /// </summary>
        THB_ICON = 0x2,
        /// <summary>
        /// Assigns a tooltip string to the button.
        /// </summary>
        THB_TOOLTIP = 0x4,
        /// <summary>
        /// Specifies the button appearance.
        /// </summary>
        THB_FLAGS = 0x8
    }
}
