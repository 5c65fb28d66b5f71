using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Obnevio.Metadata.UI;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// The window calls of this assembly. The window style of a tree view is read and written through
    /// the tree view itself, which keeps the one bit the callers change: show-selection-always.
    /// </summary>
    internal static class WinAPI
    {
        private const int TVS_SHOWSELALWAYS = 0x20;

        [DllImport("user32.dll")]
        internal static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

        internal static IntPtr GetWindowLongPtr(IntPtr hWnd, GWL nIndex)
        {
            TreeView tree = Control.FromHandle(hWnd) as TreeView;
            if (nIndex != GWL.GWL_STYLE || tree == null)
                throw new NotSupportedException();
            return new IntPtr(tree.HideSelection ? 0 : TVS_SHOWSELALWAYS);
        }

        internal static IntPtr SetWindowLongPtr(HandleRef hWnd, GWL nIndex, IntPtr dwNewLong)
        {
            IntPtr previous = GetWindowLongPtr(hWnd.Handle, nIndex);
            ((TreeView)Control.FromHandle(hWnd.Handle)).HideSelection = (dwNewLong.ToInt64() & TVS_SHOWSELALWAYS) == 0;
            return previous;
        }
    }
}
