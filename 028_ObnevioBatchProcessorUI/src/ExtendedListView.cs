using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// ExtendedListView implements Windows ListView advanced styles
    /// </summary>
    [ToolboxBitmap(typeof(ListView))] // Set the toolbox icon to our control
    public class ExtendedListView : ListView
    {
        // This enumerator defines the Extended ListView styles
        public enum LVS_EX : int
        {
            LVS_EX_GRIDLINES = 0x00000001,
            LVS_EX_SUBITEMIMAGES = 0x00000002,
            LVS_EX_CHECKBOXES = 0x00000004,
            LVS_EX_TRACKSELECT = 0x00000008,
            LVS_EX_HEADERDRAGDROP = 0x00000010,
            LVS_EX_FULLROWSELECT = 0x00000020,  // applies to report mode only
            LVS_EX_ONECLICKACTIVATE = 0x00000040,
            LVS_EX_TWOCLICKACTIVATE = 0x00000080,
            LVS_EX_FLATSB = 0x00000100,
            LVS_EX_REGIONAL = 0x00000200,
            LVS_EX_INFOTIP = 0x00000400,   // listview does InfoTips for you
            LVS_EX_UNDERLINEHOT = 0x00000800,
            LVS_EX_UNDERLINECOLD = 0x00001000,
            LVS_EX_MULTIWORKAREAS = 0x00002000,
            LVS_EX_LABELTIP = 0x00004000,   // listview unfolds partly hidden labels if it does not have infotip text
            LVS_EX_BORDERSELECT = 0x00008000,  // border selection style instead of highlight
            LVS_EX_DOUBLEBUFFER = 0x00010000,
            LVS_EX_HIDELABELS = 0x00020000,
            LVS_EX_SINGLEROW = 0x00040000,
            LVS_EX_SNAPTOGRID = 0x00080000,  // Icons automatically snap to grid.
            LVS_EX_SIMPLESELECT = 0x00100000  // Also changes overlay rendering to top right for icon mode.
        }
        // This enumeration defines the various ListView messages
        // Note: This is incomplete. For an complete list please see winuser.h from the Platform SDK.
        public enum LVM : int
        {
            LVM_FIRST = 0x1000,        // List messages
            /// <summary>
            /// The wParam is a mask of the bits to change. A zero mask means every style bit is
            /// replaced by lParam.
            /// </summary>
            LVM_SETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 54), // Optional wParam == mask
            LVM_GETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 55),
        }

        LVS_EX styles;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public ExtendedListView()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads the current extended styles and ORs in double buffering and border selection, so
        /// bits that are already set are kept. This needs the handle, and reading Handle creates it
        /// if it does not exist yet.
        /// </summary>
        public void SetExStyles()
        {
            // Get Current Extended Styles
            styles = (LVS_EX)WinAPI.SendMessage(Handle, (int)LVM.LVM_GETEXTENDEDLISTVIEWSTYLE, IntPtr.Zero, IntPtr.Zero);

            //Set Specified Extended Styles			
            styles |= LVS_EX.LVS_EX_DOUBLEBUFFER | LVS_EX.LVS_EX_BORDERSELECT;

            // Write Extended Stles back to Control
            WinAPI.SendMessage(Handle, (int)LVM.LVM_SETEXTENDEDLISTVIEWSTYLE, IntPtr.Zero, new IntPtr((int)styles));
        }

        /// <summary>
        /// Adds the given style bits to the ones already set. It never clears a bit.
        /// </summary>
        public void SetExStyles(LVS_EX exStyle)
        {
            // Get Current Extended Styles
            styles = (LVS_EX)WinAPI.SendMessage(Handle, (int)LVM.LVM_GETEXTENDEDLISTVIEWSTYLE, IntPtr.Zero, IntPtr.Zero);

            //Set Specified Extended Styles			
            styles |= exStyle;

            // Write Extended Stles back to Control
            WinAPI.SendMessage(Handle, (int)LVM.LVM_SETEXTENDEDLISTVIEWSTYLE, IntPtr.Zero, new IntPtr((int)styles));
        }
    }
}
