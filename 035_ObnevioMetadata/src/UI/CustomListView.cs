/*
 * Extends a list view with cell hit testing, in-place text editing of one cell, and column-click
 * sorting. A mouse-up stores the pointer position. That position is mapped through the native
 * column display order to a subitem, and SubItemClicked is raised with whether that subitem is
 * editable. A handler may then call StartSubItemEdit, which lays one shared hidden text box over
 * the cell. Enter, Escape, focus loss or a resize end the edit through EndSubItemEdit, which
 * raises SubItemEndEdit and writes the text back. While an edit is open, scroll and wheel messages
 * move the editor along with its cell.
 */
namespace Obnevio.Metadata.UI
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class CustomListView : ListView
    {
        /// <summary>
        /// Carries a clicked or edited cell; the two-argument constructor marks it editable, and
        /// that is what StartSubItemEdit sends with SubItemBeginEdit.
        /// </summary>
        public class SubItemEventArgs : EventArgs
        {
            public ListViewItem          Item    { get; private set; }
            public ListViewItem.ListViewSubItem SubItem { get; private set; }
            public bool Editable   { get; private set; }
            public SubItemEventArgs(ListViewItem.ListViewSubItem subitem, ListViewItem item)
                : this(subitem, item, true)
            {
            }
            public SubItemEventArgs(ListViewItem.ListViewSubItem subitem, ListViewItem item, bool editable)
            {
                SubItem  = subitem;
                Item     = item;
                Editable = editable;
            }
        }

        /// <summary>
        /// Text is the editor text when the edit is accepted, or the cell's old text when Canceled;
        /// EndSubItemEdit copies it into the cell after raising the event.
        /// </summary>
        public class SubItemEndEditEventArgs : EventArgs
        {
            public ListViewItem          Item    { get; private set; }
            public String                Text    { get; private set; }
            public ListViewItem.ListViewSubItem SubItem { get; private set; }
            public bool Canceled { get; private set; }
            public SubItemEndEditEventArgs(ListViewItem.ListViewSubItem subitem, ListViewItem item, String text, bool usercancel)
            {
                SubItem  = subitem;
                Canceled = usercancel;
                Text     = text;
                Item     = item;
            }
        }

        //This private class is used to implement the IComparer interface.
        private class CustomListViewSorter : IComparer
        {
            private ListView listView;
            private int columnIndex;
            public CustomListViewSorter(ListView listView, int columnIndex)
            {
                this.listView = listView;
                this.columnIndex = columnIndex;
            }

            /// <summary>
            /// Orders rows by comparing the text of one column. For any order other than Ascending
            /// the items are swapped, so "b" against "a" is positive ascending and negative
            /// otherwise.
            /// </summary>
            public int Compare(object x, object y)
            {
                if(listView.Sorting == SortOrder.Ascending)
                {
                    ListViewItem item1 = x as ListViewItem;
                    ListViewItem item2 = y as ListViewItem;
                    return item1.SubItems[this.columnIndex].Text.CompareTo(item2.SubItems[this.columnIndex].Text);
                }
                else
                {
                    ListViewItem item1 = y as ListViewItem;
                    ListViewItem item2 = x as ListViewItem;
                    return item1.SubItems[this.columnIndex].Text.CompareTo(item2.SubItems[this.columnIndex].Text);
                }
            }
        }

        /// <summary>
        /// Non-null while an edit is open; it is cleared together with itembeingedited and
        /// editMode.
        /// </summary>
        private ListViewItem.ListViewSubItem subitembeingedited;
        private ListViewItem            itembeingedited;
        private TextBox                 subitemeditor;
        /// <summary>
        /// Client coordinates of the last mouse-up, stored by OnMouseUp before GetSubItemAt reads
        /// them.
        /// </summary>
        private Point                   mousePos;
        private bool                    editMode;
        /// <summary>
        /// Subitems in this set are reported as not editable; any other subitem counts as editable,
        /// so every subitem starts editable.
        /// </summary>
        private readonly HashSet<ListViewItem.ListViewSubItem> disabledSubitems = new HashSet<ListViewItem.ListViewSubItem>();
        private bool                    readOnly;

        public event EventHandler<SubItemEventArgs> SubItemClicked;
        public event EventHandler<SubItemEventArgs> SubItemBeginEdit;
        public event EventHandler<SubItemEndEditEventArgs> SubItemEndEdit;

        [System.ComponentModel.Browsable(false)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        /// <summary>
        /// The editor has no parent and stays hidden until StartSubItemEdit attaches it. Double
        /// buffering, together with the erase-background message dropped in WndProc, keeps repaints
        /// from blanking the control first.
        /// </summary>
        public CustomListView()
        {
            subitemeditor         = new SelneDorBox();
            subitemeditor.Visible = false;

            this.DoubleBuffered = true;

            this.ColumnClick += new ColumnClickEventHandler(this.CustomListView_ColumnClick);
        }

        /// <summary>
        /// Raises SubItemClicked only when the stored position lands on a subitem past column 0;
        /// clicks on column 0 or outside any item raise nothing.
        /// </summary>
        private void ClickSubItem()
        {
            ListViewItem item;
            ListViewItem.ListViewSubItem subitem = GetSubItemAt(out item);
            if(subitem != null)
            {
                var args = new SubItemEventArgs(subitem, item, SubItemEditable(subitem));
                NotifySubItemClicked(args);
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// With AcceptChanges the editor text is reported; without it the old text is reported and
        /// Canceled is set. Handlers are detached before hiding, so the focus loss caused by hiding
        /// does not re-enter this method. The null guard turns later calls into no-ops.
        /// </summary>
        private void EndSubItemEdit(bool AcceptChanges)
        {
            if(subitembeingedited == null)
                return;

            SubItemEndEditEventArgs args = new SubItemEndEditEventArgs(subitembeingedited, itembeingedited, AcceptChanges ? subitemeditor.Text : subitembeingedited.Text, !AcceptChanges);
            NotifySubItemEndEdit(args);
            subitembeingedited.Text = args.Text;
            subitemeditor.LostFocus -= Subitemeditor_LostFocus;
            subitemeditor.KeyPress -= Subitemeditor_KeyPress;
            subitemeditor.Visible = false;
            subitemeditor.Parent  = null;
            subitembeingedited = null;
            itembeingedited = null;
            editMode = false;
        }

        /// <summary>
        /// Entry i of the result holds the index of the column shown at display position i. A zero
        /// reply from SendMessage yields null, and the unmanaged buffer is freed on both paths.
        /// </summary>
        private int[] GetColumnOrder()
        {
            IntPtr order    = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * this.Columns.Count);
            IntPtr hresult  = WinAPI.SendMessage(Handle, LV.GETCOLUMNORDERARRAY, new IntPtr(this.Columns.Count), order);
            if(hresult.ToInt32() == 0)
            {
                Marshal.FreeHGlobal(order);
                return null;
            }
            int[] orderArray = new int[this.Columns.Count];
            Marshal.Copy(order, orderArray, 0, this.Columns.Count);
            Marshal.FreeHGlobal(order);
            return orderArray;
        }

        /// <summary>
        /// Walks the columns in display order, adding widths while the scrolled mouse X is at or
        /// past the running bound. Example: order [0,2,1], widths 100, 50 and 80, left edge 0, no
        /// scroll, X 120. Column 0 moves the bound to 100, column 2 moves it to 150, and the walk
        /// stops, giving subitem 2. A point right of every column yields the last displayed column.
        /// </summary>
        private ListViewItem.ListViewSubItem GetSubItemAt(out ListViewItem item)
        {
            item = GetItemAt(mousePos.X, mousePos.Y);
            if(item != null)
            {
                Rectangle itemBounds      = item.GetBounds(ItemBoundsPortion.Entire);
                int       columnLeftBound = itemBounds.Left;
                int       columnIndex     = 0;
                int[]     order           = GetColumnOrder();
                if(order != null)
                {
                    int iPos = WinAPI.GetScrollPos(this.Handle.ToInt32(), 0); //taking iPos into account is important because item.GetBounds does too
                    for(int i = 0; i < order.Length; i++)
                    {
                        if(mousePos.X + iPos >= columnLeftBound)
                        {
                            var column = this.Columns[order[i]];
                            columnLeftBound += column.Width;
                            columnIndex = order[i];
                        }
                        else
                            break;
                    }
                    // Column 0 counts as the item itself, so a hit there returns null and no
                    // click is raised.
                    if(columnIndex > 0)
                    {
                        return item.SubItems[columnIndex];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// X is the item's left edge plus the widths of the columns displayed before the subitem's
        /// column. The width is that column's width and the height is the row height. A row top
        /// above the header height moves Y to minus the header height.
        /// </summary>
        private Rectangle GetSubItemBounds(ListViewItem item, ListViewItem.ListViewSubItem subitem)
        {
            if(subitem == null)
                throw Error.ER.NewArgumentNullException("subitem");
            if(item == null)
                throw Error.ER.NewArgumentNullException("Item");
            int[] order = GetColumnOrder();
            int   subItemIndex    = item.SubItems.IndexOf(subitem);
            Rectangle itemBounds  = item.GetBounds(ItemBoundsPortion.Entire);
            int   subItemX        = itemBounds.Left;
            int i = 0;
            ColumnHeader columnheader;
            for(; i < order.Length; i++)
            {
                columnheader = this.Columns[order[i]];
                if(columnheader.Index == subItemIndex)
                    break;
                subItemX += columnheader.Width;
            }
            WinAPI.RECT headerRect = new WinAPI.RECT();
            IntPtr hwndHeader      = WinAPI.SendMessage(this.Handle, LV.GETHEADER, IntPtr.Zero, IntPtr.Zero);
            int headerHeight       = 0;
            if(hwndHeader.ToInt32() != 0 && WinAPI.GetWindowRect(hwndHeader.ToInt32(), out headerRect))
                headerHeight = headerRect.bottom - headerRect.top;
            int subItemY = itemBounds.Top;
            if(subItemY < headerHeight)
                subItemY = -headerHeight;
            return new Rectangle(subItemX, subItemY, this.Columns[order[i]].Width, itemBounds.Height);
        }

        /// <summary>
        /// Acts only in details view, with a clickable header and Sorting already not None. Each
        /// click flips the order before sorting, so repeated clicks alternate between ascending and
        /// descending.
        /// </summary>
        private void CustomListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if(this.View == View.Details && this.HeaderStyle == ColumnHeaderStyle.Clickable && this.Sorting != SortOrder.None)
            {
                this.ListViewItemSorter = new CustomListViewSorter(this, e.Column);
                this.Sorting = this.Sorting == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
                this.Sort();
            }
        }

        /// <summary>
        /// Enter commits the edit and Escape (character 27) cancels it; other keys reach the text
        /// box as usual.
        /// </summary>
        private void Subitemeditor_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch(e.KeyChar)
            {
                case '\r':
                    EndSubItemEdit(true);
                    break;
                case (char)27:
                    EndSubItemEdit(false);
                    break;
            }
        }

        private void Subitemeditor_LostFocus(object sender, EventArgs e)
        {
            EndSubItemEdit(true);
        }

        /// <summary>
        /// WM_ERASEBKGND is turned into a null message so the background is never erased. After
        /// base handling of WM_VSCROLL, WM_HSCROLL or WM_MOUSEWHEEL during an edit, the editor is
        /// moved to the cell's new bounds.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        protected override void WndProc(ref Message m)
        {
            if(m.Msg == 0x14) //WM_ERASEBKGND
                m.Msg = 0;
            base.WndProc(ref m);
            if(this.editMode && (m.Msg == 0x0115 || m.Msg == 0x114 || m.Msg == 0x020A))
            {
                subitemeditor.Bounds = GetSubItemBounds(this.itembeingedited, this.subitembeingedited);
            }
        }

        /// <summary>
        /// A size change cancels an open edit because the editor bounds belong to the old layout;
        /// the cell keeps its text.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            EndSubItemEdit(false);
            base.OnResize(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            EndSubItemEdit(false);
            base.OnSizeChanged(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            mousePos.X = e.X;
            mousePos.Y = e.Y;
            ClickSubItem();
        }

        protected void NotifySubItemClicked(SubItemEventArgs arg)
        {
            if(this.SubItemClicked != null)
                this.SubItemClicked(this, arg);
        }

        protected void NotifySubItemBeginEdit(SubItemEventArgs arg)
        {
            if(this.SubItemBeginEdit != null)
                this.SubItemBeginEdit(this, arg);
        }

        protected void NotifySubItemEndEdit(SubItemEndEditEventArgs arg)
        {
            if(this.SubItemEndEdit != null)
                this.SubItemEndEdit(this, arg);
        }

        /// <summary>
        /// Enable and Disable only change the set when the state actually differs, so repeated
        /// calls do nothing.
        /// </summary>
        public void EnableSubItemEdit(ListViewItem.ListViewSubItem subitem)
        {
            if(!SubItemEditable(subitem))
                disabledSubitems.Remove(subitem);
        }

        public void DisableSubItemEdit(ListViewItem.ListViewSubItem subitem)
        {
            if(SubItemEditable(subitem))
                disabledSubitems.Add(subitem);
        }

        public bool SubItemEditable(ListViewItem.ListViewSubItem subitem)
        {
            return !disabledSubitems.Contains(subitem);
        }

        /// <summary>
        /// Raises SubItemBeginEdit, then shows the editor over the cell with its text and length
        /// limit, and records the edit state last. It does not consult the disabled set, so callers
        /// check SubItemEditable or Editable first.
        /// </summary>
        public void StartSubItemEdit(ListViewItem.ListViewSubItem subitem, ListViewItem item, int textMaxLength)
        {
            NotifySubItemBeginEdit(new SubItemEventArgs(subitem, item));

            subitemeditor.Parent = this;
            subitemeditor.MaxLength = textMaxLength;
            subitemeditor.Bounds = GetSubItemBounds(item, subitem);
            subitemeditor.Text = subitem.Text;
            subitemeditor.Visible = true;
            subitemeditor.Focus();
            subitemeditor.LostFocus += Subitemeditor_LostFocus;
            subitemeditor.KeyPress += Subitemeditor_KeyPress;

            subitembeingedited = subitem;
            itembeingedited = item;
            editMode = true;
        }
    }
}
