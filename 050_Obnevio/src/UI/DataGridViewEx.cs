/*
 * Extends DataGridView with type-to-find row navigation, two-level custom sorting driven by header
 * clicks, per-row selection change events, checkbox toggling across a multi-row selection, and
 * link colors for selected rows. Typed characters collect in inputString through OnKeyPress. Focus
 * changes, cell edits, a three-second pause and some dialog keys in ProcessDialogKey clear it, and
 * FindString with IsMatch looks for rows whose text starts with it. A header click in
 * OnColumnHeaderMouseClick rotates the primary and secondary sort columns, then runs
 * CustomSortCallback or Sort with a DefaultComparer that reads the grid's sort properties on every
 * comparison. OnCellMouseDown and OnCellMouseUp share the handleMouseDown flag, so a checkbox
 * press is held back from the base class and applied to every selected row on release.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Provides mechanisms to enhance the behavior and interaction of DataGridView.
    /// </summary>
    public class DataGridViewEx : DataGridView, IComparer
    {
        /// <summary>
        /// Describes one row whose selection state changed; OnSelectionChanged raises one of these
        /// for each added or removed row.
        /// </summary>
        public class RowSelectionChangedEventArgs : EventArgs
        {
            private DataGridViewRow row;
            private bool isSelected;

            public RowSelectionChangedEventArgs(DataGridViewRow row, bool isSelected)
            {
                this.row = row;
                this.isSelected = isSelected;
            }

            public DataGridViewRow Row
            {
                get { return this.row; }
            }

            public bool IsSelected
            {
                get { return this.isSelected; }
            }
        }

        /// <summary>
        /// Orders DataGridViewRow objects for Sort(IComparer) by CustomSortColumn and breaks ties
        /// with CustomSecondarySortColumn. It reads the grid's properties on every call, so
        /// changing them during a sort changes the ordering.
        /// </summary>
        internal class DefaultComparer : IComparer
        {
            private DataGridViewEx grid;

            public DefaultComparer(DataGridViewEx grid)
            {
                this.grid = grid;
            }

            public int Compare(object x, object y)
            {
                // CustomSortDescending true gives a multiplier of 1, which keeps the natural
                // comparison; false gives -1 and reverses it. Example: values 3 and 5 compare to
                // -1, and with CustomSortDescending false the result becomes 1.
                int direction = grid.CustomSortDescending ? 1 : -1;
                int secondaryDirection = grid.CustomSecondarySortDescending ? 1 : -1;
                // Comparing a row with itself returns 0 at once, without reading cells or calling
                // the value callback.
                if (x == y)
                {
                    return 0;
                }

                DataGridViewRow row1 = (DataGridViewRow)x;
                DataGridViewRow row2 = (DataGridViewRow)y;
                
                object value1 = null;
                object value2 = null;
                // A set CustomSortValueCallback receives the row object and the column and
                // supplies the value to compare, so cell contents are not read. Otherwise the cell
                // Value at the column's Index is used, which requires CustomSortColumn to be set.
                if (grid.CustomSortValueCallback != null)
                {
                    value1 = grid.CustomSortValueCallback(x, grid.CustomSortColumn);
                    value2 = grid.CustomSortValueCallback(y, grid.CustomSortColumn);
                }
                else
                {
                    value1 = row1.Cells[grid.CustomSortColumn.Index].Value;
                    value2 = row2.Cells[grid.CustomSortColumn.Index].Value;
                }
                int compare = 0;
                // An IComparable first value decides through its own CompareTo. Otherwise
                // Comparer.Default is used, which orders null before any value.
                if (value1 is IComparable)
                {
                    compare = ((IComparable)value1).CompareTo(value2);
                }
                else
                {
                    compare = Comparer.Default.Compare(value1, value2);
                }
                // The secondary column is consulted only on a primary tie and only when one is
                // set; its result is scaled by the secondary direction, not the primary one.
                if (compare == 0 && grid.CustomSecondarySortColumn != null)
                {

                    if (grid.CustomSortValueCallback != null)
                    {
                        value1 = grid.CustomSortValueCallback(x, grid.CustomSecondarySortColumn);
                        value2 = grid.CustomSortValueCallback(y, grid.CustomSecondarySortColumn);
                    }
                    else
                    {
                        value1 = row1.Cells[grid.CustomSecondarySortColumn.Index].Value;
                        value2 = row2.Cells[grid.CustomSecondarySortColumn.Index].Value;
                    }
                    compare = Comparer.Default.Compare(value1, value2);
                    if (value1 is IComparable)
                    {
                        compare = ((IComparable)value1).CompareTo(value2);
                    }
                    else
                    {
                        compare = Comparer.Default.Compare(value1, value2);
                    }
                    return compare * secondaryDirection;
                }
                return compare * direction;
            }
        }

        /// <summary>
        /// Generic counterpart of DefaultComparer for sorting arbitrary items, returned by
        /// CreateComparer. It always gets values through CustomSortValueCallback, which is called
        /// without a null check and so must be set.
        /// </summary>
        internal class ComparerT<T> : IComparer<T>
        {
            private DataGridViewEx grid;

            public ComparerT(DataGridViewEx grid)
            {
                this.grid = grid;
            }

            public int Compare(T x, T y)
            {
                int direction = grid.CustomSortDescending ? 1 : -1;
                int secondaryDirection = grid.CustomSecondarySortDescending ? 1 : -1;
                if ((object)x == (object)y)
                {
                    return 0;
                }

                object value1 = grid.CustomSortValueCallback(x, grid.CustomSortColumn);
                object value2 = grid.CustomSortValueCallback(y, grid.CustomSortColumn);

                int compare = 0;
                // When value1 is not IComparable, the else branch runs only if value2 is, and any
                // exception from Comparer.Default counts as a tie. When neither value is
                // comparable, compare stays 0, so the secondary column decides.
                if (value1 is IComparable)
                {
                    compare = ((IComparable)value1).CompareTo(value2);
                }
                else if (value1 is IComparable || value2 is IComparable)
                {
                    try
                    {
                        compare = Comparer.Default.Compare(value1, value2);
                    }
                    catch
                    {
                        compare = 0;
                    }
                }
                // Same tie-break as DefaultComparer: secondary values from the callback, scaled by
                // the secondary direction.
                if (compare == 0 && grid.CustomSecondarySortColumn != null)
                {

                    value1 = grid.CustomSortValueCallback(x, grid.CustomSecondarySortColumn);
                    value2 = grid.CustomSortValueCallback(y, grid.CustomSecondarySortColumn);
                    compare = Comparer.Default.Compare(value1, value2);
                    if (value1 is IComparable)
                    {
                        compare = ((IComparable)value1).CompareTo(value2);
                    }
                    else
                    {
                        compare = Comparer.Default.Compare(value1, value2);
                    }
                    return compare * secondaryDirection;
                }
                return compare * direction;
            }
        }

        /// <summary>
        /// A pause longer than this between keys seen by ProcessDialogKey discards the typed prefix
        /// before the next key is handled.
        /// </summary>
        TimeSpan keyStrikeTimeout = TimeSpan.FromSeconds(3);
        /// <summary>
        /// Time of the last key handled in ProcessDialogKey, in UTC. It is compared against
        /// keyStrikeTimeout.
        /// </summary>
        DateTime lastKeyStrike;
        /// <summary>
        /// Prefix typed so far for row search. OnKeyPress extends it only when the extended text
        /// matched a row.
        /// </summary>
        string inputString = String.Empty;
        bool enableRowSelectionChangedEvent;
        /// <summary>
        /// Rows that were selected at the last OnSelectionChanged while the event was enabled. It
        /// is the baseline for working out which rows were added or removed, and it starts empty.
        /// </summary>
        ArrayList selectedRows = new ArrayList();
        /// <summary>
        /// -1 makes the search check every column; any other value limits it to that column.
        /// </summary>
        int columnIndexForNavigation = -1;
        bool useAdvancedKeyNavigation = true;
        bool standardEnter;
        bool suspendCellFormating;
        /// <summary>
        /// Set on mouse down when the press lands inside a selected checkbox of a multi-row
        /// selection. That holds back base mouse-down handling so the selection stays intact.
        /// OnCellMouseUp reads it and always resets it.
        /// </summary>
        bool handleMouseDown;
        DataGridViewColumn customSortColumn;
        DataGridViewColumn customSecondarySortColumn;
        bool useCustomSorting;
        bool customSortDescending = true;
        bool customSecondarySortDescending = true;
        /// <summary>
        /// Direction applied to a column that a header click makes the new primary sort column.
        /// </summary>
        SortOrder defaultCustomSortOrder = SortOrder.Descending;
        bool handlesEditMode;
        Action customSortCallback;
        Func<object, DataGridViewColumn, object> customSortValueCallback;

        public DataGridViewEx()
        {
            // Paints through an off-screen buffer.
            this.DoubleBuffered = true;
        }

        public event EventHandler<RowSelectionChangedEventArgs> RowSelectionChanged;

        [DefaultValue(true)]
        public bool UseAdvancedKeyNavigation
        {
            get { return this.useAdvancedKeyNavigation; }
            set { this.useAdvancedKeyNavigation = value; }
        }

        [DefaultValue(-1)]
        public int ColumnIndexForNavigation
        {
            get { return this.columnIndexForNavigation; }
            set { this.columnIndexForNavigation = value; }
        }

        [DefaultValue(false)]
        public bool UseCustomSorting
        {
            get { return this.useCustomSorting; }
            set { this.useCustomSorting = value; }
        }

        [Browsable(false)]
        public SortOrder DefaultCustomSortOrder
        {
            get { return this.defaultCustomSortOrder; }
            set { this.defaultCustomSortOrder = value; }
        }

        [DefaultValue(false)]
        public bool EnableRowSelectionChangedEvent
        {
            get { return this.enableRowSelectionChangedEvent; }
            set { this.enableRowSelectionChangedEvent = value; }
        }

        [DefaultValue(false)]
        public bool StandardEnter
        {
            get { return this.standardEnter; }
            set { this.standardEnter = value; }
        }

        public DataGridViewColumn CustomSortColumn
        {
            get { return this.customSortColumn; }
            set { this.customSortColumn = value; }

        }

        public DataGridViewColumn CustomSecondarySortColumn
        {
            get { return this.customSecondarySortColumn; }
            set { this.customSecondarySortColumn = value; }

        }

        public bool CustomSortDescending
        {
            get { return this.customSortDescending; }
            set { this.customSortDescending = value; }
        }

        public bool CustomSecondarySortDescending
        {
            get { return this.customSecondarySortDescending; }
            set { this.customSecondarySortDescending = value; }
        }

        /// <summary>
        /// Read by OnCellMouseUp: when false, the value taken from a checkbox cell in edit mode is
        /// inverted before it is spread to the other rows.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HandlesEditMode
        {
            get { return this.handlesEditMode; }
            set { this.handlesEditMode = value; }
        }

        /// <summary>
        /// When set, a header click calls this callback instead of sorting the rows with
        /// DefaultComparer.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action CustomSortCallback
        {
            get { return this.customSortCallback; }
            set { this.customSortCallback = value; }
        }

        /// <summary>
        /// Walks every row on each read, so the cost grows with the row count.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int VisibleRowCount
        {
            get
            {
                int count = 0;
                foreach (var row in this.Rows)
                {
                    if (((DataGridViewRow)row).Visible)
                    {
                        count += 1;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Maps a row or item and a column to the value to sort by. DefaultComparer, ComparerT and
        /// the grid's own Compare use it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<object, DataGridViewColumn, object> CustomSortValueCallback
        {
            get { return this.customSortValueCallback; }
            set { this.customSortValueCallback = value; }
        }

        /// <summary>
        /// A single flag, not a counter: one ResumeCellFormatting call ends any number of suspends.
        /// While it is set, OnCellStyleContentChanged skips the base handler.
        /// </summary>
        public void SuspendCellFormatting()
        {
            this.suspendCellFormating = true;
        }

        /// <summary>
        /// Passing true repaints the grid once to show style changes made while suspended.
        /// </summary>
        public void ResumeCellFormatting(bool redraw = false)
        {
            this.suspendCellFormating = false;
            if (redraw)
            {
                this.Refresh();
            }
        }

        protected override void OnCellStyleContentChanged(DataGridViewCellStyleContentChangedEventArgs e)
        {
            if (!suspendCellFormating)
            {
                base.OnCellStyleContentChanged(e);
            }
        }

        /// <summary>
        /// Any focus change starts a new typing session for row search.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            inputString = string.Empty;
            base.OnLostFocus(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            inputString = string.Empty;
            base.OnGotFocus(e);
        }

        protected override void OnEnter(EventArgs e)
        {
            inputString = string.Empty;
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            inputString = string.Empty;
            base.OnLeave(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true marks Enter as handled, so the base grid never processes it while
            // StandardEnter is set.
            if (keyData == Keys.Enter && StandardEnter)
            {
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Verify if Advanced Key Navigation is enabled
            if (!UseAdvancedKeyNavigation)
            {
                inputString = string.Empty;
            }
            else
            {
                // Example: keys three seconds or less apart keep building "ab"; a longer pause
                // clears the prefix first, so the new key starts a fresh search.
                if (DateTime.UtcNow - lastKeyStrike > keyStrikeTimeout)
                {
                    inputString = string.Empty;
                }
                lastKeyStrike = DateTime.UtcNow;

                // Escape is consumed only when there is a prefix to clear. With an empty prefix it
                // goes on to the base grid.
                if (keyData == Keys.Escape)
                {
                    if (!string.IsNullOrEmpty(inputString))
                    {
                        inputString = string.Empty;
                        return true;
                    }
                }
                else if (keyData == Keys.Back)
                {
                    if (inputString.Length > 0)
                    {
                        inputString = inputString.Remove(inputString.Length - 1);
                    }
                    return true;
                }
                else if ((keyData == Keys.Tab || (keyData & Keys.Control) == Keys.Control || (keyData & Keys.Alt) == Keys.Alt) && (keyData & Keys.Shift) != Keys.Shift)
                {
                    inputString = String.Empty;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Override this method to return true when Advanced Key Navigation is enabled. Default is true
        /// </summary>
        protected virtual bool OnAdvancedKeyNavigationKeyPressed(char keyPressed)
        {
            return true;
        }

        /// <summary>
        /// Three cases follow: click the primary column, click the secondary column, or click any
        /// other column. Each updates the header sort glyphs and then re-sorts.
        /// </summary>
        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseClick(e);
            if (useCustomSorting)
            {
                DataGridViewColumn clickedColumn = this.Columns[e.ColumnIndex];
                if (this.CustomSortColumn == clickedColumn)
                {
                    // Clicking the current primary column only flips its direction.
                    this.CustomSortDescending = !this.CustomSortDescending;
                    this.CustomSortColumn.HeaderCell.SortGlyphDirection = CustomSortDescending ? SortOrder.Descending : SortOrder.Ascending;
                }
                else if (this.CustomSecondarySortColumn == clickedColumn)
                {
                    // The clicked secondary column becomes primary, with the opposite of its old
                    // secondary direction. The old primary becomes secondary and keeps its
                    // direction. Only the primary shows a glyph.
                    DataGridViewColumn tempSecondaryColumn = this.CustomSortColumn;
                    bool tempSecondaryDescending = this.CustomSortDescending;

                    this.CustomSortColumn = clickedColumn;
                    this.CustomSortDescending = !this.CustomSecondarySortDescending;
                    this.CustomSecondarySortColumn = tempSecondaryColumn;
                    this.CustomSecondarySortDescending = tempSecondaryDescending;

                    this.CustomSortColumn.HeaderCell.SortGlyphDirection = CustomSortDescending ? SortOrder.Descending : SortOrder.Ascending;

                    if (CustomSecondarySortColumn != null)
                    {
                        this.CustomSecondarySortColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                    }
                }
                else
                {
                    // A new column becomes primary with DefaultCustomSortOrder, the old primary
                    // drops to secondary, and the old secondary is dropped. Example: primary Name
                    // and secondary Date, then a click on Size gives primary Size and secondary
                    // Name, and Date's glyph is cleared.
                    DataGridViewColumn tempSecondaryColumn = this.CustomSecondarySortColumn;
                    if (tempSecondaryColumn != null)
                    {
                        tempSecondaryColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                    }

                    this.CustomSecondarySortColumn = this.CustomSortColumn;
                    this.CustomSecondarySortDescending = this.CustomSortDescending;
                    this.CustomSortColumn = clickedColumn;
                    this.CustomSortDescending = this.DefaultCustomSortOrder == SortOrder.Descending;

                    this.CustomSortColumn.HeaderCell.SortGlyphDirection = DefaultCustomSortOrder;

                    if (CustomSecondarySortColumn != null)
                    {
                        this.CustomSecondarySortColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                    }
                }
                // The wait cursor is restored in finally, even if the callback or the sort throws.
                Cursor = Cursors.WaitCursor;
                try
                {
                    // When the callback is set, it alone reorders the data. Otherwise the rows are
                    // sorted with a DefaultComparer that reads the sort state just updated above.
                    if (this.CustomSortCallback != null)
                    {
                        this.CustomSortCallback();
                    }
                    else
                    {
                        Sort(CreateDefaultComparer());
                    }
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        public IComparer<T> CreateComparer<T>()
        {
            return new ComparerT<T>(this);
        }

        public IComparer CreateDefaultComparer()
        {
            return new DefaultComparer(this);
        }

        /// <summary>
        /// The grid's own comparer. It keys off the base SortedColumn, not CustomSortColumn, always
        /// uses Comparer.Default, and maps descending to -1. Example: values 3 and 5 with
        /// descending true give -1 times -1, which is 1. Without a value callback, SortedColumn
        /// must be set.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            int direction = customSortDescending ? -1 : 1;
            int secondaryDirection = customSecondarySortDescending ? -1 : 1;
            object value1 = null;
            object value2 = null;
            if (this.CustomSortValueCallback != null)
            {
                value1 = this.CustomSortValueCallback(x, this.SortedColumn);
                value2 = this.CustomSortValueCallback(y, this.SortedColumn);
            }
            else
            {
                var row1 = (DataGridViewRow)x;
                var row2 = (DataGridViewRow)y;
                value1 = row1.Cells[this.SortedColumn.Index].Value;
                value2 = row2.Cells[this.SortedColumn.Index].Value;
            }
            int compare = Comparer.Default.Compare(value1, value2);
            // The secondary column decides only on a primary tie, using the secondary direction.
            if (compare == 0 && this.CustomSecondarySortColumn != null)
            { 
                if (this.CustomSortValueCallback != null)
                {
                    value1 = this.CustomSortValueCallback(x, this.CustomSecondarySortColumn);
                    value2 = this.CustomSortValueCallback(y, this.CustomSecondarySortColumn);
                }
                else
                {
                    var row1 = (DataGridViewRow)x;
                    var row2 = (DataGridViewRow)y;

                    value1 = row1.Cells[this.CustomSecondarySortColumn.Index].Value;
                    value2 = row2.Cells[this.CustomSecondarySortColumn.Index].Value;
                }
                compare = Comparer.Default.Compare(value1, value2);
                return compare * secondaryDirection;
            }
            return compare * direction;
        }

        /// <summary>
        /// An edited value may change what the typed prefix matches, so the prefix is cleared.
        /// </summary>
        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            base.OnCellValueChanged(e);
            inputString = String.Empty;
        }


        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (UseAdvancedKeyNavigation)
            {
                char keyChar = e.KeyChar;
                if (OnAdvancedKeyNavigationKeyPressed(keyChar) && !Char.IsControl(keyChar))
                {
                    bool sameCharacterKeyPress = false;
                    bool successfulNavigation = true;
                    // Notes whether this key repeats the last typed character, which allows
                    // cycling through rows that match the current prefix.
                    if (inputString.Length > 0 && inputString[inputString.Length - 1] == keyChar)
                    {
                        sameCharacterKeyPress = true;
                    }
                    string tempString = inputString + keyChar.ToString();
                    int startIndex = CurrentCellAddress.Y;
                    int index = startIndex;
                    // A start of -1 scans from row 0, so the extended prefix always finds the
                    // first matching row from the top; startIndex is used only by the fallback
                    // below.
                    index = FindString(tempString, ColumnIndexForNavigation, -1, true);
                    if (index == -1)
                    {
                        successfulNavigation = false;
                        // When the extended prefix matches nothing but the key repeats the last
                        // character, the old prefix is searched after the current row, wrapping
                        // around. Example: prefix "s", rows 2 and 5 start with "S", no row matches
                        // "ss" and the current row is 2: the search from row 3 lands on row 5, and
                        // the prefix stays "s".
                        if (sameCharacterKeyPress)
                        {
                            index = startIndex;
                            tempString = inputString;
                            index = FindString(tempString, ColumnIndexForNavigation, index, true);
                        }
                    }

                    // When every column is searched (-1), the current cell goes to the first
                    // visible column of the found row.
                    int columnIndex = Math.Max(this.ColumnIndexForNavigation, 0);
                    if (index != -1)
                    {
                        // The current cell is set only when the found row differs, so typing that
                        // matches the current row leaves the selection alone.
                        if (CurrentCellAddress.Y != index)
                        {
                            CurrentCell = this.ColumnIndexForNavigation >= 0 ? this[columnIndex, index] : GetNextVisibleCell(this.Rows[index]);
                        }
                    }
                    else if (index == -1)
                    {
                        successfulNavigation = false;
                    }

                    // The typed character joins the prefix only when the extended text matched.
                    // After a cycling jump the prefix is unchanged.
                    if (successfulNavigation)
                    {
                        inputString += keyChar.ToString();
                    }
                    // Handled is set even when nothing matched, so a searched character never
                    // reaches the base grid as input.
                    e.Handled = true;
                }
            }

            base.OnKeyPress(e);
        }

        /// <summary>
        /// Compares SelectedRows with the cached selectedRows. Example: previously {A, B} and now
        /// {B, C}: an event for A deselected is raised first, then one for C selected. The cache
        /// then becomes the current selection. While the event is disabled the cache is not
        /// updated, so the first change after enabling compares against the stale or empty
        /// baseline.
        /// </summary>
        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (EnableRowSelectionChangedEvent)
            {
                ArrayList newSelectedRows = new ArrayList(this.SelectedRows);
                ArrayList deselectedRows = new ArrayList(selectedRows);
                foreach (DataGridViewRow row in SelectedRows)
                {
                    if (selectedRows.Contains(row))
                    {
                        newSelectedRows.Remove(row);
                    }
                }
                foreach (DataGridViewRow row in selectedRows)
                {
                    if (SelectedRows.Contains(row))
                    {
                        deselectedRows.Remove(row);
                    }
                }
                
                foreach (DataGridViewRow row in deselectedRows)
                {
                    OnRowSelectionChanged(row, false);
                }

                foreach (DataGridViewRow row in newSelectedRows)
                {
                    OnRowSelectionChanged(row, true);
                }
                selectedRows.Clear();
                selectedRows.AddRange(this.SelectedRows);
            }
        }

        /// <summary>
        /// Raises RowSelectionChanged only when it has subscribers; derived grids can override this
        /// to react to single row changes.
        /// </summary>
        protected virtual void OnRowSelectionChanged(DataGridViewRow row, bool isSelected)
        {
            if (RowSelectionChanged != null)
            {
                RowSelectionChanged(this, new RowSelectionChangedEventArgs(row, isSelected));
            }
        }


        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            // Only left presses on data cells reset or arm the flag. Header presses leave it as it
            // was.
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0 && 
                e.Button == MouseButtons.Left)
            {
                DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];
                // The flag is armed only for a selected checkbox cell while more than one row is
                // selected, and only when the press falls inside the checkbox's content bounds.
                if (e.RowIndex >= 0 && cell is DataGridViewCheckBoxCell &&
                    cell.Selected && this.SelectedRows.Count > 1)
                {
                    Rectangle rectCheckBox = cell.GetContentBounds(e.RowIndex);
                    handleMouseDown = rectCheckBox.Contains(e.Location);
                }
                else
                {
                    handleMouseDown = false;
                }
            }

            if (!handleMouseDown)
            {
                base.OnCellMouseDown(e);
            }
        }

        /// <summary>
        /// Base handling runs first. The selection-wide toggle follows only if mouse down armed the
        /// flag and the release is inside the checkbox of an editable cell.
        /// </summary>
        protected override void OnCellMouseUp(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseUp(e);

            if (handleMouseDown && e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];
                Rectangle rectCheckBox = cell.GetContentBounds(e.RowIndex);
                if (cell != null && !cell.ReadOnly && rectCheckBox.Contains(e.Location))
                {
                    // checkbox was clicked, update the other rows's value
                    bool checkValue = cell.Value is bool && (bool)cell.Value;

                    // While the clicked cell is being edited, checkValue is inverted unless
                    // HandlesEditMode is set. The edit is then marked dirty and committed before
                    // the rows are written.
                    if (this.IsCurrentCellInEditMode)
                    {
                        if (!HandlesEditMode)
                        {
                            checkValue = !checkValue;
                        }
                        NotifyCurrentCellDirty(true);
                        EndEdit();
                    }
                    // Layout and column auto-sizing are suspended around the batch write, and the
                    // saved modes are restored afterwards.
                    this.SuspendLayout();
                    DataGridViewAutoSizeColumnMode[] columnAutoSizeModes;
                    this.SuspendColumnAutoSizing(out columnAutoSizeModes);
                    
                    foreach (DataGridViewRow row in this.SelectedRows)
                    {
                        // Hidden rows and read-only cells in the clicked column are skipped.
                        if (row.Visible && !row.Cells[e.ColumnIndex].ReadOnly)
                        {
                            row.Cells[e.ColumnIndex].Value = !checkValue;
                        }
                    }
                    // Picks a column other than the clicked one: column 1 when column 0 was
                    // clicked, otherwise column 0, and -1 when the grid has only one column.
                    int otherColumnIndex = 0;
                    if (e.ColumnIndex == 0)
                    {
                        if (this.Columns.Count >= 2)
                        {
                            otherColumnIndex = 1;
                        }
                        else
                        {
                            otherColumnIndex = -1;
                        }
                    }
                    if (otherColumnIndex != -1)
                    {
                        // Moves the current cell to the other column of the same row and back,
                        // then reselects the rows captured beforehand. This restores the multi-row
                        // selection that moving the current cell changes.
                        var currentCell = CurrentCell;
                        if (currentCell == null && this.SelectedRows.Count > 0)
                        {
                            currentCell = this.SelectedRows[0].Cells[otherColumnIndex];
                        }
                        DataGridViewSelectedRowCollection selectedRows = this.SelectedRows;

                        this.CurrentCell = this[otherColumnIndex, currentCell.RowIndex];
                        this.CurrentCell = currentCell;

                        foreach (var row in selectedRows)
                        {
                            ((DataGridViewRow)row).Selected = true;
                        }
                    }

                    this.ResumeColumnAutoSizing(columnAutoSizeModes);
                    this.ResumeLayout();
                }
            }

            handleMouseDown = false;
        }

        /// <summary>
        /// A left double click inside a checkbox cell but outside the box itself toggles the value
        /// (non-bool becomes true) and commits it with EndEdit, unless the cell is read-only.
        /// </summary>
        protected override void OnCellMouseDoubleClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseDoubleClick(e);

            if (e.ColumnIndex >= 0 && e.RowIndex >= 0 && e.RowIndex < this.Rows.Count &&
                e.Button == MouseButtons.Left)
            {
                DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];
                Rectangle rectCheckBox = cell.GetContentBounds(e.RowIndex);
                if (cell is DataGridViewCheckBoxCell && !cell.ReadOnly && !rectCheckBox.Contains(e.Location))
                {
                    // checkbox cell was double clicked outside the box, toggle its value
                    cell.Value = !(cell.Value is bool && (bool)cell.Value);
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// For link columns, selected rows draw every link state in HighlightText. Other rows take
        /// the column's colors again, because the cell colors set here stay on the cell.
        /// </summary>
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);

            if (e.ColumnIndex >= 0 && e.RowIndex >= 0 && this.Columns[e.ColumnIndex] is DataGridViewLinkColumn)
            {
                var row = this.Rows[e.RowIndex];
                var column = (DataGridViewLinkColumn)this.Columns[e.ColumnIndex];
                var linkCell = (DataGridViewLinkCell)row.Cells[e.ColumnIndex];
                if (row.Selected)
                {
                    linkCell.LinkColor = SystemColors.HighlightText;
                    linkCell.ActiveLinkColor = SystemColors.HighlightText;
                    linkCell.VisitedLinkColor = SystemColors.HighlightText;
                }
                else
                {
                    linkCell.LinkColor = column.LinkColor;
                    linkCell.ActiveLinkColor = column.ActiveLinkColor;
                    linkCell.VisitedLinkColor = column.VisitedLinkColor;
                }
            }
        }

        /// <summary>
        /// Scans the rows after startIndex to the end. If wrap is set and startIndex is 0 or more,
        /// it then scans rows 0 through startIndex, so the start row is checked last. Example:
        /// startIndex 2 with 6 rows checks 3, 4, 5, 0, 1, 2. It returns the first matching row
        /// index, or -1 if none matches.
        /// </summary>
        protected int FindString(string s, int columnIndex = -1, int startIndex = -1, bool wrap = true)
        {
            for (int i = startIndex + 1; i < Rows.Count; i++)
            {
                if (columnIndex == -1)
                {
                    for (int col = 0; col < this.ColumnCount; col++)
                    {
                        if (IsMatch(s, col, i))
                        {
                            return i;
                        }
                    }
                }
                else
                {
                    if (IsMatch(s, columnIndex, i))
                    {
                        return i;
                    }
                }
            }
            if (wrap && startIndex >= 0)
            {
                for (int i = 0; i < startIndex + 1; i++)
                {
                    if (columnIndex == -1)
                    {
                        for (int col = 0; col < this.ColumnCount; col++)
                        {
                            if (IsMatch(s, col, i))
                            {
                                return i;
                            }
                        }
                    }
                    else
                    {
                        if (IsMatch(s, columnIndex, i))
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the visible cell after the given one in reading order: the rest of its row,
        /// otherwise the first visible cell of the next visible row. It returns null past the end
        /// or when no starting cell can be found.
        /// </summary>
        protected DataGridViewCell GetNextVisibleCell(DataGridViewCell cell = null)
        {
            if (cell == null)
            {
                cell = this.CurrentCell;
            }

            // With no current cell, the start is the first visible cell of the first selected row,
            // and the search then continues from that cell.
            if (cell == null && this.SelectedRows.Count > 0)
            {
                cell = GetNextVisibleCell(this.SelectedRows[0], -1);
            }
            if (cell == null)
            {
                return null;
            }

            // Find last visible column
            int lastVisibleColumnIndex = -1;
            for (int i = this.ColumnCount - 1; i >= 0; i--)
            {
                if (this.Columns[i].Visible)
                {
                    lastVisibleColumnIndex = i;
                    break;
                }
            }

            // At the last visible column the search moves to the next visible row. At the last row
            // it returns null.
            if (cell.ColumnIndex == lastVisibleColumnIndex)
            {
                if (cell.RowIndex < this.RowCount - 1)
                {
                    var nextRow = GetNextVisibleRow(cell.RowIndex);
                    if (nextRow != null)
                    {
                        return GetNextVisibleCell(nextRow);
                    }
                    return null;
                }
                return null;
            }
            return GetNextVisibleCell(cell.OwningRow, cell.ColumnIndex);
        }

        /// <summary>
        /// Returns the first visible cell with an index above columnIndex, or null; the default -1
        /// starts at column 0.
        /// </summary>
        protected DataGridViewCell GetNextVisibleCell(DataGridViewRow row, int columnIndex = -1)
        {
            for (int col = columnIndex + 1; col < this.ColumnCount; col++)
            {
                if (row.Cells[col].Visible)
                {
                    return row.Cells[col];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first visible row after rowIndex, or null; the default -1 starts at row 0.
        /// </summary>
        protected DataGridViewRow GetNextVisibleRow(int rowIndex = -1)
        {
            for (int row = rowIndex + 1; row < this.RowCount; row++)
            {
                if (this.Rows[row].Visible)
                {
                    return this.Rows[row];
                }
            }
            return null;
        }

        /// <summary>
        /// Only visible cells holding strings can match, by a case-insensitive prefix test in the
        /// current culture. For example "ca" matches "Cat", while numbers and null never match.
        /// </summary>
        private bool IsMatch(string s, int columnIndex, int rowIndex)
        {
            DataGridViewCell cell = this[columnIndex, rowIndex];

            if (cell.Visible && cell.Value is string && ((string)cell.Value).StartsWith(s, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }

    }

}
