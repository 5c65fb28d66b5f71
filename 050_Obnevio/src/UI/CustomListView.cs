/*
 * Extends the WinForms ListView with three features. It maps mouse points to sub-items using the
 * native column display order, so reordered columns are handled. It provides in-place sub-item
 * editing through one shared SelneDorBox that is placed in the list view's parent. It toggles
 * sorting when a column header is clicked. A mouse-up raises SubItemClicked, and a subscriber
 * typically calls StartSubItemEdit. That method raises SubItemBeginEdit, positions the editor over
 * the cell and listens for Enter, Escape and focus loss. EndSubItemEdit raises SubItemEndEdit,
 * writes the possibly changed text back, hides the editor and clears the edit state. Resizing
 * cancels any edit in progress.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections;
using System.Windows.Forms;

namespace Obnevio.UI
{
    public class CustomListView : System.Windows.Forms.ListView
    {
        public event SubItemEventHandler SubItemClicked;
        public event SubItemEventHandler SubItemBeginEdit;
        public event SubItemEndEditEventHandler SubItemEndEdit;

        //Windows Messages
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wPar, IntPtr lPar);
        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int len, ref int[] order);
        private const int LVM_FIRST = 0x1000;
        /// <summary>
        /// Asks the native list view for the columns' left-to-right display order. This order can
        /// differ from Columns order after the user drags headers.
        /// </summary>
        private const int LVM_GETCOLUMNORDERARRAY = LVM_FIRST + 59;
        private const int WM_HSCROLL = 0x0114;
        private const int WM_VSCROLL = 0x0115;
        private const int WM_SIZE = 0x0005;
        private const int WM_NOTIFY = 0x004E;
        //Windows Header Messages
        private const int HDN_FIRST = (0 - 300);
        private const int HDN_BEGINDRAG = (HDN_FIRST - 10);
        private const int HDN_ITEMCHANGINGA = (HDN_FIRST - 0);
        private const int HDN_ITEMCHANGINGW = (HDN_FIRST - 20);

        public CustomListView()
        {
            // The editor is created once and reused for every edit. It stays hidden until
            // StartSubItemEdit.
            m_subitemeditor = new SelneDorBox();
            m_subitemeditor.Visible = false;
            if (this.Parent != null)
            {
                this.Parent.Controls.Add(m_subitemeditor);
            }
            // The editor must live in the list view's parent because StartSubItemEdit offsets its
            // bounds by this control's Left and Top. Each new parent therefore receives it.
            this.ParentChanged += new EventHandler(CustomListView_ParentChanged);
            this.DoubleBuffered = true;
            ColumnClick += new ColumnClickEventHandler(CustomListView_ColumnClick);
        }

        private void CustomListView_ColumnClick(Object sender, ColumnClickEventArgs e)
        {
            // Sorting runs only in Details view with clickable headers and when Sorting is already
            // Ascending or Descending. A list with Sorting set to None is never sorted by header
            // clicks.
            if (View == System.Windows.Forms.View.Details && HeaderStyle == ColumnHeaderStyle.Clickable && Sorting != SortOrder.None)
            {
                ListViewItemSorter = new CustomListViewSorter(this, e.Column);
                // The direction flips on every click. The new sorter reads Sorting at compare
                // time, so Sort sees the flipped direction.
                Sorting = Sorting == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
                Sort();
            }
        }

        private void CustomListView_ParentChanged(object sender, EventArgs e)
        {
            if (this.Parent != null)
            {
                this.Parent.Controls.Add(m_subitemeditor);
            }
        }

        public int[] GetColumnOrder()
        {
            // One native int per column. The buffer is freed on both the failure path and the
            // success path.
            IntPtr NativeArray = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * Columns.Count);
            IntPtr result = SendMessage(Handle, LVM_GETCOLUMNORDERARRAY, new IntPtr(Columns.Count), NativeArray);
            // A zero result means the native call failed. Callers get null and must handle it.
            if (result.ToInt32() == 0)
            {
                Marshal.FreeHGlobal(NativeArray);
                return null;
            }
            int[] ColumnOrder = new int[Columns.Count];
            // Example: three columns with column 2 dragged to the front yield {2, 0, 1}.
            Marshal.Copy(NativeArray, ColumnOrder, 0, Columns.Count);
            Marshal.FreeHGlobal(NativeArray);
            return ColumnOrder;
        }

        public ListViewItem.ListViewSubItem GetSubItemAt(int x, int y, out ListViewItem item)
        {
            item = this.GetItemAt(x, y);
            if (item != null)
            {
                // item.Bounds.Left already reflects horizontal scrolling, so adding column widths
                // from there gives on-screen x positions.
                int ix = item.Bounds.Left;
                int[] order = this.GetColumnOrder();
                if (order != null)
                {
                    // Walks the columns in display order, adding widths until x falls inside one.
                    // Example: widths 100, 80 and 60 in order {0,1,2}, left 0 and x = 150: 150 is
                    // not below 100, ix becomes 100, and 150 is below 180, so SubItems[1] is
                    // returned.
                    for (int i = 0; i < order.Length; i++)
                    {
                        ColumnHeader ch = this.Columns[order[i]];
                        if (x < ix + ch.Width)
                        {
                            // A hit on the first column returns null, so only true sub-items are
                            // reported.
                            if (ch.Index == 0)
                            {
                                return null;
                            }
                            return item.SubItems[ch.Index];
                        }
                        ix += ch.Width;
                    }
                }
            }
            return null;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NMHDR
        {
            public IntPtr hwndFrom;
            public int idFrom;
            public int code;
            public static void NMHDR2(NMHDR hdr)
            {
                hdr.code = 0;
                hdr.idFrom = 0;
                hdr.hwndFrom = new IntPtr();
            }
        }

        #region EditableListItem Sub Item Tracking

        protected override void OnResize(System.EventArgs e)
        {
            // An open editor would be left at stale bounds, so any edit is cancelled with the
            // original text kept.
            EndSubItemEdit(false);
            base.OnResize(e);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            EndSubItemEdit(false);
            base.OnSizeChanged(e);
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // This runs after the base handling, so selection has already updated when
            // SubItemClicked fires. Clicks that miss a sub-item, or land on the first column,
            // raise nothing.
            this.ClickSubItem(e.X, e.Y);
        }

        private void ClickSubItem(int p, int p_2)
        {
            ListViewItem _item;
            ListViewItem.ListViewSubItem _subitem = GetSubItemAt(p, p_2, out _item);
            if (_subitem != null && this.SubItemClicked != null)
                this.SubItemClicked(this, new SubItemEventArgs(_subitem, _item));
        }

        protected void NotifySubItemBeginEdit(SubItemEventArgs arg)
        {
            if (this.SubItemBeginEdit != null)
                this.SubItemBeginEdit(this, arg);
        }

        protected void NotifySubItemClicked(SubItemEventArgs arg)
        {
            if (this.SubItemClicked != null)
                this.SubItemClicked(this, arg);
        }

        protected void NotifySubItemEndEdit(SubItemEndEditEventArgs arg)
        {
            if (this.SubItemEndEdit != null)
                this.SubItemEndEdit(this, arg);
        }

        public class SubItemEventArgs : System.EventArgs
        {
            private ListViewItem m_item;
            private ListViewItem.ListViewSubItem m_subitem;

            public SubItemEventArgs(ListViewItem.ListViewSubItem subitem, ListViewItem item)
            {
                m_subitem = subitem;
                m_item = item;
            }

            public ListViewItem Item
            {
                [DebuggerStepThrough()]
                get { return m_item; }
                [DebuggerStepThrough()]
                set { m_item = value; }
            }

            public ListViewItem.ListViewSubItem SubItem
            {
                [DebuggerStepThrough()]
                get { return m_subitem; }
                [DebuggerStepThrough()]
                set { m_subitem = value; }
            }
        }

        public class SubItemEndEditEventArgs : System.EventArgs
        {
            private ListViewItem m_Item;
            /// <summary>
            /// Text is settable, so a SubItemEndEdit handler can replace the value that
            /// EndSubItemEdit writes back into the sub-item.
            /// </summary>
            private string m_Text;
            private ListViewItem.ListViewSubItem m_subitem;
            /// <summary>
            /// True when the edit was dismissed, for example by Escape or a resize, rather than
            /// accepted.
            /// </summary>
            private bool m_bUserCancel;

            public SubItemEndEditEventArgs(ListViewItem.ListViewSubItem subitem, ListViewItem item, string text, bool usercancel)
            {
                m_subitem = subitem;
                m_bUserCancel = usercancel;
                m_Text = text;
                m_Item = item;
            }

            public ListViewItem Item
            {
                [DebuggerStepThrough()]
                get { return m_Item; }
                [DebuggerStepThrough()]
                set { m_Item = value; }
            }

            public string Text
            {
                [DebuggerStepThrough()]
                get { return m_Text; }
                [DebuggerStepThrough()]
                set { m_Text = value; }
            }

            public ListViewItem.ListViewSubItem SubItem
            {
                [DebuggerStepThrough()]
                get { return m_subitem; }
                [DebuggerStepThrough()]
                set { m_subitem = value; }
            }

            public bool Canceled
            {
                [DebuggerStepThrough()]
                get { return m_bUserCancel; }
                [DebuggerStepThrough()]
                set { m_bUserCancel = value; }
            }
        }

        public delegate void SubItemEventHandler(object sender, SubItemEventArgs args);
        public delegate void SubItemEndEditEventHandler(object sender, SubItemEndEditEventArgs args);

        /// <summary>
        /// Non-null only while an edit is open. EndSubItemEdit uses it to tell whether there is
        /// anything to end.
        /// </summary>
        private ListViewItem.ListViewSubItem m_subitembeingedited;
        private ListViewItem m_itembeingedited;
        private SelneDorBox m_subitemeditor;

        public void StartSubItemEdit(ListViewItem.ListViewSubItem subitem, ListViewItem item)
        {
            // The event fires before the editor is positioned, so a handler sees the sub-item
            // while it still shows its old text.
            NotifySubItemBeginEdit(new SubItemEventArgs(subitem, item));
            Rectangle bounds = this.GetSubItemBounds(item, subitem);
            // Clips a cell scrolled past the left edge. Example: left -30 and width 100 become x 0
            // and width 70.
            if (bounds.Left < 0)
            {
                bounds.Width += bounds.Left;
                bounds.X = 0;
            }

            // Clips a cell that extends past the right edge, so the editor never spills outside
            // the list view.
            if (bounds.Left + bounds.Width > this.Width)
            {
                bounds.Width = this.Width - bounds.Left;
            }
            // Converts from list view coordinates to parent coordinates, because the editor is a
            // child of the parent.
            bounds.Offset(this.Left, this.Top);
            m_subitemeditor.Bounds = bounds;
            m_subitemeditor.Text = subitem.Text;
            m_subitemeditor.Visible = true;
            m_subitemeditor.BringToFront();
            m_subitemeditor.Focus();
            // These handlers are attached per edit and removed in EndSubItemEdit, so each edit
            // holds only its own subscriptions.
            m_subitemeditor.LostFocus += new EventHandler(m_subitemeditor_Leave);
            m_subitemeditor.KeyPress += new KeyPressEventHandler(m_subitemeditor_KeyPress);
            //update members that keeps track of what is being edited
            m_subitembeingedited = subitem;
            m_itembeingedited = item;
        }

        private void m_subitemeditor_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                // Enter commits the editor's text.
                case (char)13:
                    this.EndSubItemEdit(true);
                    break;
                // Escape cancels and keeps the sub-item's original text.
                case (char)27:
                    this.EndSubItemEdit(false);
                    break;
            }
        }

        private void m_subitemeditor_Leave(object sender, System.EventArgs e)
        {
            // Moving focus away commits the edit as if Enter had been pressed.
            EndSubItemEdit(true);
        }

        public void EndSubItemEdit(bool AcceptChanges)
        {
            // Returns early when no edit is open, so repeated or late calls, such as a resize
            // after the edit ended, do nothing.
            if (m_subitembeingedited == null)
            {
                return;
            }
            // Accepting takes the editor's text. Cancelling passes the sub-item's current text, so
            // the write-back below leaves it unchanged.
            SubItemEndEditEventArgs args = new SubItemEndEditEventArgs(m_subitembeingedited, m_itembeingedited, AcceptChanges ? m_subitemeditor.Text : m_subitembeingedited.Text, !AcceptChanges);
            this.NotifySubItemEndEdit(args);
            // Writes whatever the handlers left in args.Text, which allows a handler to validate
            // or rewrite the value.
            m_subitembeingedited.Text = args.Text;
            // The handlers are removed before the editor is hidden. Losing focus while hiding then
            // cannot trigger a second EndSubItemEdit.
            m_subitemeditor.LostFocus -= new EventHandler(m_subitemeditor_Leave);
            m_subitemeditor.KeyPress -= new KeyPressEventHandler(m_subitemeditor_KeyPress);
            m_subitemeditor.Visible = false;
            m_subitembeingedited = null;
            m_itembeingedited = null;
        }
        #endregion
        private class CustomListViewSorter : IComparer
        {
            private ListView listView;
            private int columnIndex;

            public CustomListViewSorter(ListView listView, int columnIndex)
            {
                this.listView = listView;
                this.columnIndex = columnIndex;
            }

            public int Compare(object x, object y)
            {
                // Descending order is produced by swapping the two items, not by negating the
                // result.
                ListViewItem item1 = (ListViewItem)(this.listView.Sorting == SortOrder.Ascending ? x : y);
                ListViewItem item2 = (ListViewItem)(this.listView.Sorting == SortOrder.Ascending ? y : x);
                // Values are compared as strings with String.CompareTo, so a column of numbers
                // sorts as text, for example "10" before "9".
                return item1.SubItems[this.columnIndex].Text.CompareTo(item2.SubItems[this.columnIndex].Text);
            }
        }

        [DebuggerStepThrough()]
        protected override void WndProc(ref Message m)
        {
            // A message matching WM.ERASEBKGND has its id replaced with 0 before the base ListView
            // processes it, so the base control does not act on it.
            if (m.Msg == WM.ERASEBKGND)
            {
                m.Msg = 0;
            }
            base.WndProc(ref m);
        }

        public Rectangle GetSubItemBounds(ListViewItem Item, ListViewItem.ListViewSubItem subitem)
        {
            if (subitem == null)
            {
                // Null arguments throw the exception built by ER.NewArgumentNullException with the
                // argument's name.
                throw Obnevio.ER.NewArgumentNullException("subitem");
            }
            if (Item == null)
            {
                throw Obnevio.ER.NewArgumentNullException("Item");
            }
            int[] order = this.GetColumnOrder();
            Rectangle subItemRect = Rectangle.Empty;
            ColumnHeader col;
            int i;

            // The sub-item's position in the item matches its column's Index. The loop below
            // compares against that Index while walking in display order.
            int subIndex = Item.SubItems.IndexOf(subitem);
            Rectangle bounds = Item.GetBounds(ItemBoundsPortion.Entire);
            int offSet = (int)bounds.Left;
            // Adds up the widths of the columns shown before the target column. Example: order
            // {2,0,1}, widths 50, 70 and 90 for columns 0, 1 and 2, item left 0, target sub-item
            // 0: column 2 adds 90, then column 0 matches, so x = 90.
            for (i = 0; i < order.Length; i++)
            {
                col = this.Columns[order[i]];
                if (col.Index == subIndex)
                    break;
                offSet += col.Width;
            }

            // The cell has the target column's width and the item's full top and height.
            subItemRect = new Rectangle(offSet, bounds.Top, this.Columns[order[i]].Width, bounds.Height);
            return subItemRect;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
    }
}
