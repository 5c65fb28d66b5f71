/*
 * Extends the WinForms ListView with column sorting, an internal cut/copy/paste/delete clipboard,
 * keyboard shortcuts for those actions, a context menu shared by every instance, and export of the
 * rows to XML, CSV or tab-delimited text. The edit actions are split into overridable Can* checks
 * and actions; the ISupportEditMenu members, ProcessDialogKey and the shared menu all reach them.
 * The shared menu is a static object, so before it opens the instance sets itself as its Context,
 * and static handlers route Opening and ItemClicked back to that instance. Sorting keeps the last
 * clicked column as the secondary key and draws glyphs only on ListViewColumnHeader headers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Runtime.Versioning;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using Obnevio.ComponentModel;
using Obnevio.Properties;

namespace Obnevio.UI
{
    [NotLocalizable()]
    public class LfListView : ListView, ISupportEditMenu, IContextMenuHandler
    {
        /// <summary>
        /// One menu for all instances, built on first use by InternalContextMenu; its Context says
        /// which list view it is serving at the moment.
        /// </summary>
        private static RtlContextMenu uxContextMenu;
        private static ToolStripMenuItem uxCut;
        private static ToolStripMenuItem uxCopy;
        private static ToolStripMenuItem uxPaste;
        private static ToolStripMenuItem uxDelete;
        private static ToolStripSeparator uxSeparatorForSelectAll;
        private static ToolStripMenuItem uxSelectAll;
        /// <summary>
        /// Stays null until InternalContextMenu has been read once, because only that getter fills
        /// it.
        /// </summary>
        private static ReadOnlyCollection<ToolStripItem> defaultContextMenuItems;
        private static ContextMenuStrip dummyContextMenu;
        /// <summary>
        /// Last column clicked, passed as the secondary key on the next click; -1 until the first
        /// sort.
        /// </summary>
        private int previousSortColumn = -1;
        /// <summary>
        /// Keys of the most recent Sort call; -1 means no sort has run yet.
        /// </summary>
        private int primarySortColumn = -1;
        private int secondarySortColumn = -1;
        private bool sortingEnabled = true;
        private bool sortByTagThenText = true;
        /// <summary>
        /// True from an accepted label edit until the edit ends; while set, ProcessDialogKey lets
        /// the edit shortcuts pass to the base so the label editor gets them.
        /// </summary>
        private bool isEditing = false;
        private bool readOnly = false;
        private IComparer itemComparer;
        /// <summary>
        /// Raised only for the span of SelectAll so selection handlers can tell a bulk selection
        /// from single clicks through SelectingAll.
        /// </summary>
        private bool beginSelect = false;
        private bool useInternalClipboardBehavior = false;
        private bool useInternalContextMenu = false;
        /// <summary>
        /// Guards OnItemChecked against itself: reverting a check raises the checked event again,
        /// and this flag stops that second pass from reverting it back.
        /// </summary>
        private bool settingCheckedState = false;
        /// <summary>
        /// Holds references to the copied items, not copies; Paste clones them when inserting, so
        /// later edits to a source item show up in what gets pasted.
        /// </summary>
        private List<ListViewItem> copiedItems = new List<ListViewItem>();
        /// <summary>
        /// Top pixel of row 0 when the list is not scrolled; GetClientWidth compares the live first
        /// row against it to tell whether the list has scrolled.
        /// </summary>
        private int unscrolledYOfFirstItem;

        public enum ExportFormat
        {
            Xml,
            Csv,
            TabDelimitedText
        }

        public LfListView()
        {
            this.DoubleBuffered = true;
            this.RightToLeftLayout = true;

            // Getting the bounds of a listviewitem only works when the control handle is created.
            // We need to retrieve this information in the constructor because we need it in OnPaint.
            // So to get around this, we add a dummy item and retrieve its Top pixel value.  The bounds
            // of the item may change in the future (UI change), which will break this code.
            ListViewItem dummyItem = this.Items.Add(string.Empty);
            // The Top value is read before the item is removed, because the bounds can only be
            // read while the item is still in the list.
            unscrolledYOfFirstItem = dummyItem.Bounds.Top;
            this.Items.Remove(dummyItem);
        }

        public event EventHandler<EventArgs<ListViewItem[]>> ItemsPasted;

        public event EventHandler<EventArgs<ListViewItem[]>> ItemsDeleted;

        public event EventHandler AllItemsSelected;

        /// <summary>
        /// Builds the shared menu lazily on first read and wires the static Opening and ItemClicked
        /// handlers only once, so every instance shares one set of items and handlers.
        /// </summary>
        public static RtlContextMenu InternalContextMenu
        {
            get
            {
                if (uxContextMenu == null)
                {
                    uxContextMenu = new RtlContextMenu();
                    uxContextMenu.Opening += new CancelEventHandler(ContextMenuStrip_Opening);
                    uxContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(ContextMenuStrip_ItemClicked);

                    // ToBitmap makes a separate Bitmap, so each 16x16 Icon can be disposed at once
                    // while the menu keeps its image.
                    using (Icon icon = new Icon(Resources.CutIcon, 16, 16))
                        uxCut = new ToolStripMenuItem(Resources.Cut, icon.ToBitmap());
                    using (Icon icon = new Icon(Resources.CopyIcon, 16, 16))
                        uxCopy = new ToolStripMenuItem(Resources.Copy, icon.ToBitmap());
                    using (Icon icon = new Icon(Resources.PasteIcon, 16, 16))
                        uxPaste = new ToolStripMenuItem(Resources.Paste, icon.ToBitmap());
                    using (Icon icon = new Icon(Resources.DeleteIcon, 16, 16))
                        uxDelete = new ToolStripMenuItem(Resources.Delete, icon.ToBitmap());
                    uxSeparatorForSelectAll = new ToolStripSeparator();
                    uxSelectAll = new ToolStripMenuItem(Resources.SelectAll);

                    uxContextMenu.Items.Add(uxCut);
                    uxContextMenu.Items.Add(uxCopy);
                    uxContextMenu.Items.Add(uxPaste);
                    uxContextMenu.Items.Add(uxDelete);
                    uxContextMenu.Items.Add(uxSeparatorForSelectAll);
                    uxContextMenu.Items.Add(uxSelectAll);

                    // Lists the built-in items in menu order, so subclasses can tell them apart
                    // from items they add.
                    defaultContextMenuItems = new ReadOnlyCollection<ToolStripItem>(new List<ToolStripItem>(
                        new ToolStripItem[] { uxCut, uxCopy, uxPaste, uxDelete, uxSeparatorForSelectAll, uxSelectAll }));
                }
                return uxContextMenu;
            }
        }

        public int PrimarySortColumn
        {
            get
            {
                return this.primarySortColumn;
            }
        }

        public int SecondarySortColumn
        {
            get
            {
                return this.secondarySortColumn;
            }
        }

        /// <summary>
        /// Turning this on replaces the control's ContextMenuStrip with a strip that cancels every
        /// opening, so the standard menu never appears and OnMouseUp shows the shared menu instead;
        /// turning it off clears the strip.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool UseInternalContextMenu
        {
            get
            {
                return this.useInternalContextMenu;
            }
            set
            {
                if (this.useInternalContextMenu != value)
                {
                    this.useInternalContextMenu = value;
                    if (this.useInternalContextMenu)
                    {
                        this.ContextMenuStrip = DummyContextMenu;
                    }
                    else
                    {
                        this.ContextMenuStrip = null;
                    }
                }
            }
        }

        /// <summary>
        /// Every internal Can* check except CanSelectAll needs this flag, and Cut, Copy, Paste and
        /// Delete do nothing without it.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool UseInternalClipboardBehavior
        {
            get
            {
                return this.useInternalClipboardBehavior;
            }
            set
            {
                this.useInternalClipboardBehavior = value;
            }
        }

        [Category("Behavior"), DefaultValue(true)]
        public bool SortOnColumnClicked
        {
            get
            {
                return this.sortingEnabled;
            }
            set
            {
                this.sortingEnabled = value;
            }
        }

        /// <summary>
        /// Copied onto the sorter in each Sort call, so a change only takes effect on the next
        /// sort.
        /// </summary>
        [Category("Behavior"), DefaultValue(true)]
        public bool SortByTagThenText
        {
            get
            {
                return this.sortByTagThenText;
            }
            set
            {
                this.sortByTagThenText = value;
            }
        }

        /// <summary>
        /// Passed to GenericListViewSorter on each Sort; it is read at sort time, not when it is
        /// assigned.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IComparer ItemComparer
        {
            get
            {
                return this.itemComparer;
            }
            set
            {
                this.itemComparer = value;
            }
        }

        public bool IsEditing
        {
            get
            {
                return this.isEditing;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                this.readOnly = value;
            }
        }

        public bool SelectingAll
        {
            get
            {
                return this.beginSelect;
            }
        }

        /// <summary>
        /// Null until InternalContextMenu has been read at least once.
        /// </summary>
        protected static ReadOnlyCollection<ToolStripItem> DefaultContextMenuItems
        {
            get
            {
                return defaultContextMenuItems;
            }
        }

        /// <summary>
        /// Sets ShowImageMargin on the shared menu each time it is shown; the base class hides the
        /// margin, and subclasses override this to show the menu icons.
        /// </summary>
        protected virtual bool ShowIconsOnInternalContextMenu
        {
            get
            {
                return false;
            }
        }

        [Browsable(false)]
        private static ContextMenuStrip DummyContextMenu
        {
            get
            {
                if (dummyContextMenu == null)
                {
                    dummyContextMenu = new ContextMenuStrip();
                    dummyContextMenu.Opening += new CancelEventHandler(DummyContextMenu_Opening);
                }
                return dummyContextMenu;
            }
        }

        bool ISupportEditMenu.CanUndo()
        {
            return CanUndo();
        }

        bool ISupportEditMenu.CanRedo()
        {
            return CanRedo();
        }

        /// <summary>
        /// Cut, Paste and Delete add a read-only check here; these interface members are what
        /// ProcessDialogKey calls, so shortcuts respect ReadOnly through this layer.
        /// </summary>
        bool ISupportEditMenu.CanCut()
        {
            return CanCut() && !this.readOnly;
        }

        bool ISupportEditMenu.CanCopy()
        {
            return CanCopy();
        }

        bool ISupportEditMenu.CanPaste()
        {
            return CanPaste() && !this.readOnly;
        }

        bool ISupportEditMenu.CanDelete()
        {
            return CanDelete() && !this.readOnly;
        }

        bool ISupportEditMenu.CanSelectAll()
        {
            return CanSelectAll();
        }

        void ISupportEditMenu.Undo()
        {
            Undo();
        }

        void ISupportEditMenu.Redo()
        {
            Redo();
        }

        void ISupportEditMenu.Cut()
        {
            Cut();
        }

        void ISupportEditMenu.Copy()
        {
            Copy();
        }

        void ISupportEditMenu.Paste()
        {
            Paste();
        }

        void ISupportEditMenu.Delete()
        {
            Delete();
        }

        void ISupportEditMenu.SelectAll()
        {
            SelectAll();
        }

        /// <summary>
        /// Runs every time the shared menu opens for this instance: built-in items are shown and
        /// enabled from the matching Can* check, the separator is always enabled, and any other
        /// item goes to OnUnknownItemOpening, which hides it unless a subclass overrides it.
        /// </summary>
        public virtual void HandleMenuOpening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip sendingMenu = sender as ContextMenuStrip;
            if (sendingMenu != null)
            {
                foreach (ToolStripItem item in sendingMenu.Items)
                {
                    if (item == uxCut)
                    {
                        item.Visible = true;
                        item.Enabled = CanCut();
                    }
                    else if (item == uxCopy)
                    {
                        item.Visible = true;
                        item.Enabled = CanCopy();
                    }
                    else if (item == uxPaste)
                    {
                        item.Visible = true;
                        item.Enabled = CanPaste();
                    }
                    else if (item == uxDelete)
                    {
                        item.Visible = true;
                        item.Enabled = CanDelete();
                    }
                    else if (item == uxSeparatorForSelectAll)
                    {
                        item.Visible = true;
                        item.Enabled = true;
                    }
                    else if (item == uxSelectAll)
                    {
                        item.Visible = true;
                        item.Enabled = CanSelectAll();
                    }
                    else
                    {
                        OnUnknownItemOpening(item);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the clicked shared item to its action; a click on the separator does nothing, and
        /// any other item is passed to OnUnknownItemClicked.
        /// </summary>
        public virtual void HandleMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == uxCut) Cut();
            else if (e.ClickedItem == uxCopy) Copy();
            else if (e.ClickedItem == uxPaste) Paste();
            else if (e.ClickedItem == uxDelete) Delete();
            else if (e.ClickedItem == uxSelectAll) SelectAll();
            else if (e.ClickedItem == uxSeparatorForSelectAll) { }
            else OnUnknownItemClicked(e.ClickedItem);
        }

        public void ExportToFile()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                // The filter is built from pairs of description and pattern, giving three choices:
                // CSV, XML and text.
                dialog.Filter = string.Format("{0}|{1}|{2}|{3}|{4}|{5}",
                    Resources.FileFilter_CSV, "*.csv", 
                    Resources.FileFilter_XML, "*.xml", 
                    Resources.FileFilter_TabText, "*.txt");
                dialog.Title = Resources.ExportDataTitle;
                dialog.AddExtension = true;
                dialog.CheckPathExists = true;
                dialog.DefaultExt = ".csv";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // CSV is the fallback: any extension other than .xml or .txt,
                    // case-insensitive, is written as comma-separated.
                    ExportFormat format = LfListView.ExportFormat.Csv;

                    if (string.Equals(Path.GetExtension(dialog.FileName), ".xml", StringComparison.OrdinalIgnoreCase))
                    {
                        format = LfListView.ExportFormat.Xml;
                    }
                    else if (string.Equals(Path.GetExtension(dialog.FileName), ".txt", StringComparison.OrdinalIgnoreCase))
                    {
                        format = LfListView.ExportFormat.TabDelimitedText;
                    }

                    this.ExportToFile(dialog.FileName, format);
                }
            }
        }

        /// <summary>
        /// Any value outside the three enum members writes no file.
        /// </summary>
        public void ExportToFile(string filename, ExportFormat format)
        {
            switch (format)
            {
                case ExportFormat.Xml:
                    {
                        this.ExportToXml(filename);
                        break;
                    }
                case ExportFormat.Csv:
                    {
                        this.ExportToCSV(filename);
                        break;
                    }
                case ExportFormat.TabDelimitedText:
                    {
                        this.ExportToText(filename);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes a Table root with one Row element per item; each subitem becomes a child element
        /// named from its column header text.
        /// </summary>
        public void ExportToXml(string fileName)
        {
            using (StreamWriter sr = new StreamWriter(fileName))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                using (XmlWriter wr = XmlWriter.Create(sr, settings))
                {
                    wr.WriteStartDocument();
                    wr.WriteStartElement("Table");

                    foreach (ListViewItem item in this.Items)
                    {
                        wr.WriteStartElement("Row");
                        for (int i = 0; i < item.SubItems.Count; i++)
                        {
                            string subItemText = item.SubItems[i].Text;
                            string columnName = this.Columns[i].Text;

                            // Header text may contain spaces or symbols that are not allowed in an
                            // element name, so MakeValid turns it into a usable identifier before
                            // it is written.
                            columnName = CodeIdentifier.MakeValid(columnName);
                            wr.WriteElementString(columnName, subItemText);
                        }
                        wr.WriteEndElement();
                    }

                    wr.WriteEndElement();
                    wr.WriteEndDocument();
                }
            }
        }

        /// <summary>
        /// Writes the column headers on one tab-separated line and then one line per item, with
        /// subitem texts joined by tabs and no quoting.
        /// </summary>
        public void ExportToText(string fileName)
        {
            using (StreamWriter sr = new StreamWriter(fileName))
            {
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    sr.Write(this.Columns[i].Text);
                    
                    if (i != this.Columns.Count - 1)
                    {
                        sr.Write('\t');
                    }
                    else
                    {
                        sr.WriteLine();
                    }
                }

                foreach (ListViewItem item in this.Items)
                {
                    for (int i = 0; i < item.SubItems.Count; i++)
                    {
                        // With three columns and an item of two subitems "a" and "b", this writes
                        // "a\tb\t", and the check after the loop then ends the line.
                        sr.Write(item.SubItems[i].Text);
                        // The line ends when the subitem index reaches the last column. A row
                        // with fewer subitems than columns is ended after the loop.
                        if (i != this.Columns.Count - 1)
                        {
                            sr.Write('\t');
                        }
                        else
                        {
                            sr.WriteLine();
                        }
                    }
                    if (item.SubItems.Count < this.Columns.Count)
                    {
                        sr.WriteLine();
                    }
                }
            }
        }

        /// <summary>
        /// Same layout as ExportToText but with commas, and each header and cell goes through
        /// EscapeCsv first.
        /// </summary>
        public void ExportToCSV(string fileName)
        {
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    // Values containing commas, quotes or line breaks are quoted by EscapeCsv.
                    sw.Write(EscapeCsv(this.Columns[i].Text));
                    if (i != this.Columns.Count - 1)
                    {
                        sw.Write(',');
                    }
                    else
                    {
                        sw.WriteLine();
                    }
                }

                foreach (ListViewItem item in this.Items)
                {
                    for (int i = 0; i < item.SubItems.Count; i++)
                    {
                        sw.Write(EscapeCsv(item.SubItems[i].Text));

                        if (i != this.Columns.Count - 1)
                        {   
                            sw.Write(',');
                        }
                        else
                        {
                            sw.WriteLine();
                        }
                    }
                    // With four columns and an item of one subitem, the line holds "x," and is
                    // ended here.
                    if (item.SubItems.Count < this.Columns.Count)
                    {
                        sw.WriteLine();
                    }
                }   
            }
        }

        /// <summary>
        /// Builds a new sorter each time with the current comparer and keys, assigns it to
        /// ListViewItemSorter, and runs Sort, which uses that sorter for the order.
        /// </summary>
        public virtual void Sort(int primaryColumn, int secondaryColumn)
        {
            try
            {
                this.primarySortColumn = primaryColumn;
                this.secondarySortColumn = secondaryColumn;

                // On the first sort the previous column has no value yet, so it takes the primary
                // column.
                if (this.previousSortColumn == -1)
                {
                    this.previousSortColumn = primaryColumn;
                }

                GenericListViewSorter itemSorter = new GenericListViewSorter(this, itemComparer, primaryColumn, secondaryColumn);
                itemSorter.SortByTagThenText = this.sortByTagThenText;
                this.ListViewItemSorter = itemSorter;
    
                this.Sort();


                // Only ListViewColumnHeader headers, installed by ConfigureSortingGlyphs, can show
                // glyphs; a plain ColumnHeader gives null here and no glyph is drawn.
                ListViewColumnHeader column = this.Columns[primaryColumn] as ListViewColumnHeader;
                if (column != null)
                {
                    column.SetSortGlyph(this.Sorting);
                }

                // Clears the glyph on every other sortable header, so only the primary column
                // shows one.
                foreach (ColumnHeader c in this.Columns)
                {
                    if (c != column && c is ListViewColumnHeader)
                    {
                        // The alignment is saved, set to Left and then assigned back, so after the
                        // glyph is cleared the column ends with the same alignment it had before.
                        HorizontalAlignment alignment = c.TextAlign;
                        ((ListViewColumnHeader)c).SetSortGlyph(SortOrder.None);
                        c.TextAlign = HorizontalAlignment.Left;
                        c.TextAlign = alignment;
                    }
                }

                this.Invalidate();
            }
            catch (Exception e)
            {
                // Any failure, such as a column index out of range, is reported and not thrown, so
                // a header click cannot end with an exception.
                ExceptionHandler.ReportSilentUIError(e);
            }
        }

        /// <summary>
        /// Stores the two glyph images through the small image list, then replaces every header
        /// with a ListViewColumnHeader built from it, which Sort needs before it can draw glyphs.
        /// </summary>
        public void ConfigureSortingGlyphs(Image ascendingGlpyph, Image descendingGlyph)
        {
            ListViewColumnHeader.SetSortGlyphs(this.SmallImageList, ascendingGlpyph, descendingGlyph);
            List<ListViewColumnHeader> columns = new List<ListViewColumnHeader>();
            foreach (ColumnHeader c in this.Columns)
            {
                columns.Add(new ListViewColumnHeader(c));
            }
            // Clearing and re-adding the columns is what installs the new header objects in the
            // control.
            this.Columns.Clear();
            this.Columns.AddRange(columns.ToArray());
        }

        /// <summary>
        /// Returns the width left for content: the control width minus 4 pixels, minus one scroll
        /// bar width when the list appears to be scrolled or its last row runs past the bottom.
        /// </summary>
        public int GetClientWidth()
        {
            //Start out by calculating all the
            //usable client pixels as our clientWidth
            bool hScrollRequired = false;
            bool vScrollRequired = false;

            if (this.Items.Count > 0) //When calculating client width dimentions "before" the view has actually renderd  
                                        //we need to call this logic onnly when there are items or it'll break.
            {
                // hScrollRequired is set when row 0 sits above its unscrolled Top, which means the
                // list has scrolled down; vScrollRequired is set when the last row ends below the
                // control height.
                Rectangle firstItemRect = this.Items[0].Bounds;

                hScrollRequired = firstItemRect.Top < unscrolledYOfFirstItem;
                vScrollRequired = this.Items[this.Items.Count - 1].Bounds.Bottom > this.Height;
            }

            // For example, with Width 300 and a 17-pixel scroll bar, a list that overflows gives
            // 279 and an empty list gives 296; both flags count as the vertical bar width.
            return (this.Width - 4 - (hScrollRequired || vScrollRequired ? SystemInformation.VerticalScrollBarWidth : 0));
        }

        protected override void OnBeforeLabelEdit(LabelEditEventArgs e)
        {
            // The base raises BeforeLabelEdit first, so a handler that cancels the edit leaves
            // isEditing false.
            base.OnBeforeLabelEdit(e);
            this.isEditing = !e.CancelEdit;
        }

        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            this.isEditing = false;
        }

        /// <summary>
        /// When ReadOnly is set, a check change made by the user is undone at once; ItemChecked
        /// handlers have already seen the change by then, because the base call comes first.
        /// </summary>
        protected override void OnItemChecked(ItemCheckedEventArgs e)
        {
            base.OnItemChecked(e);

            // Prevent state from being change if read-only
            if (this.ReadOnly && !this.settingCheckedState)
            {
                this.settingCheckedState = true;
                e.Item.Checked = !e.Item.Checked;
                this.settingCheckedState = false;
            }
        }

        /// <summary>
        /// Each edit shortcut is always consumed while no label edit is active, even when its Can*
        /// check fails, so the key does not go on to the base; during an edit, all keys go to the
        /// base.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Delete && !this.IsEditing)
            {
                if (((ISupportEditMenu)this).CanDelete())
                {
                    ((ISupportEditMenu)this).Delete();
                }
                return true;
            }
            else if (keyData == (Keys.X | Keys.Control) && !this.IsEditing)
            {
                if (((ISupportEditMenu)this).CanCut())
                {
                    ((ISupportEditMenu)this).Cut();
                }
                return true;
            }
            else if (keyData == (Keys.C | Keys.Control) && !this.IsEditing)
            {
                if (((ISupportEditMenu)this).CanCopy())
                {
                    ((ISupportEditMenu)this).Copy();
                }
                return true;
            }
            else if (keyData == (Keys.V | Keys.Control) && !this.IsEditing)
            {
                if (((ISupportEditMenu)this).CanPaste())
                {
                    ((ISupportEditMenu)this).Paste();
                }
                return true;
            }
            else if (keyData == (Keys.A | Keys.Control) && !this.IsEditing)
            {
                if (((ISupportEditMenu)this).CanSelectAll())
                {
                    ((ISupportEditMenu)this).SelectAll();
                }
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        protected virtual bool CanUndo()
        {
            return false;
        }

        protected virtual bool CanRedo()
        {
            return false;
        }

        /// <summary>
        /// Cut removes the items it copies, so it needs both checks to pass; CanDelete also covers
        /// ReadOnly.
        /// </summary>
        protected virtual bool CanCut()
        {
            return this.CanDelete() && this.CanCopy();
        }

        protected virtual bool CanCopy()
        {
            // Copy works from the selection or, with none selected, from the focused item, so
            // either one is enough.
            return this.useInternalClipboardBehavior && (this.FocusedItem != null || this.SelectedItems.Count > 0);
        }

        protected virtual bool CanPaste()
        {
            // Needs a focused item because Paste inserts right after it.
            return this.useInternalClipboardBehavior && this.copiedItems.Count > 0 && this.FocusedItem != null && !this.ReadOnly;
        }

        protected virtual bool CanDelete()
        {
            return this.useInternalClipboardBehavior && (this.FocusedItem != null || this.SelectedItems.Count > 0) && !this.ReadOnly;
        }

        protected virtual bool CanSelectAll()
        {
            // False once every item is selected or when MultiSelect is off, so Select All is
            // disabled when it would change nothing.
            return this.MultiSelect && this.Items.Count > this.SelectedItems.Count;
        }

        protected virtual void Undo()
        {
        }

        protected virtual void Redo()
        {
        }

        /// <summary>
        /// Copy must run before Delete, so copiedItems still holds the removed items and a later
        /// Paste can clone them.
        /// </summary>
        protected virtual void Cut()
        {
            if (this.useInternalClipboardBehavior)
            {
                this.Copy();
                this.Delete();
            }
        }

        /// <summary>
        /// Each Copy replaces what was copied before; selected items win over the focused item,
        /// which is used only when nothing is selected.
        /// </summary>
        protected virtual void Copy()
        {
            if (this.useInternalClipboardBehavior)
            {
                this.copiedItems.Clear();

                if (this.SelectedItems.Count > 0)
                {
                    foreach (ListViewItem item in this.SelectedItems)
                    {
                        this.copiedItems.Add(item);
                    }
                }
                else
                {
                    this.copiedItems.Add(this.FocusedItem);
                }
            }
        }

        protected virtual void Paste()
        {
            if (this.useInternalClipboardBehavior)
            {
                // The insert position comes from the focused item, which CanPaste requires before
                // this runs through the shortcuts or the menu.
                int focusedItemIndex = this.FocusedItem.Index;
                List<ListViewItem> insertedItems = new List<ListViewItem>();

                // The old selection is cleared so that only the pasted items end up selected.
                this.SelectedItems.Clear();
                for (int i = 0; i < this.copiedItems.Count; i++)
                {
                    ListViewItem copiedItem = copiedItems[i];
                    // The item and its Tag are cloned so the pasted row does not share its Tag
                    // with its source; Clone<object> is an extension method called on the Tag.
                    ListViewItem newItem = (ListViewItem)copiedItem.Clone();

                    if (copiedItem.Tag != null) newItem.Tag = copiedItem.Tag.Clone<object>();

                    // Items go in order right after the focused row: with focus on index 4 and two
                    // copied items, they land at 5 and 6, and the last one inserted ends up
                    // focused.
                    this.Items.Insert(focusedItemIndex + i + 1, newItem);
                    newItem.Selected = true;
                    newItem.Focused = true;
                    insertedItems.Add(newItem);
                }

                this.OnItemsPasted(insertedItems.ToArray());
            }
        }

        /// <summary>
        /// Removes the selection, or only the focused item if nothing is selected, then selects and
        /// focuses the item now at the old position so the keyboard has a place to continue.
        /// </summary>
        protected virtual void Delete()
        {
            if (this.useInternalClipboardBehavior)
            {
                // The position is read before any removal, since removing items changes every
                // index after them.
                int focusedItemIndex = this.FocusedItem != null ? this.FocusedItem.Index : this.SelectedIndices[0];
                List<ListViewItem> deletedItems = new List<ListViewItem>();

                if(this.SelectedItems.Count > 0)
                {
                    // The selection is copied into an ArrayList first, because removing an item
                    // changes SelectedItems while it is being enumerated.
                    foreach (ListViewItem item in new ArrayList(this.SelectedItems))
                    {
                        this.Items.Remove(item);
                        deletedItems.Add(item);
                    }
                }
                else
                {
                    ListViewItem focusedItem = this.FocusedItem;
                    this.Items.Remove(focusedItem);
                    deletedItems.Add(focusedItem);
                }

                if (this.Items.Count > 0)
                {
                    // The position is clamped to the new end: deleting index 4 of five items
                    // leaves four, so index 3 is selected.
                    focusedItemIndex = Math.Min(focusedItemIndex, this.Items.Count - 1);
                    this.Items[focusedItemIndex].Selected = true;
                    this.Items[focusedItemIndex].Focused = true;
                }

                this.OnItemsDeleted(deletedItems.ToArray());
            }
        } 

        /// <summary>
        /// Selects every item one at a time with beginSelect raised; the finally block clears the
        /// flag and raises AllItemsSelected even if a selection handler throws.
        /// </summary>
        protected virtual void SelectAll()
        {
            if (this.MultiSelect)
            {
                this.beginSelect = true;
                try
                {
                    foreach (object item in this.Items)
                    {
                        ((ListViewItem)item).Selected = true;
                    }
                }
                finally
                {
                    this.beginSelect = false;
                    if (this.AllItemsSelected != null)
                    {
                        this.AllItemsSelected(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the earlier clicked column as the secondary key: clicking column 2 and then
        /// column 0 sorts by 0 and then 2, and the very first click passes -1.
        /// </summary>
        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);

            if(this.SortOnColumnClicked)
            {
                this.Sort(e.Column, this.previousSortColumn);
                this.previousSortColumn = e.Column;
            }
        }

        /// <summary>
        /// Context must be set before Show, because the static Opening handler reads it to find the
        /// instance whose HandleMenuOpening fills in the items.
        /// </summary>
        protected virtual void OnShowCustomContextMenu(Point location)
        {
            InternalContextMenu.Context = this;
            InternalContextMenu.ShowImageMargin = this.ShowIconsOnInternalContextMenu;
            InternalContextMenu.Show(this, location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right && this.UseInternalContextMenu)
            {
                // The control takes focus before the menu opens, so the edit actions act on this
                // list and its focused item.
                this.Focus();
                this.OnShowCustomContextMenu(e.Location);
            }
        }

        /// <summary>
        /// Items the base class does not know are hidden and disabled by default; subclasses that
        /// add items override this to show them.
        /// </summary>
        protected virtual void OnUnknownItemOpening(ToolStripItem item)
        {
            item.Enabled = false;
            item.Visible = false;
        }

        protected virtual void OnUnknownItemClicked(ToolStripItem item)
        {
        }

        /// <summary>
        /// Gets the newly inserted clones, in insertion order, and not the copied originals.
        /// </summary>
        protected virtual void OnItemsPasted(ListViewItem[] items)
        {
            if (this.ItemsPasted != null)
            {
                this.ItemsPasted(this, new EventArgs<ListViewItem[]>(items));
            }
        }

        protected virtual void OnItemsDeleted(ListViewItem[] items)
        {
            if (this.ItemsDeleted != null)
            {
                this.ItemsDeleted(this, new EventArgs<ListViewItem[]>(items));
            }
        }

        /// <summary>
        /// Cancels the opening when the current Context cannot handle the menu, so the menu never
        /// shows with stale item states.
        /// </summary>
        private static void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (InternalContextMenu.Context is IContextMenuHandler)
            {
                ((IContextMenuHandler)InternalContextMenu.Context).HandleMenuOpening(sender, e);
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A click is dropped when Context is not an IContextMenuHandler.
        /// </summary>
        private static void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (InternalContextMenu.Context is IContextMenuHandler)
            {
                ((IContextMenuHandler)InternalContextMenu.Context).HandleMenuItemClicked(sender, e);
            }
        }

        /// <summary>
        /// Null becomes an empty cell; a value with a comma, quote or line break is wrapped in
        /// quotes with inner quotes doubled, so He said "hi" becomes "He said ""hi""".
        /// </summary>
        private static string EscapeCsv(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }

        /// <summary>
        /// Cancels every opening, which keeps the dummy strip from ever showing.
        /// </summary>
        private static void DummyContextMenu_Opening(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }
    }
}
