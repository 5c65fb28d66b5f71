/*
 * Shows a list of CommonEntryItem entries in a WinForms ListView, as detail rows, tiles or icons.
 * FolderViewer_Load loads the base icons into two image lists, reapplies the current view and
 * installs an ItemComparer. The setup behind GroupedByEntryType and column-click sorting depends
 * on that Load step. The ColumnLayout string is parsed into the shared headers list. Both the
 * Details and Tile paths read and write that list, and FillContent and AddNewItem use it to build
 * each item's subitems. Each item's icon key comes from GetImageKeyFromEntry, which composes
 * tinted and overlaid images on first use and caches them under that key in both lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.Metadata.UI.Utility;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.OfficePlugin.UI.Event;
using Obnevio.WebAccess.ClientLib;
using System.Text;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// Folder Viewer
    /// </summary>
    public class FolderViewer : UserControl
    {
        #region Class Constants

        /// <summary>
        /// Small Icon size
        /// </summary>
        private static readonly Size SMALL_ICON_SIZE = new Size(16, 16);

        /// <summary>
        /// Large Icon size
        /// </summary>
        private static readonly Size LARGE_ICON_SIZE = new Size(32, 32);

        /// <summary>
        /// Separates column entries in a layout string, while LayoutSeparator separates a column
        /// code from its width, so "N,250;Z,80" describes column N at 250 pixels followed by column
        /// Z at 80.
        /// </summary>
        private static readonly char ColumnSeparator = ';';
        private static readonly char LayoutSeparator = ',';

        #endregion Class Constants

        #region Enumrations

        /// <summary>
        /// Image property enum
        /// 1 : Mask
        /// 2 : Shortcut
        /// 4 : SelfCheckOut
        /// 8 : OtherCheckOut
        /// </summary>
        [Flags]
        private enum ImageProperty : int
        {
            /// <summary>
            /// Flags are OR-ed together in GetImageKeyFromEntry and turned into key suffixes by
            /// GetImageKey, so Mask|Shortcut (3) appends "Mask" then "Shortcut" to a base key.
            /// </summary>
            None = 0,
            Mask = 1,
            Shortcut = 2,
            SelfCheckout = 4,
            OtherCheckout = 8
        }

        #endregion Enumrations
        #region Class Key Constants
        /// <summary>
        /// The base image keys below are registered in both image lists by LoadLargeIcons and
        /// LoadSmallIcons. They are also the prefixes of every composed key GetImageKeyFromEntry
        /// builds.
        /// </summary>
        private const string IFoldKey = "Folder";

        /// <summary>
        /// Record Folder key
        /// </summary>
        private const string IRFKey = "RecordFolder";

        /// <summary>
        /// Record Series key
        /// </summary>
        private const string IRSKey = "RecordSeries";

        /// <summary>
        /// Document key
        /// </summary>
        private const string IDocKey = "Document";

        /// <summary>
        /// Template Document key
        /// </summary>
        private const string ITemplateDocKey = "TemplateDoc";

        /// <summary>
        /// Mask suffix
        /// </summary>
        private const string IMaskSuffix = "Mask";

        /// <summary>
        /// Shortcut suffix
        /// </summary>
        private const string IShortcutSuffix = "Shortcut";

        /// <summary>
        /// Self checkout suffix
        /// </summary>
        private const string ISelfCheckoutSuffix = "SelfCheckout";

        /// <summary>
        /// Other checkout suffix
        /// </summary>
        private const string IOtherCheckoutSuffix = "OtherCheckout";

        #endregion Class key Constants

        #region Local class

        /// <summary>
        /// List view item comparer for normal sort and resort
        /// </summary>
        protected class ItemComparer : IComparer, IComparer<ListViewItem>
        {
            /// <summary>
            /// DefaultColumn
            /// </summary>
            public string DefaultColumn { get; set; }

            /// <summary>
            /// SortColumn
            /// </summary>
            public string SortColumn { get; set; }

            /// <summary>
            /// Determine whether folders are sorted ahead of documents
            /// </summary>
            public bool GroupWithFolder { get; set; } = true;

            /// <summary>
            /// Order
            /// </summary>
            public SortOrder Order { get; set; }

            /// <summary>
            /// Entry type
            /// </summary>
            private enum EntryType
            {
                /// <summary>
                /// Record series
                /// </summary>
                RecordSeries = 0,

                /// <summary>
                /// Folder
                /// </summary>
                Folder = 1,

                /// <summary>
                /// Document
                /// </summary>
                Document = 2,
            }

            /// <summary>
            /// Change display order
            /// </summary>
            public void ChangeOrder()
            {
                // Any order other than Ascending, including None, becomes Ascending, so two calls
                // starting from None give Ascending then Descending.
                if (this.Order == SortOrder.Ascending)
                {
                    this.Order = SortOrder.Descending;
                }
                else
                {
                    this.Order = SortOrder.Ascending;
                }
            }

            /// <summary>
            /// Compare x and y
            /// </summary>
            /// <param name="x">List view item x</param>
            /// <param name="y">List view item y</param>
            public int Compare(object x, object y)
            {
                // Non-generic entry point used through ListView.ListViewItemSorter; arguments that
                // are not ListViewItem arrive at the typed overload as null.
                return Compare(x as ListViewItem, y as ListViewItem);
            }

            /// <summary>
            /// Compare x and y
            /// </summary>
            /// <param name="x">List view item x</param>
            /// <param name="y">List view item y</param>
            /// <returns>01 or -1 to indicate result of comparision</returns>
            public int Compare(ListViewItem x, ListViewItem y)
            {
                // Descending is handled by swapping the operands, so the rest of the method only
                // encodes ascending rules. With Descending, Compare(A, B) evaluates as if
                // comparing B with A, which also reverses the folder-first grouping below.
                bool IsAscendingOrder = this.Order == SortOrder.Ascending;
                ListViewItem item1 = IsAscendingOrder ? x : y;
                ListViewItem item2 = IsAscendingOrder ? y : x;

                // Each item's Tag must hold a CommonEntryItem, since entry1 and entry2 are
                // dereferenced below without a null check.
                CommonEntryItem entry1 = item1.Tag as CommonEntryItem;
                CommonEntryItem entry2 = item2.Tag as CommonEntryItem;

                // Only Folder and Document are assigned here: any entry whose IsFolder is true
                // ranks as Folder (1), everything else as Document (2). In ascending order,
                // folders therefore come before documents, and in descending order they come after
                // them.
                if (this.GroupWithFolder)    // Diff entry type
                {
                    EntryType type1 = EntryType.Document;

                    if (entry1.IsFolder)
                    {
                        type1 = EntryType.Folder;
                    }

                    EntryType type2 = EntryType.Document;
                    if (entry2.IsFolder)
                    {
                        type2 = EntryType.Folder;
                    }

                    // A difference in type decides the result before any column is looked at. For
                    // example, a folder against a document gives type1 = 1 and type2 = 2, so -1 is
                    // returned.
                    if (type1 > type2)
                    {
                        return 1;
                    }
                    else if (type1 < type2)
                    {
                        return -1;
                    }
                }

                // Values are fetched by column code through GetColumnAsObject. A null first value
                // returns -1 before the second is checked, so two nulls compare as -1 rather than
                // 0.
                if (!String.IsNullOrEmpty(this.SortColumn))
                {
                    object sortColumnValue1 = entry1.GetColumnAsObject(this.SortColumn);
                    object sortColumnValue2 = entry2.GetColumnAsObject(this.SortColumn);

                    if (sortColumnValue1 == null)
                    {
                        return -1;
                    }

                    if (sortColumnValue2 == null)
                    {
                        return 1;
                    }

                    // Values are compared directly only when both have the same runtime type and
                    // implement IComparable; equal results fall back to DefaultColumn with the
                    // same null rules.
                    if (sortColumnValue1.GetType() == sortColumnValue2.GetType())
                    {
                        // Compare in the same data type
                        if (sortColumnValue1 is IComparable)
                        {
                            int result = ((IComparable)sortColumnValue1).CompareTo(sortColumnValue2);

                            // Equal values are ordered by the default column
                            if (result == 0)
                            {
                                if (!String.IsNullOrEmpty(this.DefaultColumn))
                                {
                                    object defaultColumnValue1 = entry1.GetColumnAsObject(this.DefaultColumn);
                                    object defaultColumnValue2 = entry2.GetColumnAsObject(this.DefaultColumn);

                                    if (defaultColumnValue1 == null)
                                    {
                                        return -1;
                                    }

                                    if (defaultColumnValue2 == null)
                                    {
                                        return 1;
                                    }

                                    // If the default-column values differ in type or are not
                                    // comparable, control falls through and the pair compares as
                                    // 0.
                                    if (defaultColumnValue1.GetType() == defaultColumnValue2.GetType() && defaultColumnValue1 is IComparable)
                                    {
                                        return ((IComparable)defaultColumnValue1).CompareTo(defaultColumnValue2);
                                    }
                                }
                            }
                            else
                            {
                                return result;
                            }
                        }
                    }
                    else
                    {
                        // Different data type in this column, just sort with comparable one if possible
                        if (sortColumnValue1 is IComparable)
                        {
                            return 1;
                        }
                        else if (sortColumnValue2 is IComparable)
                        {
                            return -1;
                        }
                    }
                }

                // Reached when there is no sort column, when a tie cannot be broken, or when
                // neither value is comparable.
                return 0;
            }
        }

        #endregion Local class

        /// <summary>
        /// List view item double clicked
        /// </summary>
        public event EventHandler<FolderViewerEventArgs> ItemDoubleClicked;

        /// <summary>
        /// Selected item changed
        /// </summary>
        public event EventHandler SelectedItemsChanged;

        /// <summary>
        /// Before label edit
        /// </summary>
        public event LabelEditEventHandler BeforeLabelEdited;

        /// <summary>
        /// After label edit
        /// </summary>
        public event LabelEditEventHandler AfterLebelEdited;

        /// <summary>
        /// Column layout of Details view
        /// </summary>
        private string columnLayout;

        /// <summary>
        /// Header of Column
        /// </summary>
        private List<ColumnHeader> headers = new List<ColumnHeader>();

        /// <summary>
        /// Small image list
        /// </summary>
        private ImageList smallList = new ImageList();

        /// <summary>
        /// Large image list
        /// </summary>
        private ImageList largeList = new ImageList();

        #region Column codes

        /// <summary>
        /// Column Code to Localized Display Name collection
        /// </summary>
        private readonly Dictionary<string, string> ColumnCodes = new Dictionary<string, string>
            {
                {"N", Resources.RES12046},
                {"U", Resources.RES12046},
                {"XR", Resources.RES12046},
                {"I", Resources.RES13530},
                {"Y", Resources.RES12046},
                {"P", Resources.RES12046},
                {"O", Resources.RES12046},
                {"D", Resources.RES12046},
                {"X", Resources.RES12046},
                {"M", Resources.RES12046},
                {"Z", Resources.RES12047},
                {"XS", Resources.RES12046},
                {"C", Resources.RES12046},
                {"L", Resources.RES12048},
                {"B", Resources.RES12046},
                {"XF", Resources.RES12046},
                {"V", Resources.RES12046},
                {"T", Resources.RES13528},
                {"S", Resources.RES12046},
                {"XW", Resources.RES12046},
                {"R", Resources.RES12046},
                {"H", Resources.RES13582},
                {"K", Resources.RES12046},
                {"G", Resources.RES12046},
                {"E", Resources.RES12046},
                {"Q", Resources.RES12046},
                {"RP", Resources.RES12046},
                {"RD", Resources.RES12046},
                {"RL", Resources.RES12046},
                {"RG", Resources.RES12046},
                {"RR", Resources.RES12046},
                {"RN", Resources.RES12046},
                {"RV", Resources.RES12046},
                {"RC", Resources.RES12046},
                {"RF", Resources.RES12046},
                {"RA", Resources.RES12046},
                {"RS", Resources.RES12046},
                {"RT", Resources.RES12046},
                {"XV", Resources.RES13554},
                {"XK", Resources.RES12049},
                {"XL", Resources.RES12046},
                {"XC", Resources.RES12046},
                {"XE", Resources.RES12046},
                {"DS", Resources.RES12046},
                {"HS", Resources.RES12046},
                {"HI", Resources.RES12046},
                {"HT", Resources.RES12046},
             };
        #endregion Column codes

        /// <summary>
        /// Creates a new FolderViewer
        /// </summary>
        public FolderViewer()
        {
            // Only creates the inner ListView and wires its events. Icons, the view setup and the
            // sorter are applied later in FolderViewer_Load.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets whether folder viewer displays standard Obnevio icons or uses icons assocated with the file type in all cases.
        /// </summary>
        public bool ShowObnevioIcons
        {
            // Read by GetImageKeyFromEntry when it builds keys, so a change affects only items
            // built afterwards, not icons already shown.
            get;
            set;
        }

        /// <summary>
        /// Get or set whether Group record series and record folders together with folders
        /// </summary>
        public bool GroupedByEntryType
        {
            // Before FolderViewer_Load installs an ItemComparer, this reports true, which matches
            // GroupWithFolder's default.
            get
            {
                if (folderView.ListViewItemSorter == null)
                {
                    return true;
                }
                ItemComparer itemCompare = folderView.ListViewItemSorter as ItemComparer;
                if (itemCompare == null)
                {
                    return true;
                }

                return itemCompare.GroupWithFolder;
            }

            // Ignored until an ItemComparer is installed, so set it after the control has loaded.
            // The setter only changes the comparer's flag.
            set
            {
                if (folderView.ListViewItemSorter == null)
                {
                    return;
                }
                ItemComparer itemCompare = folderView.ListViewItemSorter as ItemComparer;
                if (itemCompare == null)
                {
                    return;
                }

                itemCompare.GroupWithFolder = value;
            }
        }

        /// <summary>
        /// Get or Set whether allow to Label edit
        /// </summary>
        public bool LableEdit
        {
            // Turned on by InitializeComponent; renaming through F2 or the rename menu calls
            // BeginEdit, which needs this to be true.
            get { return folderView.LabelEdit; }
            set { folderView.LabelEdit = value; }
        }

        /// <summary>
        /// Current View mode
        /// </summary>
        public View ViewType
        {
            // Read-only; views are switched through ChangeViewStyle so that columns and headers
            // are kept in step.
            get { return folderView.View; }
        }

        /// <summary>
        /// Whether Show Context Menu when Click
        /// </summary>
        [DefaultValue(false)]
        public bool ShowContextMenu { get; set; }

        /// <summary>
        /// Column layout of Details view
        /// </summary>
        public string ColumnLayout
        {
            // Built from the live headers list rather than the stored string. It therefore
            // reflects widths the user has dragged and leaves out the codes that parsing dropped.
            // Headers N at 250 and Z at 80 give "N,250;Z,80", and no headers give an empty string.
            get
            {
                StringBuilder layout = new StringBuilder(128);
                for (int i = 0; i < headers.Count; i++)
                {
                    if (i != 0)
                    {
                        layout.Append(ColumnSeparator);
                    }
                    layout.Append(headers[i].Name);
                    layout.Append(LayoutSeparator);
                    layout.Append(headers[i].Width.ToString(CultureInfo.InvariantCulture));
                }
                return layout.ToString();
            }
            set
            {
                // Reparses only when the new string differs from the last one assigned. The getter
                // rebuilds its text from headers, so it can differ from what is stored here.
                if (value != columnLayout)
                {
                    this.columnLayout = value;
                    ColumnLayoutChanged();
                }
            }
        }

        /// <summary>
        /// All selected folder viewer items
        /// </summary>
        public CommonEntryItem[] SelectedItems
        {
            get
            {
                // A new array is built on each call, in the order of the ListView's selection
                // collection, by casting each selected item's Tag.
                ListView.SelectedListViewItemCollection items = folderView.SelectedItems;

                CommonEntryItem[] collection = new CommonEntryItem[items.Count];

                for (int i = 0; i < items.Count; i++)
                {
                    collection[i] = (CommonEntryItem)items[i].Tag;
                }

                return collection;
            }
        }

        /// <summary>
        /// Get Column Collections of detailed view
        /// </summary>
        /// <returns>Column Collections</returns>
        public string[] GetColumns()
        {
            // Parses the stored layout string, not headers, so unknown and duplicate codes are
            // still returned. For example, "N,250;Q;N" gives ["N", "Q", "N"].
            if (string.IsNullOrEmpty(columnLayout))
            {
                return new string[0];
            }

            List<string> columns = new List<string>();

            foreach (string token in columnLayout.Split(new[] { ColumnSeparator }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] layout = token.Split(new[] { LayoutSeparator }, StringSplitOptions.RemoveEmptyEntries);
                if (layout.Length > 0)
                {
                    columns.Add(layout[0]);
                }
            }

            return columns.ToArray();
        }

        /// <summary>
        /// Fill the content with the given Enumerable <see cref="CommonEntryItem"/>
        /// </summary>
        /// <param name="entries"></param>
        public void FillContent(IEnumerable<CommonEntryItem> entries)
        {
            // The view is cleared before the null check, so passing null empties it.
            folderView.Items.Clear();

            if (entries == null)
            {
                return;
            }

            List<ListViewItem> items = new List<ListViewItem>();

            foreach (CommonEntryItem entry in entries)
            {
                List<ListViewItem.ListViewSubItem> subItems = new List<ListViewItem.ListViewSubItem>();

                // Subitems follow GetColumnHeaders, meaning the live Columns in Details view and
                // the cached headers otherwise. This keeps subitem positions aligned with the
                // column order.
                foreach (ColumnHeader columnHeader in GetColumnHeaders())
                {
                    ListViewItem.ListViewSubItem item = new ListViewItem.ListViewSubItem();
                    // The two size columns are passed as raw objects so that SizeToString can
                    // scale them into units; all other columns use the entry's own string form.
                    if (columnHeader.Name == "XS" || columnHeader.Name == "Z")
                    {
                        item.Text = SizeToString(entry.GetColumnAsObject(columnHeader.Name));
                    }
                    else
                    {
                        item.Text = entry.GetColumnAsString(columnHeader.Name);
                    }
                    subItems.Add(item);
                }
                // The tooltip is the trimmed path rebuilt by CleanupPath, and it may be null when
                // the entry has no path.
                string toolTipText = CleanupPath(entry.Path);
                string key = GetImageKeyFromEntry(entry);
                // The image key must already exist in both image lists, which GetImageKeyFromEntry
                // guarantees. Setting Text replaces the first subitem's text, so the first column
                // always shows DisplayName whatever its code.
                var lvi = new ListViewItem(subItems.ToArray(), key)
                {
                    Tag = entry,
                    Text = entry.DisplayName,
                    ToolTipText = toolTipText,
                };
                items.Add(lvi);
            }

            // Items are built first and added in one AddRange between BeginUpdate and EndUpdate,
            // so the list redraws once rather than once per item.
            folderView.BeginUpdate();

            folderView.Items.AddRange(items.ToArray());

            folderView.EndUpdate();

            // After each refill, SelectedItemsChanged subscribers are notified with this control
            // as the sender.
            folderView_SelectedIndexChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Rebuild the trimmed path from its directory and file name for use as a tool tip.
        /// </summary>
        /// <param name="path">file path | folder path</param>
        /// <returns></returns>
        private static string CleanupPath(string path)
        {
            // Returns null for a null or blank path; otherwise it works on the trimmed string.
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }
            string newPath = path.Trim();
            string toolTipText;
            try
            {
                // Joins the directory part and the file name with the platform's
                // DirectorySeparatorChar.
                toolTipText = System.IO.Path.GetDirectoryName(newPath) + System.IO.Path.DirectorySeparatorChar
                    + System.IO.Path.GetFileName(newPath);
            }
            catch
            {
                // If the Path calls throw, the tooltip falls back to the trimmed input unchanged.
                toolTipText = newPath;
            }
            return toolTipText;
        }

        /// <summary>
        /// Change View Style
        /// </summary>
        /// <param name="viewStype">View Type</param>
        public void ChangeViewStyle(View viewStype)
        {
            // The public overload never forces, so asking for the current Details or Tile view
            // does nothing.
            ChangeViewStyle(viewStype, false);
        }

        /// <summary>
        /// Change View Style
        /// </summary>
        /// <param name="viewStype">View type</param>
        /// <param name="forceChange">force change the view type</param>
        private void ChangeViewStyle(View viewStype, bool forceChange)
        {
            switch (viewStype)
            {
                case View.Details:
                    // Forcing is used by FolderViewer_Load, where the view is already Details from
                    // the designer but still needs this setup.
                    if (!forceChange && folderView.View == View.Details)
                    {
                        return;
                    }

                    folderView.FullRowSelect = true;                    
                    folderView.LabelWrap = false;
                    folderView.ShowItemToolTips = true;

                    // Rebuilds headers from the stored layout string, which replaces any widths
                    // the user dragged with those in the string. If the string is empty, the
                    // existing headers are kept.
                    ColumnLayoutChanged();

                    // Columns are replaced here because ColumnLayoutChanged only pushes headers
                    // into Columns when the view is already Details, which is not yet true when
                    // switching from Tile.
                    folderView.Columns.Clear();
                    folderView.Columns.AddRange(this.headers.ToArray());
                    folderView.View = viewStype;
                    break;

                case View.Tile:
                    if (!forceChange && folderView.View == View.Tile)
                    {
                        return;
                    }

                    folderView.FullRowSelect = false;
                    folderView.LabelWrap = true;
                    folderView.AutoArrange = true;
                    folderView.ShowItemToolTips = true;



                    // Tile view shows no columns, so any column not already in headers is kept
                    // there before Columns is cleared. This lets AddNewItem and a later switch
                    // back to Details still find the column set.
                    foreach (ColumnHeader col in folderView.Columns)
                    {
                        if (!this.headers.Contains(col))
                        {
                            this.headers.Add(col);
                        }
                    }

                    folderView.Columns.Clear();

                    folderView.View = viewStype;
                    break;

                // Other views only change View; Columns and headers are left as they are.
                default:
                    folderView.View = viewStype;
                    break;
            }
        }

        /// <summary>
        /// Add new item into the list
        /// </summary>
        /// <param name="entry"></param>
        public void AddNewItem(CommonEntryItem entry)
        {
            // Builds subitems the same way as FillContent and dereferences entry for every column
            // and for the image key.
            List<ListViewItem.ListViewSubItem> subItems = new List<ListViewItem.ListViewSubItem>();

            foreach (ColumnHeader columnHeader in GetColumnHeaders())
            {
                ListViewItem.ListViewSubItem item = new ListViewItem.ListViewSubItem();
                if (columnHeader.Name == "XS" || columnHeader.Name == "Z")
                {
                    item.Text = SizeToString(entry.GetColumnAsObject(columnHeader.Name));
                }
                else
                {
                    item.Text = entry.GetColumnAsString(columnHeader.Name);
                }
                subItems.Add(item);
            }

            // Unlike FillContent, the tooltip here is the display name rather than the cleaned
            // path.
            var toolTipText = entry.DisplayName;
            string key = GetImageKeyFromEntry(entry);
            var lvi = new ListViewItem(subItems.ToArray(), key);
            lvi.Tag = entry;
            lvi.Text = entry.DisplayName;
            lvi.ToolTipText = toolTipText;
            lvi.Tag = entry;

            folderView.BeginUpdate();

            folderView.Items.Add(lvi);

            folderView.EndUpdate();
        }

        /// <summary>
        ///  Get Column Header collection
        /// </summary>
        private IList GetColumnHeaders()
        {
            // Both branches return an IList of ColumnHeader, so callers can enumerate them the
            // same way. In Details view this is the ListView's own collection, and otherwise it is
            // the cached headers.
            if (folderView.View == View.Details)
            {
                return folderView.Columns;
            }
            else
            {
                return headers;
            }
        }

        /// <summary>
        /// After Lable Edited
        /// </summary>
        private void folderView_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // Forwards the ListView's own sender and event args. Handlers therefore see the inner
            // ListView as the sender, and setting CancelEdit on e affects the edit in progress.
            if (AfterLebelEdited != null)
            {
                AfterLebelEdited(sender, e);
            }
        }

        /// <summary>
        /// Before Label Edited
        /// </summary>
        private void folderView_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            // Uses the same args object, so a handler can veto the edit before it starts by
            // setting CancelEdit.
            if (BeforeLabelEdited != null)
            {
                BeforeLabelEdited(sender, e);
            }
        }

        /// <summary>
        /// Sort list view item when column header is clicked
        /// </summary>
        private void folderView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                // Captures the horizontal scroll state before sorting. The Win32 SCROLLINFO
                // requires cbSize to be set to the struct's size, and the mask asks for range,
                // page, position and track position.
                SCROLLINFO si = new SCROLLINFO();
                si.cbSize = (uint)Marshal.SizeOf(si);
                si.fMask = (uint)(ScrollInfoMask.SIF_RANGE | ScrollInfoMask.SIF_PAGE | ScrollInfoMask.SIF_POS | ScrollInfoMask.SIF_TRACKPOS);
                SystemMethod.GetScrollInfo(folderView.Handle, (int)ScrollBarDirection.SB_HORZ, ref si);

                // resort
                ResortViewListItem(e.Column);

                // After the resort, the saved horizontal position is sent with LVM_SCROLL and the
                // saved scroll info is written back, so the column the user was looking at stays
                // in view.
                int wParam = 0;

                SystemMethod.SendMessage(folderView.Handle,
                    (int)ListViewMessage.LVM_SCROLL,
                    si.nPos, ref wParam);

                SystemMethod.SetScrollInfo(folderView.Handle, (int)ScrollBarDirection.SB_HORZ, ref si, true);
            }
            catch (Exception ex)
            {
                // Any exception from the scroll calls or the resort is caught here and is neither
                // shown nor rethrown.
                string message = ex.Message;
            }
        }

        /// <summary>
        /// Resort list view items
        /// </summary>
        /// <param name="column">current sort column index</param>
        private void ResortViewListItem(int column)
        {
            // The clicked index is looked up in headers; indexes outside headers are ignored.
            if (column < 0 || column >= headers.Count) return;

            // The direct cast relies on the ItemComparer that FolderViewer_Load installs.
            var itemCompare = (ItemComparer)folderView.ListViewItemSorter;
            // Every click flips the order, even when a different column is clicked. Starting from
            // Ascending, clicking column 0 gives Descending, and then clicking column 2 sorts
            // column 2 Ascending.
            itemCompare.ChangeOrder();
            itemCompare.SortColumn = headers[column].Name;
            // Ties in the clicked column are broken by the "N" column.
            itemCompare.DefaultColumn = "N";

            // Assigning the new order to Sorting makes the ListView re-sort with the installed
            // comparer.
            folderView.Sorting = itemCompare.Order;
        }

        /// <summary>
        /// Double click list view item to open detail view
        /// </summary>
        private void folderView_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // Except for dobule click in blank place
                if (folderView.SelectedItems.Count == 1)
                {
                    // Only a single selection raises ItemDoubleClicked; double-clicking empty
                    // space or with several items selected does nothing.
                    CommonEntryItem entry = (CommonEntryItem)folderView.SelectedItems[0].Tag;
                    if (ItemDoubleClicked != null)
                    {
                        FolderViewerEventArgs iteArg = new FolderViewerEventArgs
                        {
                            Item = entry
                        };

                        ItemDoubleClicked(this, iteArg);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised by ItemDoubleClicked handlers are reported through
                // LFMessageBoxUtil with the error caption resource instead of propagating.
                LFMessageBoxUtil.ShowException(Resources.ERROR_CAPTAIN, ex);
            }
        }

        /// <summary>
        /// Change Item
        /// </summary>
        private void folderView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Cut Item
        /// </summary>
        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Copy Item
        /// </summary>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Paste Item
        /// </summary>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.AddNewItem(null);
        }

        /// <summary>
        /// Rename selected item
        /// </summary>
        public void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // BeginEdit throws InvalidOperationException when the ListView's LabelEdit is false,
            // so this depends on LableEdit being on.
            if (folderView.SelectedItems.Count == 1)
            {
                folderView.SelectedItems[0].BeginEdit();
            }
        }

        /// <summary>
        /// Refresh folder view
        /// </summary>
        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Column layout changed
        /// </summary>
        private void ColumnLayoutChanged()
        {
            // An empty layout returns before headers is cleared, so the previous columns stay in
            // place.
            if (string.IsNullOrEmpty(columnLayout))
            {
                return;
            }

            headers.Clear();
            // Whether widths are read at all depends on the first token alone. For example,
            // "N;Z,80" gives hasWidth false, so Z's 80 is ignored and widths are computed below.
            bool hasWidth = false;
            string[] tokens = columnLayout.Split(new[] { ColumnSeparator }, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length > 0)
            {
                string[] layout = tokens[0].Split(new[] { LayoutSeparator }, StringSplitOptions.RemoveEmptyEntries);

                // Has Column Width
                hasWidth = (layout.Length > 1);
            }

            List<string> codes = new List<string>();
            foreach (string token in tokens)
            {
                string[] layout = token.Split(new[] { LayoutSeparator }, StringSplitOptions.RemoveEmptyEntries);
                if (layout.Length == 0)
                {
                    continue;
                }

                // Codes not present in ColumnCodes are skipped; for duplicate codes, only the
                // first occurrence is kept.
                if (!ColumnCodes.ContainsKey(layout[0]))
                {
                    continue;
                }

                if (codes.Contains(layout[0]))
                {
                    // Remove duplicate
                    continue;
                }
                else
                {
                    codes.Add(layout[0]);
                }

                ColumnHeader columnHeader = new ColumnHeader();
                columnHeader.Name = layout[0];
                // The header caption is the resource text mapped to the code in ColumnCodes.
                columnHeader.Text = ColumnCodes[layout[0]];

                columnHeader.TextAlign = HorizontalAlignment.Left;

                // A width is applied only when the first token had one and this token has one too;
                // the width text is parsed as an invariant-culture integer.
                if (hasWidth && layout.Length > 1)
                {
                    int width = 60;
                    int.TryParse(layout[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out width);
                    columnHeader.Width = width;
                }

                headers.Add(columnHeader);
            }

            if (!hasWidth && headers.Count > 0)
            {
                // Without stored widths, the first column gets 250 and the others share what
                // remains, with a minimum of 60. A 730-pixel view with 4 headers gives (730-250)/3
                // = 160. A 200-pixel view with 3 headers gives 200/3 = 66, and the first column is
                // still set to 250.
                int width = (folderView.Width - 250) > 0 && (headers.Count - 1) > 0 ? (folderView.Width - 250) / ((headers.Count - 1)) : (folderView.Width) / (headers.Count);

                if (width < 60)
                {
                    width = 60;
                }
              
                for (int i = 0; i < headers.Count; i++)
                {
                    if (i != 0)
                    {
                        headers[i].Width = width;
                    }
                    else
                    {
                        headers[i].Width = 250;
                    }
                }
            }

            // In other views, the new headers wait in the list until ChangeViewStyle switches to
            // Details.
            if (folderView.View == View.Details)
            {
                // update if Details
                folderView.Columns.Clear();
                folderView.Columns.AddRange(headers.ToArray());
            }
        }      

        /// <summary>
        /// Load the large icon image
        /// </summary>
        private void LoadLargeIcons()
        {
            // The list is configured for 32-bit color at 32×32 before any image is added. Each
            // base type is registered under its plain key and under its GetImageKey Mask key, for
            // example "Folder" and "FolderMask".
            largeList.ColorDepth = ColorDepth.Depth32Bit;
            largeList.ImageSize = LARGE_ICON_SIZE;
            Icon largeFold = new Icon(Resources.Folder, LARGE_ICON_SIZE);
            Icon largeFoldMask = new Icon(Resources.FolderMask, LARGE_ICON_SIZE);
            Icon largeRFold = new Icon(Resources.RecordFolder, LARGE_ICON_SIZE);
            Icon largeRFoldMask = new Icon(Resources.RecordFolderMask, LARGE_ICON_SIZE);
            Icon largeRSeries = new Icon(Resources.RecordSeries, LARGE_ICON_SIZE);
            Icon largeRSeriesMask = new Icon(Resources.RecordSeriesMask, LARGE_ICON_SIZE);
            Icon largeDoc = new Icon(Resources.Document, LARGE_ICON_SIZE);
            // The template entry reuses the Document resource, and both the document and template
            // mask keys point to the unmasked images.
            Icon templateDoc = new Icon(Resources.Document, LARGE_ICON_SIZE);

            largeList.Images.Add(IFoldKey, largeFold);
            largeList.Images.Add(GetImageKey(IFoldKey, ImageProperty.Mask), largeFoldMask);
            largeList.Images.Add(IRFKey, largeRFold);
            largeList.Images.Add(GetImageKey(IRFKey, ImageProperty.Mask), largeRFoldMask);
            largeList.Images.Add(IRSKey, largeRSeries);
            largeList.Images.Add(GetImageKey(IRSKey, ImageProperty.Mask), largeRSeriesMask);
            largeList.Images.Add(IDocKey, largeDoc);
            largeList.Images.Add(GetImageKey(IDocKey, ImageProperty.Mask), largeDoc);
            largeList.Images.Add(ITemplateDocKey, templateDoc);
            largeList.Images.Add(GetImageKey(ITemplateDocKey, ImageProperty.Mask), templateDoc);
            // The large list supplies the LargeIcon and Tile views, and the small list below
            // supplies Details, SmallIcon and List.
            folderView.LargeImageList = largeList;
        }

        /// <summary>
        /// Load the small icon image
        /// </summary>
        private void LoadSmallIcons()
        {
            // Mirrors LoadLargeIcons at 16×16 with the same keys, so every key resolves in either
            // list.
            smallList.ColorDepth = ColorDepth.Depth32Bit;
            smallList.ImageSize = FolderViewer.SMALL_ICON_SIZE;
            Icon smallFold = new Icon(Resources.Folder, SMALL_ICON_SIZE);
            Icon smallFoldMask = new Icon(Resources.FolderMask, SMALL_ICON_SIZE);
            Icon smallRFold = new Icon(Resources.RecordFolder, SMALL_ICON_SIZE);
            Icon smallRFoldMask = new Icon(Resources.RecordFolderMask, SMALL_ICON_SIZE);
            Icon smallRSeries = new Icon(Resources.RecordSeries, SMALL_ICON_SIZE);
            Icon smallRSeriesMask = new Icon(Resources.RecordSeriesMask, SMALL_ICON_SIZE);
            Icon smallDoc = new Icon(Resources.Document, SMALL_ICON_SIZE);
            Icon templateDoc = new Icon(Resources.Document, SMALL_ICON_SIZE);
            smallList.Images.Add(IFoldKey, smallFold);
            smallList.Images.Add(GetImageKey(IFoldKey, ImageProperty.Mask), smallFoldMask);
            smallList.Images.Add(IRFKey, smallRFold);
            smallList.Images.Add(GetImageKey(IRFKey, ImageProperty.Mask), smallRFoldMask);
            smallList.Images.Add(IRSKey, smallRSeries);
            smallList.Images.Add(GetImageKey(IRSKey, ImageProperty.Mask), smallRSeriesMask);
            smallList.Images.Add(IDocKey, smallDoc);
            smallList.Images.Add(GetImageKey(IDocKey, ImageProperty.Mask), smallDoc);
            smallList.Images.Add(ITemplateDocKey, templateDoc);
            smallList.Images.Add(GetImageKey(ITemplateDocKey, ImageProperty.Mask), templateDoc);
            folderView.SmallImageList = smallList;
        }

        /// <summary>
        /// Get image key from entry
        /// </summary>
        /// <param name="entry">entry</param>
        /// <returns>entry's image key</returns>
        private string GetImageKeyFromEntry(CommonEntryItem entry)
        {
            // Builds a key that names the composed image and creates that image in both lists on
            // first use. Later entries with the same key reuse the cached images.
            string key = null;

            #region TemplateColor
            // A nonzero TemplateColor selects the tinted variant and the Mask suffix.
            bool hasTemplateColor = (entry.TemplateColor != 0);
            #endregion TemplateColor

            #region Entry Type
            // Type precedence is record series, then record folder, then folder, then document, so
            // an entry that is both a record series and a folder gets the record series icon.
            if (entry.IsRecordSeries)
            {
                key = IRSKey;
            }
            else if (entry.IsRecordFolder)
            {
                key = IRFKey;
            }
            else if (entry.IsFolder)
            {
                key = IFoldKey;
            }
            else
            {
                // Obnevio icons are used when requested or when the entry has no extension; an
                // entry with a non-empty Template gets the template document icon.
                if (ShowObnevioIcons || string.IsNullOrEmpty(entry.Extension))
                {
                    key = string.IsNullOrEmpty(entry.Template) ? IDocKey : ITemplateDocKey;
                }
                else
                {
                    // Display the icon associated with the document type
                    hasTemplateColor = false;

                    // Per-extension icons are fetched once through IconsUtil and cached in both
                    // lists under IDocKey followed by the extension. Template color is dropped for
                    // these.
                    key = IDocKey + entry.Extension;

                    if (!smallList.Images.ContainsKey(key))
                    {
                        Icon smallIcon = IconsUtil.GetIconByFileExtension(entry.Extension, false);
                        smallList.Images.Add(key, smallIcon);
                    }

                    if (!largeList.Images.ContainsKey(key))
                    {
                        Icon largeIcon = IconsUtil.GetIconByFileExtension(entry.Extension, true);
                        largeList.Images.Add(key, largeIcon);
                    }
                }
            }
            #endregion Entry Type

            string itemKey = key;

            #region TemplateColor
            if (hasTemplateColor)
            {  // with entry's templatecolor
                // The color is appended as its decimal string, so a base of "Folder" with
                // TemplateColor 255 becomes "Folder255" before the suffixes are added.
                string mode = Convert.ToString(entry.TemplateColor);
                itemKey += mode;
            }
            #endregion TemplateColor

            #region Property
            ImageProperty property = ImageProperty.None;

            if (hasTemplateColor)
            {
                property |= ImageProperty.Mask;
            }

            // Shortcut
            if (entry.IsShortcut)
            {
                property |= ImageProperty.Shortcut;
            }

            // Checked Out
            if (entry.IsCheckedoutbyMe)
            {
                // A self checkout takes precedence, so at most one checkout flag is set.
                property |= ImageProperty.SelfCheckout;
            }
            else if (entry.IsCheckedout)
            {
                property |= ImageProperty.OtherCheckout;
            }
            #endregion Property

            // For example, "Folder255" with Mask, Shortcut and SelfCheckout becomes
            // "Folder255MaskShortcutSelfCheckout". This key is then checked against each list.
            itemKey = GetImageKey(itemKey, property);

            if (!smallList.Images.ContainsKey(itemKey))
            {
                // The composition always starts from the plain base image under key, not from the
                // registered Mask variants.
                Image smallImage = smallList.Images[key];
                // Get base image

                // Draw Mask
                if (hasTemplateColor)
                {
                    // FromWin32 reads the value as a Win32 COLORREF with red in the low byte, so
                    // 255 is pure red.
                    Color color = ColorTranslator.FromWin32(entry.TemplateColor);
                    smallImage = IconsUtil.DrawIconColor(smallImage, color);
                }

                // Draw Shortcut
                if (entry.IsShortcut)
                {
                    // The shortcut overlay is applied first and turned back into a bitmap, so the
                    // checkout overlay below is drawn on top of it.
                    smallImage = IconsUtil.GetOverlayIcon(smallImage, Resources.Shortcut, false).ToBitmap();
                }

                if (entry.IsCheckedoutbyMe)
                {
                    Bitmap checkOutbmp = Resources.CheckedOutSelf;
                    var icon = IconsUtil.GetOverlayIcon(smallImage, checkOutbmp, false, false);
                    smallList.Images.Add(itemKey, icon);
                }
                else if (entry.IsCheckedout)
                {
                    Bitmap checkOutbmp = Resources.CheckedOutOther;
                    var icon = IconsUtil.GetOverlayIcon(smallImage, checkOutbmp, false, false);
                    smallList.Images.Add(itemKey, icon);
                }
                else
                {
                    smallList.Images.Add(itemKey, smallImage);
                }
            }

            // Repeats the small-image steps with the large resources and the large flag, so the
            // key exists in both lists and the icon resolves in every view.
            if (!largeList.Images.ContainsKey(itemKey))
            {
                Image largeimage = largeList.Images[key];
                // Get base image

                // Draw Mask
                if (hasTemplateColor)
                {
                    Color color = ColorTranslator.FromWin32(entry.TemplateColor);
                    largeimage = IconsUtil.DrawIconColor(largeimage, color);
                }

                // Draw Shortcut
                if (entry.IsShortcut)
                {

                    largeimage = IconsUtil.GetOverlayIcon(largeimage, Resources.ShortcutBig, true).ToBitmap();
                }

                if (entry.IsCheckedoutbyMe)
                {
                    Bitmap checkOutbmp = Resources.CheckedOutSelfBig;
                    var icon = IconsUtil.GetOverlayIcon(largeimage, checkOutbmp, true, false);
                    largeList.Images.Add(itemKey, icon);
                }
                else if (entry.IsCheckedout)
                {
                    Bitmap checkOutbmp = Resources.CheckedOutOtherBig;
                    var icon = IconsUtil.GetOverlayIcon(largeimage, checkOutbmp, true, false);
                    largeList.Images.Add(itemKey, icon);
                }
                else
                {
                    largeList.Images.Add(itemKey, largeimage);
                }
            }

            // The returned key exists in both image lists, so the item keeps an icon when the view
            // changes.
            return itemKey;
        }

        /// <summary>
        /// Check wheter property p1 has p2
        /// </summary>
        /// <param name="p1">p1</param>
        /// <param name="p2">p2</param>
        /// <returns>Whether Property p1 has p2</returns>
        private static bool HasProperty(ImageProperty p1, ImageProperty p2)
        {
            // True only when every bit of p2 is set in p1. Passing None is therefore always true,
            // which GetImageKey never asks for.
            return (p1 & p2) == p2;
        }

        /// <summary>
        /// Get image key 
        /// </summary>
        /// <param name="baseKey">Base key for small/large icon</param>
        /// <param name="imgProp">The shortcut/ checkout/ mask property</param>
        /// <returns>image key</returns>
        private static string GetImageKey(string baseKey, ImageProperty imgProp)
        {
            // Suffixes are always appended in the same order (Mask, Shortcut, SelfCheckout,
            // OtherCheckout), so a given flag set maps to exactly one key. For example, "Document"
            // with Shortcut|OtherCheckout becomes "DocumentShortcutOtherCheckout".
            StringBuilder itemKey = new StringBuilder(baseKey);

            // With mask
            if (HasProperty(imgProp, ImageProperty.Mask))
            {
                itemKey.Append(IMaskSuffix);
            }

            // Shortcut
            if (HasProperty(imgProp, ImageProperty.Shortcut))
            {
                itemKey.Append(IShortcutSuffix);
            }

            // Checked Out
            if (HasProperty(imgProp, ImageProperty.SelfCheckout))
            {
                itemKey.Append(ISelfCheckoutSuffix);
            }

            if (HasProperty(imgProp, ImageProperty.OtherCheckout))
            {
                itemKey.Append(IOtherCheckoutSuffix);
            }

            return itemKey.ToString();
        }

        /// <summary>
        /// Handle the keydown event
        /// </summary>
        /// <param name="e">data relative to the keydown event</param>
        private void folderView_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reuses the double-click path; passing null is harmless because that handler
            // reads neither argument.
            if (e.KeyCode == Keys.Return)
            {
                // Enter
                folderView_DoubleClick(null, null);
            }
            else if (e.KeyCode == Keys.F2)
            {
                // F2 for Rename
                ListView list = sender as ListView;
                // F2 renames through the ListView that raised the event, and only when exactly one
                // item is selected.
                if (list != null)
                {
                    if (list.SelectedItems.Count == 1)
                    {
                        list.SelectedItems[0].BeginEdit();
                    }
                }
            }
        }

        /// <summary>
        /// Get the data size description of the Object field
        /// </summary>
        /// <param name="contentSizeObj">Object of content size, unit Bytes</param>
        /// <returns>description in string</returns>
        private static string SizeToString(object contentSizeObj)
        {
            // Null becomes an empty string, and a string value is returned unchanged.
            if (contentSizeObj == null)
            {
                return "";
            }

            if (contentSizeObj is string)
            {
                return (string)contentSizeObj;
            }

            double contentSize = 0;

            // Only long and int are converted, so any other type, such as double or decimal, stays
            // at 0 and yields an empty string, just like a real zero size.
            if (contentSizeObj is long || contentSizeObj is int)
            {
                contentSize = Convert.ToInt64(contentSizeObj);
            }

            if (contentSize == 0)
            {
                return "";
            }

            // Add Size String
            if (contentSize < 1024)
            {
                return contentSize + " " + Resources.RES13562;
            }
            else if (contentSize >= 1024 && contentSize < (1024 * 1024))
            {
                return (contentSize / 1024).ToString("0.00", CultureInfo.InvariantCulture) + " " + Resources.RES13568;
            }
            else if (contentSize >= (1024 * 1024) && contentSize < (1024 * 1024 * 1024))
            {
                // 1024 * 1024 * 1024 is 1073741824, which still fits in an int before it is
                // compared with the double size.
                return (contentSize / (1024 * 1024)).ToString("0.00", CultureInfo.InvariantCulture) + " " + Resources.RES13569;
            }
            else
            {
                return (contentSize / (1024 * 1024 * 1024)).ToString("0.00", CultureInfo.InvariantCulture) + " " + Resources.RES13570;
            }
        }

        /// <summary>
        /// Selected items changed
        /// </summary>
        private void folderView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Forwards the incoming sender, which is the ListView for real selection changes and
            // this control when FillContent calls in.
            if (SelectedItemsChanged != null)
            {
                SelectedItemsChanged(sender, e);
            }
        }

        #region Designer Initialization Code

        /// <summary>
        /// Dispose of resources resource being used
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here; base.Dispose runs on both
            // paths.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize layout and components
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderViewer));
            this.folderView = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // folderView
            // 
            this.folderView.AllowColumnReorder = true;
            resources.ApplyResources(this.folderView, "folderView");
            this.folderView.ForeColor = System.Drawing.SystemColors.WindowText;
            this.folderView.HideSelection = false;
            this.folderView.LabelEdit = true;
            this.folderView.Name = "folderView";
            this.folderView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.folderView.UseCompatibleStateImageBehavior = false;
            this.folderView.View = System.Windows.Forms.View.Details;
            this.folderView.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.folderView_AfterLabelEdit);
            this.folderView.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.folderView_BeforeLabelEdit);
            this.folderView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.folderView_ColumnClick);
            this.folderView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.folderView_ItemSelectionChanged);
            this.folderView.SelectedIndexChanged += new System.EventHandler(this.folderView_SelectedIndexChanged);
            this.folderView.DoubleClick += new System.EventHandler(this.folderView_DoubleClick);
            this.folderView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.folderView_KeyDown);
            // 
            // FolderViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.folderView);
            this.Name = "FolderViewer";
            this.Load += new System.EventHandler(this.FolderViewer_Load);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Components
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Folder view
        /// </summary>
        private ListView folderView;

        #endregion Designer Initialization Code

        /// <summary>
        /// Load icons, apply the view style and set up the sorter
        /// </summary>
        private void FolderViewer_Load(object sender, EventArgs e)
        {
            // Base icons must be in both lists before any item asks GetImageKeyFromEntry for a
            // key, since composed images start from them.
            LoadLargeIcons();
            LoadSmallIcons();
            // Forcing reapplies the Details setup to the designer's initial view, which builds
            // headers and Columns from any layout already assigned.
            ChangeViewStyle(ViewType, true);
            // The sorter is installed last. Until Load has run, GroupedByEntryType changes are
            // ignored and ResortViewListItem has no comparer to cast. DefaultColumn stays unset
            // until the first column click sets it to "N".
            var itemCompare = new ItemComparer();
            itemCompare.SortColumn = "N";
            itemCompare.Order = SortOrder.Ascending;
            folderView.ListViewItemSorter = itemCompare;
        }
    }
}
