/*
 * Gathers Windows interop helpers: window message numbers with word-splitting helpers, list view
 * header calls that set the sort arrow on one column, and a two-way mapping between WinForms mouse
 * buttons and Windows button bit values. The classes keep no state. SetSortIcon is an extension
 * method that sends messages to the list view's native header window, so it needs the control's
 * handle.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Obnevio.UI
{
    public static class WM
    {
        public const int ACTIVATE = 0x6;
        public const int SETFOCUS = 0x7;
        public const int PAINT = 0xF;
        public const int SETREDRAW = 0x000B;
        public const int ERASEBKGND = 0x14;
        public const int SETCURSOR = 0x0020;
        /// <summary>
        /// Written in decimal; 33 is 0x21.
        /// </summary>
        public const int MOUSEACTIVATE = 33;
        public const int COPYDATA = 0x004A;
        public const int CONTEXTMENU = 0x007B;
        public const int KEYDOWN = 0x0100;
        public const int KEYUP = 0x0101;
        public const int SYSKEYDOWN = 0x0104;
        public const int SYSKEYUP = 0x0105;
        public const int MOUSEMOVE = 0x0200;
        public const int LBUTTONDOWN = 0x0201;
        public const int LBUTTONDBLCLK = 0x0203;
        public const int RBUTTONDOWN = 0x0204;
        public const int LBUTTONUP = 0x0202;
        public const int CUT = 0x0300;
        public const int COPY = 0x0301;
        public const int PASTE = 0x0302;
        public const int CLEAR = 0x0303;
        public const int UNDO = 0x0304;
        public const int CANUNDO = 0x00C6;
        public const int USER = 0x0400;
        public const int APP = 0x0800;
        public const int HSCROLL = 0x0114;
        public const int VSCROLL = 0x0115;
        /// <summary>
        /// Written in decimal; 274 is 0x112.
        /// </summary>
        public const int WM_SYSCOMMAND = 274;
        public const int NOTIFY = 0x004E;

        /// <summary>
        /// Returns the upper 16 bits of the value taken as 32 bits; for 0x00140032 this gives 0x14,
        /// which is 20. The shift is arithmetic, so a value with bit 31 set comes back negative.
        /// </summary>
        public static int HIWORD(IntPtr param)
        {
            return param.ToInt32() >> 16;
        }

        public static int LOWORD(IntPtr param)
        {
            // Masks to the lower 16 bits; for 0x00140032 this gives 0x32, which is 50. The result
            // is always between 0 and 65535.
            return param.ToInt32() & 0xFFFF;
        }

        public enum ScrollValue
        {
            SmallChangeUp,
            SmallChangeDown,
            LargeChangeUp,
            LargeChangeDown,
            Custom,
            SpecificValue,
        }
    }

    public static class LV
    {
        public const int HDI_FORMAT = 0x4;
        public const int HDF_SORTUP = 0x0400;
        public const int HDF_SORTDOWN = 0x0200;
        public const int LVM_FIRST = 0x1000;
        /// <summary>
        /// 0x1000 + 31 = 0x101F; HDM_GETITEM and HDM_SETITEM below work out the same way to 0x120B
        /// and 0x120C.
        /// </summary>
        public const int LVM_GETHEADER = LVM_FIRST + 31;
        public const int HDM_FIRST = 0x1200;
        public const int HDM_GETITEM = HDM_FIRST + 11;
        public const int HDM_SETITEM = HDM_FIRST + 12;

        /// <summary>
        /// The same user32 entry point is imported twice. This signature passes both parameters as
        /// raw pointers, while the one below passes a header item by reference so the native side
        /// can read and fill it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        [CLSCompliant(false)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessageLVCOLUMN(IntPtr hWnd, Int32 Msg, IntPtr wParam, ref HDITEM lPLVCOLUMN);

        /// <summary>
        /// Keep these fields in this order and with these types: marshaling lays the struct out
        /// sequentially to match the native header item it is passed as.
        /// </summary>
        public struct HDITEM
        {
            public int mask;
            public int cxy;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszText;
            public IntPtr hbm;
            public int cchTextMax;
            public int fmt;
            public IntPtr lParam;
            public int iImage;
            public int iOrder;
            [CLSCompliant(false)]
            public uint type;
            public IntPtr pvFilter;
            [CLSCompliant(false)]
            public uint state;
        }

        /// <summary>
        /// Add a sort icon to the specified ListView Column
        /// </summary>
        public static void SetSortIcon(this ListView listViewControl, int columnIndex, SortOrder order)
        {
            // The header is a separate native window owned by the list view, and the HDM messages
            // below go to it rather than to the list view. Reading Handle creates the list view's
            // handle if it does not exist yet.
            IntPtr columnHeader = SendMessage(listViewControl.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);

            // Visits every column so that only one arrow can remain: the chosen column gets its
            // flag and all others are cleared. An order of None, or an index outside the columns,
            // clears every column.
            for (int columnNumber = 0; columnNumber <= listViewControl.Columns.Count - 1; columnNumber++)
            {
                IntPtr columnPtr = new IntPtr(columnNumber);
                HDITEM hdItem = new HDITEM();
                // Only the format field is requested, so the read-modify-write below changes
                // nothing except the sort flags.
                hdItem.mask = HDI_FORMAT;

                // A zero reply counts as failure and raises Win32Exception, which stops the loop
                // with earlier columns already updated.
                if (SendMessageLVCOLUMN(columnHeader, HDM_GETITEM, columnPtr, ref hdItem) == IntPtr.Zero)
                {
                    throw new Win32Exception();
                }

                if (order != SortOrder.None && columnNumber == columnIndex)
                {
                    switch (order)
                    {
                        case SortOrder.Ascending:
                            // Clears the opposite flag first so a column that switches direction
                            // never carries both arrows.
                            hdItem.fmt &= ~HDF_SORTDOWN;
                            hdItem.fmt |= HDF_SORTUP;
                            break;
                        case SortOrder.Descending:
                            hdItem.fmt &= ~HDF_SORTUP;
                            hdItem.fmt |= HDF_SORTDOWN;
                            break;
                    }
                }
                else
                {
                    // The combined mask ~0x0200 & ~0x0400 removes both sort bits in one step.
                    hdItem.fmt &= ~HDF_SORTDOWN & ~HDF_SORTUP;
                }

                if (SendMessageLVCOLUMN(columnHeader, HDM_SETITEM, columnPtr, ref hdItem) == IntPtr.Zero)
                {
                    throw new Win32Exception();
                }
            }
        }
    }

    public static class WindowConstantUtilities
    {
        /// <summary>
        /// Each single button maps to a distinct bit value, and WindowsCodeToMouseButton reverses
        /// each one. A combination such as Left | Right matches no case and yields 0.
        /// </summary>
        public static short MouseButtonToWindowsCode(MouseButtons value)
        {
            switch (value)
            {
                case MouseButtons.Left:
                    return 0x0001;
                case MouseButtons.Middle:
                    return 0x0010;
                case MouseButtons.None:
                    return 0;
                case MouseButtons.Right:
                    return 0x0002;
                case MouseButtons.XButton1:
                    return 0x0020;
                case MouseButtons.XButton2:
                    return 0x0040;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only exact single-bit codes map back. A code such as 0x0003 (two buttons) or any unknown
        /// code returns None.
        /// </summary>
        public static MouseButtons WindowsCodeToMouseButton(short windowsCode)
        {
            switch (windowsCode)
            {
                case 0x0001:
                    return MouseButtons.Left;
                case 0x0002:
                    return MouseButtons.Right;
                case 0x0010:
                    return MouseButtons.Middle;
                case 0x0020:
                    return MouseButtons.XButton1;
                case 0x0040:
                    return MouseButtons.XButton2;
                case 0x0000:
                default:
                    return MouseButtons.None;
            }
        }
    }
}
