/*
 * Shows the pages of the viewed tree item either as a scrollable grid of thumbnails or as a list
 * of numbered page names, and copies its selected pages into BPManager.Instance.SelectedPages.
 * Assigning TreeItem queues SetTreeItem on the UI thread, which saves the old item's selection by
 * key, refills items and hands them to the active ThumbnailCache. Scrolling, resizing and zooming
 * push the visible index range to that cache, whose timer thread loads or generates bitmaps for a
 * wider window and raises ThumbnailLoaded to trigger a repaint. Mouse, keyboard and drag-and-drop
 * handlers all share selectionFocusIndex, selectedIndices, the shift anchor and items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

using Obnevio;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;


namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Control for viewing pages as thumnails
    /// </summary>
    public class ThumbnailsDisplay :
        BackendUserControl,
        IThumbnailViewer,
        IBackendItemWithKey,
        IBackendItemNotifications,
        ISupportEditMenu
    {
        #region constants
        /// <summary>
        /// Pixels scrolled for each drag-over event near the top or bottom edge; OnDragOver scrolls
        /// three times this amount in the outer 20-pixel band and once this amount in the next 20
        /// pixels.
        /// </summary>
        private const int scrollSpeed = 20;
        private const int edgeScrollWidth = 20;
        private const int dropIndicatorWidth = 2;
        private const int dropIndicatorHeight = 1;
        /// <summary>
        /// Space above the first thumbnail row. A row's pitch is the thumbnail height plus
        /// vertPaddingAndText, so at size 8 (a 70x90 thumbnail including its border) the pitch is
        /// 140 and row r starts at 26 + 140r.
        /// </summary>
        private const int vertPadding = 26;
        /// <summary>
        /// Vertical pitch added to each thumbnail's height: the gap below the image, which holds
        /// the page label, plus the space before the next row.
        /// </summary>
        private const int vertPaddingAndText = 50;
        /// <summary>
        /// Gap to the left of every column. ColumnCount divides the width, less one gap, by
        /// thumbnail width plus gap: a 330-pixel control at size 8 gets (330 - 26) / (70 + 26) = 3
        /// columns.
        /// </summary>
        private const int horzPadding = 26;
        /// <summary>
        /// Height reserved for a page label under a thumbnail; the drop zones and the scroll
        /// whitespace treat a thumbnail plus this height as the smallest unit that must fit.
        /// </summary>
        private const int textZoneHeight = 24;
        private const int selectionPadding = 0;
        /// <summary>
        /// Width of the frame DrawSelection paints around a selected thumbnail; the focused
        /// thumbnail uses selectionFocusThickness, which has the same value.
        /// </summary>
        private const int selectionThickness = 4;
        private const int selectionFocusThickness = 4;
        /// <summary>
        /// Gap between a thumbnail's bottom edge and its page label; GetIndexAt extends the hit box
        /// by this gap plus the font height so a click on the label counts.
        /// </summary>
        private const int selectionTextSpacing = 11;
        /// <summary>
        /// Whitespace kept below an item when ScrollToIndex brings a list row into view.
        /// </summary>
        private const int listModeItemSpacing = 5;
        #endregion

        #region enums
        /// <summary>
        /// The way a selection was made
        /// </summary>
        public enum SelectEvents
        {
            /// <summary>
            /// By keyboard event
            /// </summary>
            ByKeyboard = 0,
            /// <summary>
            /// By mouse event
            /// </summary>
            ByMouse,
            /// <summary>
            /// By programatic event
            /// </summary>
            Programatic,
        }
        #endregion

        /// <summary>
        /// A selection focus change event handler
        /// </summary>
        public class SelectionChangedEventArgs : Obnevio.ChangedEventArgs<int>
        {
            /// <summary>
            /// The way the focus change was triggered, so handlers can tell a keyboard, mouse or
            /// programmatic move apart.
            /// </summary>
            private readonly SelectEvents method;
            /// <summary>
            /// The selection method trigger
            /// </summary>
            public SelectEvents Method
            {
                get { return this.method; }
            }
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="oldValue">The old value</param>
            /// <param name="newValue">The new value</param>
            /// <param name="method">The select event</param>
            public SelectionChangedEventArgs(int oldValue, int newValue, SelectEvents method) : base(oldValue, newValue)
            {
                this.method = method;
            }
        }

        #region delegates
        /// <summary>
        /// Delegate for invoking a thread-safe page item change
        /// </summary>
        /// <param name="item">The image item</param>
        private delegate void ImageItemDelegate(IImageItem item);
        /// <summary>
        /// Delegate for invoking a thread-safe page add
        /// </summary>
        /// <param name="page">The page</param>
        private delegate void SelectPageDelegate(Obnevio.BatchProcessor.ComponentModel.Page page);
        /// <summary>
        /// Lets Cache_ThumbnailLoaded queue Invalidate onto the UI thread from the cache's timer
        /// thread.
        /// </summary>
        private delegate void InvalidateDelegate();

        /// <summary>
        /// Created on the first TreeItem assignment and reused for every later BeginInvoke of
        /// SetTreeItem.
        /// </summary>
        private SetTreeItemHandler setTreeItemDelegate;
        private delegate void SetTreeItemHandler(object item);
        #endregion

		/// <summary>
		/// Constructs the thumbnails display
		/// </summary>
		public ThumbnailsDisplay() : this(ThumbnailCache.DefaultThumbnailSize) { }

		/// <summary>
		/// The tree item being viewed. A composite item contributes its Images to items and a
		/// single image item contributes itself; its ISessionItem key indexes the per-document
		/// selection dictionaries.
		/// </summary>
		private object item;

        /// <summary>
        /// One ThumbnailCache per zoom size, keyed by size. Zoom adds entries, SetTreeItem without
        /// refresh drops every one but the active cache, and Dispose disposes all of them.
        /// </summary>
        private readonly Dictionary<int, ThumbnailCache> caches = new Dictionary<int, ThumbnailCache>();
        /// <summary>
        /// The cache for currentCacheSize. It is the only cache with Cache_ThumbnailLoaded
        /// attached, and its ThumbnailSize drives every layout calculation.
        /// </summary>
        private ThumbnailCache cache;
        /// <summary>
        /// Zoom level stepped by 2 between 8 and 24 by Zoom; it selects the entry in caches and is
        /// what the ThumbnailSize property reports.
        /// </summary>
        private int currentCacheSize;

        /// <summary>
        /// Page items in display order. An index into this list is the index used by selection,
        /// layout, painting and the cache's allThumbnails.
        /// </summary>
        private List<IImageItem> items;
        /// <summary>
        /// Assigned to each cache in Dispose just before the cache itself is disposed.
        /// </summary>
        private readonly Pair<int, int> EmptyDisplayRange = new Pair<int, int>(-1, -1);
        /// <summary>
        /// False until SetTreeItem has run once; OnResize and the scroll handler only push a
        /// displayed range to the cache after that.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Selected positions in items, in the order they were added. SelectRange can store indices
        /// outside items, so every reader that maps them to pages checks the bounds first.
        /// </summary>
        private List<int> selectedIndices;
        /// <summary>
        /// Index of the item with the keyboard focus rectangle; -1 means no focus.
        /// </summary>
        private int selectionFocusIndex = -1;
        /// <summary>
        /// Anchor of shift-range selection: SelectRange runs from this index to the new focus.
        /// Methods that take updateMostRecent move it.
        /// </summary>
        private int mostRecentlySelectedIndex = -1;
        /// <summary>
        /// Item pressed with Ctrl held, waiting for mouse up (toggle) or drag start (add); -1 when
        /// no Ctrl press is pending.
        /// </summary>
        private int ctrlOnMouseDown = -1;
        /// <summary>
        /// Already-selected item pressed with no modifiers. Making it the only selection is
        /// deferred to mouse up so a drag started here still carries the whole selection; -1 when
        /// nothing is pending.
        /// </summary>
        private int noneOnMouseDown = -1;
        /// <summary>
        /// Box of SystemInformation.DragSize centred on the left-button press; leaving it starts a
        /// drag. Rectangle.Empty means no drag is pending.
        /// </summary>
        private Rectangle dragBoxFromMouseDown = Rectangle.Empty;

        /// <summary>
        /// Text flags for thumbnail labels; OnRightToLeftChanged adds or removes the right-to-left
        /// flag.
        /// </summary>
        private TextFormatFlags thumbnailFlags;
        /// <summary>
        /// Text flags for list rows; OnRightToLeftChanged adds right alignment and the
        /// right-to-left flag together.
        /// </summary>
        private TextFormatFlags listFlags;

        private bool listMode;
        /// <summary>
        /// Height of one list row: the larger of font height plus 5 and the indicator height, so a
        /// 13-pixel font gives max(18, 16) = 18.
        /// </summary>
        private int listItemHeight;
        /// <summary>
        /// Last height and width seen by OnResize, so each dimension's work runs only when that
        /// dimension actually changed.
        /// </summary>
        private int prevHeight;
        private int prevWidth;

        /// <summary>
        /// True only while Ctrl+Enter or Ctrl+Space makes the focused page current;
        /// InternalSelectPage reads it to add the page rather than replace the selection.
        /// </summary>
        private bool ctrlOnKeyboardSelect;

        /// <summary>
        /// Built lazily by DefaultContextMenu and disposed in Dispose.
        /// </summary>
        private ContextMenuStrip contextMenu;

        /// <summary>
        /// 16x16 bitmap drawn beside the page that BPManager.Instance.CurrentPage reports, in both
        /// list and thumbnail mode.
        /// </summary>
        private Image currentlyViewedPageIndicator;

        /// <summary>
        /// Selection focus change event
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionFocusIndexChanged;

        /// <summary>
        /// Invokes selection focus change event
        /// </summary>
        /// <param name="e">The event args</param>
        protected virtual void OnSelectionFocusIndexChanged(SelectionChangedEventArgs e)
        {
            if (SelectionFocusIndexChanged != null)
                SelectionFocusIndexChanged(this, e);
        }

        /// <summary>
        /// Constructs the thumbnails display
        /// </summary>
        /// <param name="thumbnailSize"></param>
        public ThumbnailsDisplay(int thumbnailSize)
        {
            // Must run first: it creates verticalScrollBar1, which the rest of the constructor
            // configures.
            InitializeComponent();
            this.Key = "Thumbnails";
            // The whole control is repainted on every Invalidate, so double buffering avoids
            // flicker while thumbnails arrive.
            DoubleBuffered = true;
            items = new List<IImageItem>();
            thumbnailFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
            listFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
            selectedIndices = new List<int>();
            // Thumbnail-mode theme colours; InternalSetListMode swaps the selection and text
            // colours whenever the mode changes.
            selectionColor = BPTheme.Default.ThumbnailSelectionColor;
            selectionFocusColor = BPTheme.Default.ThumbnailSelectionFocusColor;
            selectionTextColor = BPTheme.Default.ThumbnailSelectionTextColor;
            textColor = BPTheme.Default.ThumbnailTextColor;
            loadingTextColor = BPTheme.Default.ThumbnailLoadingTextColor;
            Color backColor = BPTheme.Default.ViewerBackColor;
            selectionBrush = new SolidBrush(selectionColor);
            selectionFocusBrush = new SolidBrush(selectionFocusColor);
            // Hatch brushes blend the selection colour 50% with the background; DrawSelection uses
            // them when the control does not contain focus.
            selectionHatchBrush = new HatchBrush(HatchStyle.Percent50, selectionColor, backColor);
            selectionFocusHatchBrush = new HatchBrush(HatchStyle.Percent50, selectionFocusColor, backColor);
            selectedFocusRectangleColor = Color.FromArgb(255, 255, 128);
            // Dotted pens for the focus rectangle: the pale pen is drawn over a selection fill,
            // the text-coloured pen over plain background.
            selectedFocusRectanglePen = new Pen(selectedFocusRectangleColor);
            selectedFocusRectanglePen.DashStyle = DashStyle.Dot;
            selectedFocusRectanglePen.DashOffset = 1;
            focusRectanglePen = new Pen(textColor);
            focusRectanglePen.DashStyle = DashStyle.Dot;
            focusRectanglePen.DashOffset = 1;
            // ThumbnailCache replaces a size of zero or less with its default, so a zero size
            // still gets a working cache while switching the control into list mode below.
            cache = new ThumbnailCache(thumbnailSize);
            cache.ThumbnailLoaded += Cache_ThumbnailLoaded;
            caches.Add(cache.Size, cache);
            currentCacheSize = cache.Size;
            // The ListMode setter also runs InternalSetListMode and Pause, so a list-mode control
            // starts with thumbnail generation paused.
            if (thumbnailSize == 0)
                ListMode = true;
            // The icon is only needed long enough to copy it into a bitmap; the using block
            // releases it right after.
            using (Icon tempIcon = new Icon(Resources.SelectionIndicator3, new Size(16, 16)))
            {
                currentlyViewedPageIndicator = tempIcon.ToBitmap();
            }
            // Computed after the indicator is loaded, because a list row must be tall enough for
            // the indicator as well as the text.
            listItemHeight = Math.Max(Font.Height + 5, currentlyViewedPageIndicator.Height);
            BackColor = backColor;
            // Leaves navigation keys to this control, so arrows, paging keys and Home/End reach
            // ProcessDialogKey instead of the scroll bar.
            verticalScrollBar1.CaptureInputKeys = false;
            verticalScrollBar1.VisibleChanged += verticalScrollBar1_VisibleChanged;
            verticalScrollBar1.Scrolled += VerticalScrollBar_Scrolled;
        }
        /// <summary>
        /// Dispose the control and each thumbnail cache
        /// </summary>
        /// <param name="disposing">True if called from non-finalized code</param>
        protected override void Dispose(bool disposing)
        {
            // Releases, in order, the container's components, the context menu, the GDI+ brushes
            // and pens, and then every cache, which stops its timer and deletes its cached files.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (contextMenu != null)
            {
                contextMenu.Dispose();
                contextMenu = null;
            }
            if (selectionBrush != null) selectionBrush.Dispose();
            if (selectionFocusBrush != null) selectionFocusBrush.Dispose();
            if (selectionHatchBrush != null) selectionHatchBrush.Dispose();
            if (selectionFocusHatchBrush != null) selectionFocusHatchBrush.Dispose();
            if (selectedFocusRectanglePen != null) selectedFocusRectanglePen.Dispose();
            if (focusRectanglePen != null) focusRectanglePen.Dispose();
            foreach (ThumbnailCache cache in caches.Values)
            {
                // The displayed range of each cache is reset before that cache is disposed; the
                // loop variable shadows the cache field.
                cache.DisplayedRange = EmptyDisplayRange;
                cache.Dispose();
            }
            caches.Clear();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The index of the current selectionFocus
        /// </summary>
        public int SelectionFocusIndex 
        {
            get { return selectionFocusIndex; }
        }

        /// <summary>
        /// Stores the new focus, raises SelectionFocusIndexChanged with the old and new value even
        /// when they are equal, and repaints. With FastNavigation on it also makes the focused page
        /// current through SelectPageAtIndex, which ignores -1.
        /// </summary>
        internal void SetSelectionFocusIndex(int value, SelectEvents method)
        {
            int prevVal = selectionFocusIndex;
            selectionFocusIndex = value;
            OnSelectionFocusIndexChanged(new SelectionChangedEventArgs(prevVal, value, method));
            // invalidate to draw and undraw the selection focus rectangle
            Invalidate();
            if (FastNavigation)
            {
                // The selection and the anchor are copied before SelectPageAtIndex and restored
                // afterwards, so anything that call does to them is undone and the selection is
                // then republished to BPManager.Instance.SelectedPages.
                int prevIndex = mostRecentlySelectedIndex;
                List<int> selectedIndices = new List<int>(this.selectedIndices);
                SelectPageAtIndex(SelectionFocusIndex);
                this.selectedIndices.Clear();
                this.selectedIndices.AddRange(selectedIndices);
                mostRecentlySelectedIndex = prevIndex;
                SetSelectedPages(true);
            }
        }

        #region trimmming the thumbnail cache
        /// <summary>
        /// Index of the first item in the top visible row. Whole rows scrolled past are counted
        /// before multiplying by ColumnCount: scroll 300, pitch 140 and 3 columns give 300 / 140 =
        /// 2 rows, so index 6.
        /// </summary>
        private int FirstDisplayedIndex
        {
            get
            {
                if (ListMode)
                    return verticalScrollBar1.Value / listItemHeight;
                else
                    return verticalScrollBar1.Value / (cache.ThumbnailSize.Height + vertPaddingAndText) * ColumnCount;
            }
        }
        /// <summary>
        /// Last index of the row under the viewport's bottom edge, clamped to the last item. Scroll
        /// 300, viewport 266, pitch 140 and 3 columns give (300 + 266 - 26) / 140 = 3, then 3 * 3 +
        /// 2 = 11. With no items it is -1, so range loops do not run.
        /// </summary>
        private int LastDisplayedIndex
        {
            get
            {
                if (ListMode)
                    return Math.Min((verticalScrollBar1.Value + verticalScrollBar1.LargeChange) / listItemHeight, items.Count - 1);
                else
                    return Math.Min((verticalScrollBar1.Value + verticalScrollBar1.LargeChange - vertPadding) / (cache.ThumbnailSize.Height + vertPaddingAndText) * ColumnCount + ColumnCount - 1, items.Count - 1);
            }
        }
        #endregion

        #region virtual scrolling
        /// <summary>
        /// The scroll bar's Maximum is used as the total content height in pixels.
        /// </summary>
        private int VirtualHeight
        {
            [DebuggerStepThrough]
            get { return verticalScrollBar1.Maximum; }
            [DebuggerStepThrough]
            set { verticalScrollBar1.Maximum = value; }
        }

        /// <summary>
        /// The scroll bar's LargeChange is used as the viewport height; OnResize keeps it equal to
        /// the control height.
        /// </summary>
        private int ViewableArea
        {
            [DebuggerStepThrough]
            get { return verticalScrollBar1.LargeChange; }
            [DebuggerStepThrough]
            set { verticalScrollBar1.LargeChange = value; }
        }
        #endregion

        /// <summary>
        /// The default context menu to use if no other context menu can be found.
        /// </summary>
        protected virtual ContextMenuStrip DefaultContextMenu
        {
            // Built on first use with a single toggle-view command key, then cached; it is only
            // shown when a right click finds no item designer.
            get
            {
                if (this.contextMenu == null)
                {
                    LfMenu menu = new LfMenu();
                    menu.Items.Add("View.ToggleThumbnailMode");
                    this.contextMenu = LfContextMenu.GenerateContextMenuStrip(menu, this);
                }
                return this.contextMenu;
            }
        }

        /// <summary>
        /// Read-only collection of all the items in the thumbnail viewer
        /// </summary>
        public ReadOnlyCollection<IImageItem> Items
        {
            // Each call wraps the live list, so the wrapper reflects later changes to items but
            // cannot modify them.
            get { return new ReadOnlyCollection<IImageItem>(items); }
        }

        #region indexes and bounds
        /// <summary>
        /// Columns that fit in the width; in list mode there is always one, so the grid arithmetic
        /// in keyboard handling also walks a list one row at a time.
        /// </summary>
        private int ColumnCount
        {
            get
            {
                if (ListMode)
                    return 1;
                int viewableWidth = Width - horzPadding;
                return Math.Max(1, viewableWidth / (cache.ThumbnailSize.Width + horzPadding));
            }
        }
        /// <summary>
        /// Ceiling of items over columns: 7 items in 3 columns give (7 - 1) / 3 + 1 = 3 rows. It is
        /// 0 for no items, and one row per item in list mode.
        /// </summary>
        private int RowCount
        {
            get
            {
                if (ListMode)
                    return items.Count;
                else if (items.Count == 0)
                    return 0;
                else
                    return (items.Count - 1) / ColumnCount + 1;
            }
        }

        /// <summary>
        /// Gets or sets whether the pages are shown as a list instead of thumbnails
        /// </summary>
        public bool ListMode
        {
            // Nothing happens unless the value changes. List mode draws no images, so it pauses
            // thumbnail generation, and leaving list mode resumes it.
            get { return listMode; }
            set
            {
                if (listMode != value)
                {
                    listMode = value;
                    InternalSetListMode();
                    if (value)
                        Pause();
                    else
                        Resume();
                }
            }
        }

        /// <summary>
        /// Returns an item's rectangle in content coordinates; callers subtract the scroll value to
        /// draw it. At size 8 with 3 columns, index 4 sits in column 1, row 1: x = 1 * (26 + 70) +
        /// 26 = 122 and y = 1 * (50 + 90) + 26 = 166.
        /// </summary>
        private Rectangle GetBounds(int index)
        {
            int vertScrollbarSize = verticalScrollBar1.Visible ? verticalScrollBar1.Width : 0;
            if (ListMode)
            {
                // In right-to-left layout the scroll bar is docked on the left, so list rows start
                // after its width.
                int x = RightToLeft == RightToLeft.No ? 0 : vertScrollbarSize;
                int y = index * listItemHeight;
                int width = Width - vertScrollbarSize;
                int height = listItemHeight;
                return new Rectangle(x, y, width, height);
            }
            else
            {
                int x = GetColumn(index) * (horzPadding + cache.ThumbnailSize.Width) + horzPadding;
                // Right-to-left mirrors the column position: the thumbnail's right edge ends x
                // pixels from the control's right edge.
                if (RightToLeft == RightToLeft.Yes)
                    x = Width - x - cache.ThumbnailSize.Width;
                int y = GetRow(index) * (vertPaddingAndText + cache.ThumbnailSize.Height) + vertPadding;
                int width = cache.ThumbnailSize.Width;
                int height = cache.ThumbnailSize.Height;
                return new Rectangle(x, y, width, height);
            }
        }
        /// <summary>
        /// Row-major layout; both results depend on ColumnCount at call time, so they change when
        /// the width or zoom changes.
        /// </summary>
        private int GetRow(int index)
        {
            return index / ColumnCount;
        }
        private int GetColumn(int index)
        {
            return index % ColumnCount;
        }
        #endregion

        #region selection related functions
        /// <summary>
        /// Selects the content at the specified index
        /// </summary>
        /// <param name="index">The index</param>
        /// <param name="exclusive">select <paramref name="index"/> exclusively</param>
        /// <param name="toggle">toggle selection</param>
        /// <param name="method">the selection method</param>
        public void SelectIndex(int index, bool exclusive, bool toggle, SelectEvents method)
        {
            // The public overload always moves the shift anchor to the selected index.
            SelectIndex(index, exclusive, true, toggle, method);
        }

        /// <summary>
        /// Default page selection when the associated page item is not the current page item;
        /// Sets the the page revisions of the associated document to be selected
        /// and the selection focus revision.
        /// </summary>
        /// <param name="item">The image item</param>
        /// <param name="selectedIndices">The selected indices to set</param>
        /// <param name="selectionFocusIndex">The selection focus index to set</param>
        public void SetSelectionForNonCurrentItem(object item, int[] selectedIndices, int selectionFocusIndex)
        {
            // Records a selection for a composite item that is not being displayed, in the
            // per-document dictionaries SetTreeItem restores from when the item is shown. Each
            // stored entry is the page's ISessionItem key.
            if (item is Obnevio.BatchProcessor.ICompositeImageItem)
            {
                string docKey = ((Obnevio.BatchProcessor.ISessionItem)item).Key;

                // rev num -> rev
                List<Obnevio.BatchProcessor.IImageItem> pages = new List<Obnevio.BatchProcessor.IImageItem>();
                foreach (IImageItem rev in ((Obnevio.BatchProcessor.ICompositeImageItem)item).Images)
                {
                    pages.Add(rev);
                }

                // select the previously selected page revisions
                string selectionFocusPage = null;
                List<string> selectedPages = new List<string>();
                // Indices outside the item's pages are skipped. The focus is only recorded when
                // its index also appears in selectedIndices.
                foreach (int i in selectedIndices)
                {
                    if (i >= 0 && i < pages.Count)
                    {
                        selectedPages.Add(((Obnevio.BatchProcessor.ISessionItem)pages[i]).Key);
                    }
                    if (i == selectionFocusIndex)
                    {
                        selectionFocusPage = ((Obnevio.BatchProcessor.ISessionItem)pages[i]).Key;
                    }
                }
                // Replaces any saved selection for this document. A saved focus is only replaced
                // when a new one was found, so an earlier focus survives an empty result.
                selectedImagesByDocument[docKey] = selectedPages;
                if (!String.IsNullOrEmpty(selectionFocusPage))
                    selectionFocusByDocument[docKey] = selectionFocusPage;
            }
        }

        /// <summary>
        /// Selects the content at the specified index
        /// </summary>
        /// <param name="index">The index</param>
        /// <param name="exclusive">select <paramref name="index"/> exclusively</param>
        /// <param name="updateMostRecent">update the single most recently selected page</param>
        /// <param name="toggle">toggle selection</param>
        /// <param name="method">the selection method trigger</param>
        private void SelectIndex(int index, bool exclusive, bool updateMostRecent, bool toggle, SelectEvents method)
        {
            // Exclusive mode replaces both selectedIndices and the global SelectedPages with this
            // one index and scrolls to it; the index is stored even when it is out of range, but
            // only a valid one gets a page or a scroll. Items that are not a Page enter
            // selectedIndices but never SelectedPages.
            IList<Obnevio.BatchProcessor.ComponentModel.Page> selectedPages = BPManager.Instance.SelectedPages;
            if (exclusive)
            {
                selectedIndices.Clear();
                selectedIndices.Add(index);

                selectedPages.Clear();
                if (items.Count > 0 && index < items.Count && index >= 0)
                {
                    Obnevio.BatchProcessor.ComponentModel.Page page = items[index] as Obnevio.BatchProcessor.ComponentModel.Page;
                    if (page != null)
                        selectedPages.Add(page);
                    ScrollToIndex(index);
                }
            }
            else
            {
                // The non-exclusive path indexes items directly, so it requires 0 <= index <
                // items.Count. With toggle set, an index that is already selected goes through
                // DeselectIndex, which can also move the focus.
                if (!selectedIndices.Contains(index))
                    selectedIndices.Add(index);
                else if (toggle)
                    DeselectIndex(index, method);
                Obnevio.BatchProcessor.ComponentModel.Page page = items[index] as Obnevio.BatchProcessor.ComponentModel.Page;
                if (page != null)
                {
                    if (!selectedPages.Contains(page))
                        selectedPages.Add(page);
                    else if (toggle)
                        selectedPages.Remove(page);
                }
            }
            // Only callers that ask for it move the shift anchor; keyboard focus moves with Ctrl
            // and programmatic restores pass their own choice.
            if (updateMostRecent)
            {
                mostRecentlySelectedIndex = index;
            }
            Invalidate();
        }

        /// <summary>
        /// Deselects ( removes from list of selected indices )
        /// the page at the specified index
        /// </summary>
        /// <param name="index">The index of the item to be deselected</param>
        /// <param name="method">the select method trigger; mouse or keyboard</param>
        private void DeselectIndex(int index, SelectEvents method)
        {
            // Removes the index and its page from both selections. If the removed index had the
            // focus, the focus moves to the most recently added remaining index, or to -1 when
            // none is left.
            selectedIndices.Remove(index);
            Obnevio.BatchProcessor.ComponentModel.Page page = items[index] as Obnevio.BatchProcessor.ComponentModel.Page;
            if (page != null)
                BPManager.Instance.SelectedPages.Remove(page);
            if (SelectionFocusIndex == index)
            {
                if (selectedIndices.Count > 0)
                    SetSelectionFocusIndex(selectedIndices[selectedIndices.Count - 1], method);
                else
                    SetSelectionFocusIndex(-1, method);
            }
        }

        /// <summary>
        /// Selects a range of indices
        /// </summary>
        /// <param name="startIndex">The start index</param>
        /// <param name="endIndex">The end index</param>
        /// <param name="method">the selection kind - selection was made by keyboard or mouse</param>
        private void SelectRange(int startIndex, int endIndex, SelectEvents method)
        {
            // Replaces the whole selection with every index from start to end inclusive, in the
            // direction given: start 5 and end 2 store 5, 4, 3, 2. Out-of-range indices, such as
            // an anchor of -1, are kept in selectedIndices but get no page.
            selectedIndices.Clear();
            BPManager.Instance.SelectedPages.Clear();
            if (startIndex <= endIndex)
            {
                for (int i = startIndex; i <= endIndex; i++)
                {
                    selectedIndices.Add(i);
                    if (i < items.Count && i >= 0)
                    {
                        Obnevio.BatchProcessor.ComponentModel.Page page = items[i] as Obnevio.BatchProcessor.ComponentModel.Page;
                        if (page != null)
                            BPManager.Instance.SelectedPages.Add(page);
                    }
                }
            }
            else
            {
                for (int i = startIndex; i >= endIndex; i--)
                {
                    selectedIndices.Add(i);
                    if (i < items.Count && i >= 0) 
                    {
                        Obnevio.BatchProcessor.ComponentModel.Page page = items[i] as Obnevio.BatchProcessor.ComponentModel.Page;
                        if (page != null)
                            BPManager.Instance.SelectedPages.Add(page);
                    }
                }
            }
            // The focus lands on the end index while the anchor stays put, so repeated shift moves
            // keep pivoting around the same start.
            SetSelectionFocusIndex(endIndex, method);
            Invalidate();
        }
        #endregion

        #region mouse events
        /// <summary>
        /// Returns the item index under a client point, or -1. List mode divides content y by row
        /// height: scroll 40, y 10 and height 18 give floor(50 / 18) = 2. Thumbnail mode only tests
        /// visible items, and gaps between thumbnails return -1.
        /// </summary>
        private int GetIndexAt(Point p)
        {
            int index = -1;
            if (ListMode)
            {
                // figure out which index was clicked on
                index = (int)Math.Floor((verticalScrollBar1.Value + p.Y) / (decimal)listItemHeight);
                if (index >= Items.Count)
                    return -1;
            }
            else
            {
                // figure out which index was clicked on
                for (int i = FirstDisplayedIndex; i <= LastDisplayedIndex; i++)
                {
                    Rectangle bounds = GetBounds(i);
                    bounds.Offset(0, -verticalScrollBar1.Value);
                    // The hit box covers the thumbnail plus the spacing, the label height and 3
                    // more pixels, matching the label box that OnPaint highlights.
                    Rectangle boundsWithText = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height + selectionTextSpacing + Font.Height + 3);

                    if (boundsWithText.Contains(p))
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }
        #endregion

        #region drawing
        /// <summary>
        /// Re-derives everything that depends on the mode: the content height, the cache's
        /// displayed range, the theme colours and background, the solid selection brush and the two
        /// dotted pens. It then scrolls to the top and repaints.
        /// </summary>
        private void InternalSetListMode()
        {
            Color backColor;
            if (listMode)
            {
                VirtualHeight = items.Count * listItemHeight + 5;
                // A range of 0 to -1 gives an empty loaded window (GetLoadRange returns 0 to -1),
                // so the cache disposes its loaded bitmaps and queues nothing while the list is
                // shown.
                cache.DisplayedRange = new Pair<int, int>(0, -1);
                this.selectionColor = BPTheme.Default.ListModeSelectionColor;
                this.selectionTextColor = BPTheme.Default.ListModeSelectionTextColor;
                this.textColor = BPTheme.Default.ListModeTextColor;
                backColor = BPTheme.Default.ListModeBackColor;
            }
            else
            {
                VirtualHeight = vertPadding + RowCount * (vertPaddingAndText + cache.ThumbnailSize.Height);
                cache.DisplayedRange = new Pair<int, int>(FirstDisplayedIndex, LastDisplayedIndex);
                this.selectionColor = BPTheme.Default.ThumbnailSelectionColor;
                this.selectionTextColor = BPTheme.Default.ThumbnailSelectionTextColor;
                this.textColor = BPTheme.Default.ThumbnailTextColor;
                backColor = BPTheme.Default.ViewerBackColor;
            }
            selectionBrush.Dispose();
            selectionBrush = new SolidBrush(selectionColor);
            selectedFocusRectanglePen.Dispose();
            this.selectedFocusRectanglePen = new Pen(selectedFocusRectangleColor);
            selectedFocusRectanglePen.DashStyle = DashStyle.Dot;
            focusRectanglePen.Dispose();
            focusRectanglePen = new Pen(textColor);
            focusRectanglePen.DashStyle = DashStyle.Dot;
            verticalScrollBar1.ScrollTo(0);
            this.BackColor = backColor;
            Invalidate();
        }

        /// <summary>
        /// Paints a frame of four filled strips just outside the thumbnail. For bounds (26, 26, 70,
        /// 90) and thickness 4 the frame spans 22..100 by 22..120, and the left strip is (22, 22,
        /// 4, 98). It uses solid brushes while the control contains focus and hatched brushes
        /// otherwise.
        /// </summary>
        private void DrawSelection(Graphics g, Rectangle bounds, bool selectionFocus)
        {
            int selectionFocusMargin = selectionFocus ? selectionFocusThickness : selectionThickness;
            Brush filler = this.ContainsFocus ? (selectionFocus ? selectionFocusBrush : selectionBrush) : (selectionFocus ? selectionFocusHatchBrush : selectionHatchBrush);

            int selectionPadding = ThumbnailsDisplay.selectionPadding;
            Rectangle[] selectionBorders = new Rectangle[4];
            int left = bounds.Left - selectionPadding - selectionFocusMargin;
            int top = bounds.Top - selectionPadding - selectionFocusMargin;
            int right = bounds.Right + selectionPadding + selectionFocusMargin;
            int bottom = bounds.Bottom + selectionPadding + selectionFocusMargin;
            //left
            selectionBorders[0] = new Rectangle(left, top, selectionFocusMargin, bottom - top);
            //top
            selectionBorders[1] = new Rectangle(left, top, right - left, selectionFocusMargin);
            //right
            selectionBorders[2] = new Rectangle(right - selectionFocusMargin, top, selectionFocusMargin, bottom - top);
            //bottom
            selectionBorders[3] = new Rectangle(left, bottom - selectionFocusMargin, right - left, selectionFocusMargin);
            g.FillRectangles(filler, selectionBorders);
        }

        /// <summary>
        /// GDI+ DrawRectangle outlines a rectangle one pixel wider and taller than its size, so
        /// both dimensions are reduced by one to keep the dotted outline inside the measured box.
        /// </summary>
        private void DrawFocusRectangle(Graphics g, Rectangle bounds, bool selected)
        {
            if (selected)
            {
                g.DrawRectangle(selectedFocusRectanglePen, new Rectangle(bounds.X, bounds.Y, bounds.Width-1, bounds.Height-1));
            }
            else
                g.DrawRectangle(focusRectanglePen, new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1));
        }
        #endregion

        #region event overrides
        /// <summary>
        /// Handles the paint event by drawing each thumbnail image 
        /// with indicators of position, whether the thumbnail is
        /// selected, or if it is the selection focus.
        /// </summary>
        /// <param name="e">The paint event arguments</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws only the visible index range. It first finds which item is BPManager's current
            // page for the indicator, then paints list rows or thumbnails, and finally the drag
            // indicator on top.
            int vertScrollbarSize = verticalScrollBar1.Visible ? verticalScrollBar1.Width : 0;
            // find out which page is currently being viewed/edited
            Obnevio.BatchProcessor.ComponentModel.Page currentPage = BPManager.Instance.CurrentPage;
            int viewedIndex = -1;
            if (currentPage != null)
                viewedIndex = items.IndexOf(currentPage);

            #region listmode
            if (ListMode)
            {
                int imgPadding = 20;
                // set the starting y location to the y location of the first item located in the first display
                int currentY = FirstDisplayedIndex * listItemHeight + 5;
                // loop through each display item that is currently being viewed
                for (int i = FirstDisplayedIndex; i <= LastDisplayedIndex; i++)
                {
                    // Left-to-right rows leave a 20-pixel gutter for the indicator; right-to-left
                    // rows start after the scroll bar, which is docked on the left.
                    int x = RightToLeft == RightToLeft.No ? imgPadding : vertScrollbarSize;
                    // create layout for image of type list
                    Rectangle listLayout = new Rectangle(x, currentY - verticalScrollBar1.Value, Width - vertScrollbarSize - imgPadding, listItemHeight);
                    string name = string.Format(Resources.Page, i + 1);
                    if (viewedIndex == i)
                    {
                        // Centres the 16-pixel indicator in the 20-pixel gutter, (20 - 16) / 2 =
                        // 2, and centres it vertically in the row; right-to-left mirrors it
                        // against the right edge.
                        int imgX = (imgPadding - currentlyViewedPageIndicator.Width) / 2;
                        if (RightToLeft == RightToLeft.Yes)
                            imgX = Width - imgX - currentlyViewedPageIndicator.Width;
                        int imgY = listLayout.Y + (listItemHeight - currentlyViewedPageIndicator.Height) / 2;
                        e.Graphics.DrawImage(currentlyViewedPageIndicator, imgX, imgY, currentlyViewedPageIndicator.Width, currentlyViewedPageIndicator.Height);
                    }
                    // depending on the page at the current index is in the selectedIndices list, draw it with different colors
                    if (selectedIndices.Contains(i))
                    {
                        // The highlight covers only the measured text width rather than the whole
                        // row; right-to-left anchors it so it ends 20 pixels from the right edge.
                        int textWidth = TextRenderer.MeasureText(e.Graphics, name, Font, listLayout.Size, listFlags).Width;
                        Rectangle selectionLayout = new Rectangle(RightToLeft == RightToLeft.No ? listLayout.X : Width - textWidth - imgPadding, listLayout.Y + 1, textWidth, listLayout.Height - 1);
                        e.Graphics.FillRectangle(selectionBrush, selectionLayout);
                        TextRenderer.DrawText(e.Graphics, name, Font, listLayout, selectionTextColor, listFlags);
                        if (SelectionFocusIndex == i && ContainsFocus)
                            DrawFocusRectangle(e.Graphics, selectionLayout, true);
                    }
                    else
                    {
                        TextRenderer.DrawText(e.Graphics, name, Font, listLayout, textColor, listFlags);
                        if (SelectionFocusIndex == i && ContainsFocus)
                        {
                            int textWidth = TextRenderer.MeasureText(e.Graphics, name, Font, listLayout.Size, listFlags).Width;
                            Rectangle focusLayout = new Rectangle(listLayout.X, listLayout.Y, textWidth, listLayout.Height);
                            DrawFocusRectangle(e.Graphics, focusLayout, false);
                        }
                    }
                    currentY += listItemHeight;
                }
            }
            #endregion
            #region icon mode
            else
            {
                // A neutral UI culture is not passed to string.Format; the label then uses the
                // overload that formats with the current culture.
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentUICulture;
                if (culture.IsNeutralCulture)
                {
                    culture = null;
                }

                // loop through each display item that is currently being viewed
                for (int i = FirstDisplayedIndex; i <= LastDisplayedIndex; i++)
                {
                    Rectangle bounds = GetBounds(i);
                    bounds.Offset(0, -verticalScrollBar1.Value);
                    // if the thumbnail cache has created the thumbnail, draw
                    if (cache.IsThumbnailLoaded(i))
                    {
                        Image thumb = cache.GetThumbnailImage(i);
                        Rectangle thumbnailTextBounds = new Rectangle(bounds.X, bounds.Bottom + selectionTextSpacing, bounds.Width, Font.Height);

                        // If formatting the label fails, the error is reported and a fixed label
                        // is used, so one bad format does not stop the rest of the paint.
                        string number = string.Empty;
                        try
                        {
                            if (culture != null)
                            {
                                number = string.Format(System.Globalization.CultureInfo.CurrentUICulture, Resources.Page, i + 1);
                            }
                            else
                            {
                                number = string.Format(Resources.Page, i + 1);
                            }
                        }
                        catch (Exception ex)
                        {
                            BaseProject.ShowErrorMessage(ex, true);
                            number = String.Format("Page {0}", i + 1);
                        }

                        bool isSelected = selectedIndices.Contains(i);
                        bool isViewed = viewedIndex == i;

                        // draw thumbnail of page
                        e.Graphics.DrawImageUnscaled(thumb, bounds);

                        if (isSelected | isViewed)
                        {
                            // measure the text width of each page
                            Size textSize = TextRenderer.MeasureText(e.Graphics, number, Font, thumbnailTextBounds.Size, thumbnailFlags);
                            textSize = new Size(textSize.Width, textSize.Height + 3);
                            Point layout = new Point(bounds.X + (bounds.Width - textSize.Width) / 2, thumbnailTextBounds.Y-1);

                            // if displayed page is being viewed, draw image and number to indicate the page is being viewed
                            if (isViewed)
                            {
                                // The indicator sits just before the label box (just after it in
                                // right-to-left) and is centred vertically on the box.
                                int indicatorX = RightToLeft == RightToLeft.No ? layout.X - currentlyViewedPageIndicator.Width : layout.X + textSize.Width;
                                int indicatorY = layout.Y - (currentlyViewedPageIndicator.Height - textSize.Height)/ 2;
                                e.Graphics.DrawImage(currentlyViewedPageIndicator, indicatorX, indicatorY, currentlyViewedPageIndicator.Width, currentlyViewedPageIndicator.Height);
                            }
                            // if displayed page is 'selected', draw a colored overlay
                            if (ContainsFocus)
                            {
                                if (isSelected)
                                {
                                    DrawSelection(e.Graphics, bounds, SelectionFocusIndex == i);
                                    e.Graphics.FillRectangle(selectionBrush, new Rectangle(layout, textSize));
                                    TextRenderer.DrawText(e.Graphics, number, Font, thumbnailTextBounds, selectionTextColor, thumbnailFlags);
                                }
                                else
                                {
                                    TextRenderer.DrawText(e.Graphics, number, Font, thumbnailTextBounds, textColor, thumbnailFlags);
                                }
                                if (SelectionFocusIndex == i)
                                    DrawFocusRectangle(e.Graphics, new Rectangle(layout, textSize), true);
                            }
                            else
                            {
                                TextRenderer.DrawText(e.Graphics, number, Font, thumbnailTextBounds, textColor, thumbnailFlags);
                            }
                        }
                        else
                        {
                            TextRenderer.DrawText(e.Graphics, number, Font, thumbnailTextBounds, textColor, thumbnailFlags);
                            if (ContainsFocus && SelectionFocusIndex == i)
                            {
                                Size textSize = TextRenderer.MeasureText(e.Graphics, number, Font, thumbnailTextBounds.Size, thumbnailFlags);
                                textSize = new Size(textSize.Width, textSize.Height + 3);
                                Point layout = new Point(bounds.X + (bounds.Width - textSize.Width) / 2, thumbnailTextBounds.Y - 1);
                                DrawFocusRectangle(e.Graphics, new Rectangle(layout, textSize), false);
                            }
                        }
                    }
                    // else, the thumbnail cache hasn't generated. draw 'loading'
                    else
                    {
                        // Any visible item without a loaded bitmap, including one still queued or
                        // one outside the loaded window, shows the loading text inside its
                        // thumbnail bounds.
                        TextRenderer.DrawText(e.Graphics, Resources.LoadingImage, Font, bounds, loadingTextColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
                    }
                }
            }
            #endregion
            // drag indicator
            if (DragIndicatorRect != Rectangle.Empty)
                e.Graphics.FillRectangle(Brushes.Black, DragIndicatorRect.X, DragIndicatorRect.Y - verticalScrollBar1.Value, DragIndicatorRect.Width, DragIndicatorRect.Height);
        }

        /// <summary>
        /// Raises the <see cref="E:RightToLeftChanged"/> event.
        /// </summary>
        /// <param name="e">A <seealso cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            // Right-to-left docks the scroll bar on the left, which is why GetBounds and the list
            // layout offset by its width in that direction, and right-aligns list text.
            base.OnRightToLeftChanged(e);
            if (RightToLeft == RightToLeft.Yes)
            {
                verticalScrollBar1.Dock = DockStyle.Left;
                listFlags = listFlags | TextFormatFlags.RightToLeft;
                listFlags = listFlags | TextFormatFlags.Right;
                thumbnailFlags = thumbnailFlags | TextFormatFlags.RightToLeft;
            }
            else
            {
                verticalScrollBar1.Dock = DockStyle.Right;
                listFlags = listFlags & ~TextFormatFlags.RightToLeft;
                listFlags = listFlags & ~TextFormatFlags.Right;
                thumbnailFlags = thumbnailFlags & ~TextFormatFlags.RightToLeft;
            }
        }

        /// <summary>
        /// Overrides the OnResize handler to reload thumbnails if necessary
        /// </summary>
        /// <param name="e">The resize event arguments</param>
        protected override void OnResize(EventArgs e)
        {
            // A height change resizes the viewport; a width change can change ColumnCount, so
            // thumbnail mode also recomputes the content height. Both push the new visible range,
            // but only after the first SetTreeItem and only in thumbnail mode.
            base.OnResize(e);
            if (Height != prevHeight)
            {
                ViewableArea = Height;
                if (initialized && !ListMode)
                {
                    cache.DisplayedRange = new Pair<int, int>(FirstDisplayedIndex, LastDisplayedIndex);
                }
                prevHeight = Height;
            }
            if (Width != prevWidth)
            {
                if (initialized && !ListMode)
                {
                    VirtualHeight = vertPadding + RowCount * (vertPaddingAndText + cache.ThumbnailSize.Height);
                    cache.DisplayedRange = new Pair<int, int>(FirstDisplayedIndex, LastDisplayedIndex);
                }
                prevWidth = Width;
            }
            Invalidate();
        }

        /// <summary>
        /// Overrides the OnGotFocus handler to set all the selected pages
        /// </summary>
        /// <param name="e">The focus events arguments</param>
        protected override void OnGotFocus(EventArgs e)
        {
            // The global page selection is rebuilt from selectedIndices whenever the control gains
            // focus.
            base.OnGotFocus(e);
            SetSelectedPages(true);
            Invalidate();
        }

        /// <summary>
        /// Always clears BPManager.Instance.SelectedPages; with set it refills the list from every
        /// in-range selected index whose item is a Page, in selection order.
        /// </summary>
        private void SetSelectedPages(bool set)
        {
            BPManager.Instance.SelectedPages.Clear();
            if (set)
            {
                foreach (int i in selectedIndices)
                {
                    if (i >= 0 && i < items.Count)
                    {
                        Obnevio.BatchProcessor.ComponentModel.Page page = items[i] as Obnevio.BatchProcessor.ComponentModel.Page;
                        if (page != null)
                            BPManager.Instance.SelectedPages.Add(page);
                    }
                }
            }
        }

        /// <summary>
        /// Overrides the OnLostFocus handler to clear all the existing selected pages
        /// and to invalidate in order to draw the grey selection colors instead of 
        /// the control's normal colors
        /// </summary>
        /// <param name="e">The focus events arguments</param>
        protected override void OnLostFocus(EventArgs e)
        {
            // Only the global list is cleared; selectedIndices stays intact, so regaining focus
            // restores the same pages.
            base.OnLostFocus(e);
            SetSelectedPages(false);
            Invalidate();
        }

        /// <summary>
        /// Overrides to allow for processing of directional keys and tab keys
        /// </summary>
        /// <param name="keyData">The key datas</param>
        /// <returns>false or base.IsInputKey(keyData)</returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // Returning false for the navigation keys and Return keeps them out of normal key
            // processing, so they arrive in ProcessDialogKey below.
            if ((keyData & Keys.Up) == Keys.Up
                || (keyData & Keys.Down) == Keys.Down
                || (keyData & Keys.Left) == Keys.Left
                || (keyData & Keys.Right) == Keys.Right
                || (keyData & Keys.PageUp) == Keys.PageUp
                || (keyData & Keys.PageDown) == Keys.PageDown
                || (keyData & Keys.Home) == Keys.Home
                || (keyData & Keys.End) == Keys.End
                || (keyData & Keys.Return) == Keys.Return)
            {
                return false;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Overrides OnProcessDialogKey to allow changes of selection focus by ctrl + arrows
        /// , changes of selection by ctrl + mouse, and select all by ctrl+a
        /// </summary>
        /// <param name="keyData">The keys</param>
        /// <returns>Returns whether to process the next OnDialogKeys</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Control and Shift are masked off so one comparison matches each key with or without
            // modifiers. Moving keys set the focus and mark the key handled; Shift then extends a
            // range from the anchor, no Ctrl selects the focus alone, and Ctrl moves only the
            // focus.
            bool handled = false;
            Keys nativeKeyData = keyData;
            nativeKeyData &= ~Keys.Control;
            nativeKeyData &= ~Keys.Shift;
            #region selection focus changes
            if (nativeKeyData == (Keys.Right))
            {
                // Clamped to the last item; with no items, min(-1 + 1, -1) leaves the focus at -1.
                int max = items.Count - 1;
                SetSelectionFocusIndex(Math.Min(SelectionFocusIndex + 1, max), SelectEvents.ByKeyboard);
                handled = true;
            }
            else if (nativeKeyData == Keys.Left)
            {
                // Clamped to 0, so a focus of -1 also moves to the first item.
                int min = 0;
                SetSelectionFocusIndex(Math.Max(SelectionFocusIndex - 1, min), SelectEvents.ByKeyboard);
                handled = true;
            }
            else if (nativeKeyData == Keys.Up)
            {
                // Moves up one row unless already in row 0, and never below the current column:
                // with 3 columns, focus 7 moves to 4, while focus 1 stays at 1.
                int min = 0;
                int rowJump = Math.Min(GetRow(SelectionFocusIndex) - min, 1);
                int col = GetColumn(SelectionFocusIndex);
                SetSelectionFocusIndex(Math.Max(SelectionFocusIndex - rowJump * ColumnCount, col), SelectEvents.ByKeyboard);
                handled = true;
            }
            else if (nativeKeyData == Keys.Down)
            {
                // Moves down one row unless on the last row, clamped to the last item: with 8
                // items in 3 columns, focus 5 would reach 8 and is clamped to 7.
                int max = items.Count - 1;
                int rowJump = Math.Min(GetRow(max) - GetRow(SelectionFocusIndex), 1);
                SetSelectionFocusIndex(Math.Min(SelectionFocusIndex + rowJump * ColumnCount, max), SelectEvents.ByKeyboard);
                handled = true;
            }
            else if (nativeKeyData == Keys.Home)
            {
                SetSelectionFocusIndex(0, SelectEvents.ByKeyboard);
                handled = true;
            }
            else if (nativeKeyData == Keys.End)
            {
                SetSelectionFocusIndex(items.Count - 1, SelectEvents.ByKeyboard);
                handled = true;
            }
            else if (nativeKeyData == Keys.PageUp)
            {
                int min = 0;
                // Jumps by the number of visible rows minus one (at least one), limited by the
                // rows above: visible indices 0..11 in 3 columns span rows 0..3, so focus 10 jumps
                // 3 rows to 1.
                int rowJump = Math.Min(GetRow(SelectionFocusIndex) - min, Math.Max(GetRow(LastDisplayedIndex) - GetRow(FirstDisplayedIndex), 1));
                int col = GetColumn(SelectionFocusIndex);
                SetSelectionFocusIndex(Math.Max(SelectionFocusIndex - rowJump * ColumnCount, col), SelectEvents.ByKeyboard);
                handled = true;
            }
            else if (nativeKeyData == Keys.PageDown)
            {
                int max = items.Count - 1;
                // Mirrors PageUp downward, limited by the rows left below and clamped to the last
                // item.
                int rowJump = Math.Min(GetRow(max) - GetRow(SelectionFocusIndex), Math.Max(GetRow(LastDisplayedIndex) - GetRow(FirstDisplayedIndex), 1));
                SetSelectionFocusIndex(Math.Min(SelectionFocusIndex + rowJump * ColumnCount, max), SelectEvents.ByKeyboard);
                handled = true;
            }
            #endregion selection focus changes
            #region ctrl+a - select all
            else if (nativeKeyData == Keys.A && ((keyData & Keys.Control) == Keys.Control))
            {
                // Selects every item with the focus on the last one; handled stays false, so the
                // Shift/Ctrl handling below is skipped and the base class still sees the key.
                SelectRange(0, items.Count - 1, SelectEvents.Programatic); 
            }
            #endregion
            #region enter and space key presses
            else if (nativeKeyData == Keys.Return | nativeKeyData == Keys.Space)
            {
                // Acts on the focused item: the focus change is raised again, which opens the page
                // under FastNavigation. With Ctrl it toggles the item, opening it when added;
                // without Ctrl it opens the item and adds it without clearing the rest.
                if (SelectionFocusIndex >= 0)
                {
                    SetSelectionFocusIndex(SelectionFocusIndex, SelectEvents.ByKeyboard);
                    Obnevio.BatchProcessor.ComponentModel.Page page = items[SelectionFocusIndex] as Obnevio.BatchProcessor.ComponentModel.Page;
                    if ((keyData & Keys.Control) == Keys.Control)
                    {
                        if (selectedIndices.Contains(SelectionFocusIndex))
                        {
                            selectedIndices.Remove(SelectionFocusIndex);
                            if (page != null)
                                BPManager.Instance.SelectedPages.Remove(page);
                            Invalidate();
                        }
                        else
                        {
                            ctrlOnKeyboardSelect = true;
                            SelectPageAtIndex(SelectionFocusIndex);
                            if (!selectedIndices.Contains(selectionFocusIndex))
                            {
                                selectedIndices.Add(selectionFocusIndex);
                                if (page != null)
                                {
                                    BPManager.Instance.SelectedPages.Add(page);
                                }
                            }
                            ctrlOnKeyboardSelect = false;
                        }
                    }
                    else
                    {
                        SelectPageAtIndex(SelectionFocusIndex);
                        if (!selectedIndices.Contains(selectionFocusIndex))
                        {
                            selectedIndices.Add(selectionFocusIndex);
                            if (page != null)
                            {
                                BPManager.Instance.SelectedPages.Add(page);
                            }
                        }
                    }
                }        
            }
            #endregion "enter and space key presses"
            else if (keyData == (Keys.Control | Keys.Oemtilde))
            {
                ListMode = !ListMode;
                return true;
            }
            // Shared follow-up for moving keys; the scroll at the end keeps the new focus in view.
            if (handled)
            {
                if ((keyData & Keys.Shift) == Keys.Shift)
                    SelectRange(mostRecentlySelectedIndex, SelectionFocusIndex, SelectEvents.ByKeyboard);
                else if ((keyData & Keys.Control) != Keys.Control)
                    SelectIndex(SelectionFocusIndex, true, false, SelectEvents.ByKeyboard);
                ScrollToIndex(SelectionFocusIndex);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Handles the double click event to allow user switching of 
        /// viewed pages from the thumbnails viewer
        /// </summary>
        /// <param name="e">The mouse arguments</param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Focus comes first so the global selection is republished; a double-click outside any
            // item gives -1, which SelectPageAtIndex ignores.
            base.OnMouseDoubleClick(e);
            Focus();
            if (e.Button == MouseButtons.Left)
            {
                int targetIndex = GetIndexAt(e.Location);
                SelectPageAtIndex(targetIndex);
            }
        }

        /// <summary>
        /// Asks BPManager to make the item current; every entry in items must be an ISessionItem
        /// for this cast.
        /// </summary>
        private void SelectPageAtIndex(int targetIndex)
        {
            if (targetIndex != -1)
            {
                BPManager.SelectItem((Obnevio.BatchProcessor.ISessionItem)items[targetIndex]);
            }
        }

        /// <summary>
        /// Handles the mouse down events to implement mouse selection methods like shift-click, ctrl-click, and click
        /// </summary>
        /// <param name="e">The mouse event arguments</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Clears pending click state, then handles the press. Left button: Shift selects a
            // range to the clicked item, Ctrl only records the item, and a plain click either
            // selects it alone or, if it is already selected, defers that to mouse up.
            base.OnMouseDown(e);
            ctrlOnMouseDown = -1;
            noneOnMouseDown = -1;
            Focus();
            
            int index = GetIndexAt(e.Location);
            if (index != -1)
            {
                if (e.Button == MouseButtons.Left)
                {//if leftbutton was clicked
                    if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)//if shift key was held down
                    {
                        SetSelectionFocusIndex(index, SelectEvents.ByMouse);
                        SelectRange(mostRecentlySelectedIndex, SelectionFocusIndex, SelectEvents.ByMouse);
                    }
                    else if ((Control.ModifierKeys & Keys.Control) == Keys.Control)//if ctrl key was held down
                    {
                        ctrlOnMouseDown = index;
                    }
                    else
                    {
                        SetSelectionFocusIndex(index, SelectEvents.ByMouse);
                        if (selectedIndices.Contains(SelectionFocusIndex))//if the currently selected indexes contains index that was clicked on
                        {
                            noneOnMouseDown = SelectionFocusIndex;
                        }
                        else
                        {
                            SelectIndex(SelectionFocusIndex, true, true, false, SelectEvents.ByMouse);
                        } 
                    }
                    // A DragSize of 4x4 pressed at (100, 50) gives the box (98, 48, 4, 4); moving
                    // outside it starts a drag in OnMouseMove.
                    Size mouseSize = SystemInformation.DragSize;
                    dragBoxFromMouseDown = new Rectangle(
                        new Point(e.X - (mouseSize.Width / 2), e.Y - (mouseSize.Height / 2)),
                        mouseSize);
                }
                else
                {
                    // Other buttons move the focus; an unselected item is selected according to
                    // the modifiers, while an already selected one keeps the whole selection so
                    // the context menu applies to it.
                    SetSelectionFocusIndex(index, SelectEvents.ByMouse);
                    if (!selectedIndices.Contains(index))
                    {
                        if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift) //if shift key is down
                            SelectRange(mostRecentlySelectedIndex, index, SelectEvents.ByMouse);
                        else if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                            SelectIndex(index, false, false, false, SelectEvents.ByMouse);
                        else
                            SelectIndex(index, true, true, false, SelectEvents.ByMouse);
                    }
                }
            }
        }

        /// <summary>
        /// Implements shift-click and ctrl-click behavior which deal with toggling and
        /// selections.
        /// </summary>
        /// <param name="e">The mouse event arguments</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Left release ends the pending drag and finishes the deferred click: a Ctrl press
            // toggles its item (removing it keeps the focus there), and a plain press on a
            // selected item now makes it the only selection.
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                dragBoxFromMouseDown = Rectangle.Empty;
                if (ctrlOnMouseDown != -1)
                {
                    // if we clicked on an unselected item, select it.
                    SetSelectionFocusIndex(ctrlOnMouseDown, SelectEvents.ByMouse);
                    if (selectedIndices.Contains(ctrlOnMouseDown))  //if the index is already selected
                    {
                        selectedIndices.Remove(ctrlOnMouseDown);
                        Obnevio.BatchProcessor.ComponentModel.Page page = items[ctrlOnMouseDown] as Obnevio.BatchProcessor.ComponentModel.Page;
                        if (page != null)
                            BPManager.Instance.SelectedPages.Remove(page);
                        Invalidate();
                    }
                    else
                    {
                        SelectIndex(SelectionFocusIndex, false, true, false, SelectEvents.ByMouse);
                    }
                }
                else if (noneOnMouseDown != -1)
                {
                    SelectIndex(noneOnMouseDown, true, true, false, SelectEvents.ByMouse);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Right release shows a context menu from the first source that applies: the
                // designer of the clicked item, the designer of the focused item (CurrentPage is
                // focus + 1, hence the 1..Count check), the current page designer, then the
                // default menu.
                int index = GetIndexAt(e.Location);
                if (index >= 0 && index < items.Count && items[index] != null)
                {
                    BPItemDesigner designer = BPItemDesigner.CreateItemDesigner((Obnevio.BatchProcessor.ISessionItem)items[index]);
                    designer.ShowContextMenu(this, e.Location);
                }
                else if(CurrentPage > 0 && CurrentPage <= items.Count)
                {
                    BPItemDesigner designer = BPItemDesigner.CreateItemDesigner((Obnevio.BatchProcessor.ISessionItem)items[CurrentPage - 1]);
                    designer.ShowContextMenu(this, e.Location);
                }
                else if (BPManager.Instance.CurrentPageDesigner != null)
                    BPManager.Instance.CurrentPageDesigner.ShowContextMenu(this, e.Location);
                else if(this.DefaultContextMenu != null)
                {
                    this.DefaultContextMenu.Show(this, e.Location);
                }

            }
        }
        #region drag and drop

        /// <summary>
        /// Implements a drag and drop start action for reordering the page items
        /// </summary>
        /// <param name="e">The mouse event arguments</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Leaving the drag box starts a drag. A pending Ctrl press is first turned into a
            // selection so the pressed item travels too.
            base.OnMouseMove(e);

            if (dragBoxFromMouseDown != Rectangle.Empty && !dragBoxFromMouseDown.Contains(e.X, e.Y))
            {
                // remove click-related selection
                dragBoxFromMouseDown = Rectangle.Empty;
                if (ctrlOnMouseDown != -1)
                {
                    SetSelectionFocusIndex(ctrlOnMouseDown, SelectEvents.ByMouse);
                    SelectIndex(ctrlOnMouseDown, false, true, false, SelectEvents.ByMouse);
                }

                // start drag and drop
                try
                {
                    System.Windows.Forms.DataObject data = new System.Windows.Forms.DataObject();
                    // Items are packed in index order, so a drop keeps their relative order
                    // whatever order they were selected in.
                    List<int> sortedSelectedIndices = new List<int>(selectedIndices);
                    sortedSelectedIndices.Sort();
                    Obnevio.BatchProcessor.IImageItem[] selectedItems = new Obnevio.BatchProcessor.IImageItem[selectedIndices.Count];
                    for (int i = 0; i < selectedItems.Length; i++)
                    {
                        selectedItems[i] = items[sortedSelectedIndices[i]];
                    }
                    data.SetData(typeof(Obnevio.BatchProcessor.IImageItem[]), selectedItems);
                    // DoDragDrop blocks until the drop ends, and a drop onto this same control
                    // runs OnDragDrop during this call.
                    DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // when attempting to drag an item thats not a page it throws an exception
                }
            }
        }

        /// <summary>
        /// Zooms thumbnail viewer in when mouse wheel is forwards.
        /// Zooms thumbnail viewer out when mouse wheel is backwards.
        /// </summary>
        /// <param name="direction">Forwards is 1, backwards is -1</param>
        protected virtual void Zoom(int direction)
        {
            // Stops the active cache's work, switches to the cache two sizes up or down (creating
            // it if needed), moves the ThumbnailLoaded handler so only the active cache repaints,
            // reloads the current item and restarts that cache's timer. Only the sign of direction
            // matters, so a wheel delta of 120 zooms in.
            if(CanZoom(direction))
            {
                cache.Interrupt();
                if (direction > 0)
                {
                    #region zoom in
                    currentCacheSize += 2;
                    if (!caches.ContainsKey(currentCacheSize))
                    {
                        ThumbnailCache newCache = new ThumbnailCache(currentCacheSize);
                        caches.Add(newCache.Size, newCache);
                    }
                    this.SuspendLayout();
                    cache.ThumbnailLoaded -= Cache_ThumbnailLoaded;
                    cache = caches[currentCacheSize];
                    cache.ThumbnailLoaded += Cache_ThumbnailLoaded;
                    // A refresh reload keeps the other-size caches, recomputes the content height
                    // for the new thumbnail size, scrolls to the top and restores the current
                    // selection.
                    SetTreeItem(item,true);
                    cache.RestartTimer();
                    this.ResumeLayout();
                    #endregion
                }
                else if (direction < 0)
                {
                    #region zoom out
                    currentCacheSize -= 2;
                    if (!caches.ContainsKey(currentCacheSize))
                    {
                        ThumbnailCache newCache = new ThumbnailCache(currentCacheSize);
                        caches.Add(newCache.Size, newCache);
                    }
                    this.SuspendLayout();
                    cache.ThumbnailLoaded -= Cache_ThumbnailLoaded;
                    cache = caches[currentCacheSize];
                    cache.ThumbnailLoaded += Cache_ThumbnailLoaded;
                    SetTreeItem(item, true);
                    cache.RestartTimer();
                    this.ResumeLayout();
                    #endregion
                }
            }
        }

        /// <summary>
        /// Tells whether the thumbnail viewer can zoom when mouse wheel is forwards.
        /// Tells whether the thumbnail viewer can zoom when mouse wheel is backwards.
        /// </summary>
        /// <param name="direction">Forwards is 1, backwards is -1</param>
        protected virtual bool CanZoom(int direction)
        {
            // Limits match the cache's minimum and maximum sizes: at 22 zooming in is allowed and
            // reaches 24, at 24 it is refused.
            if (direction > 0 && currentCacheSize < 24)
                return true;
            else if (direction < 0 && currentCacheSize > 8)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Ctrl + MouseWheel controls the zooming
        /// while MouseWheel controls the scrolling
        /// </summary>
        /// <param name="e">The mouse event arguments</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Ctrl plus wheel zooms only in thumbnail mode; in list mode it scrolls like a plain
            // wheel.
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control && !ListMode)
            {
                Zoom(e.Delta);
                return;
            }
            if (verticalScrollBar1.Visible)
            {
                // Scrolls by the negated delta when the bar can still move that way and marks the
                // event handled; at either end the event goes to the base class instead. WinForms
                // delivers wheel events as HandledMouseEventArgs, which the cast relies on.
                if ((e.Delta < 0 && verticalScrollBar1.CanScroll(false)) || (e.Delta > 0 && verticalScrollBar1.CanScroll(true)))
                {
                    verticalScrollBar1.Scroll(-e.Delta);
                    ((HandledMouseEventArgs)e).Handled = true;
                    return;
                }
                else
                {
                    base.OnMouseWheel(e);
                    return;
                }
            }
            else
                base.OnMouseWheel(e);
        }

        /// <summary>
        /// Indicator of where a drag/drop released items will go
        /// </summary>
        protected Rectangle DragIndicatorRect
        {
            // Repaints only when the rectangle changes, because OnDragOver sets it on every
            // drag-over event.
            get { return dragIndicatorRect; }
            set 
            {
                if (dragIndicatorRect != value)
                {
                    dragIndicatorRect = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Handles the dragging being over the control by
        /// calculating if and where the items should be dropped
        /// </summary>
        /// <param name="e">The drag event arguments</param>
        protected override void OnDragOver(DragEventArgs e)
        {
            // Accepts only image item arrays. Ctrl alone gives Copy, anything else Move.
            // dragDropIndex is reset before GetDragRect recomputes it from content coordinates,
            // then the edge bands auto-scroll.
            if (e.Data.GetDataPresent(typeof(Obnevio.BatchProcessor.IImageItem[])))
            {
                if (Control.ModifierKeys == Keys.Control)
                    e.Effect = DragDropEffects.Copy;
                else
                    e.Effect = DragDropEffects.Move;
                dragDropIndex = -1;
                Point p = this.PointToClient(new Point(e.X, e.Y));
                DragIndicatorRect = GetDragRect(new Point(p.X, p.Y + verticalScrollBar1.Value));
                // The bands use strict comparisons, so exactly y = 20 or y = 40 (and the matching
                // bottom values) scroll nothing.
                if (p.Y > 0 && p.Y < 20)
                {
                    verticalScrollBar1.Scroll(-3 * scrollSpeed);
                }
                else if (p.Y > 20 && p.Y < 40)
                {
                    verticalScrollBar1.Scroll(-1 * scrollSpeed);
                }
                else if (p.Y > Height - 20 && p.Y < Height)
                {
                    verticalScrollBar1.Scroll(3 * scrollSpeed);
                }
                else if (p.Y > Height - 40 && p.Y < Height - 20)
                {
                    verticalScrollBar1.Scroll(1 * scrollSpeed);
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Handles the cancelled dragging by removing the drag indicator
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            DragIndicatorRect = Rectangle.Empty;
        }

        /// <summary>
        /// Handles the dropping of items into the thumbnmails display
        /// </summary>
        /// <param name="e">The drag event arguments</param>
        protected override void OnDragDrop(DragEventArgs e)
        {
            // The indicator is removed on any drop; items are moved only when the last drag-over
            // found an insertion index.
            base.OnDragDrop(e);
            DragIndicatorRect = Rectangle.Empty;
            if (e.Data.GetDataPresent(typeof(Obnevio.BatchProcessor.IImageItem[])) && dragDropIndex != -1)
            {
                // gets the point where it was dropped
                Obnevio.BatchProcessor.IImageItem[] droppedItems = (Obnevio.BatchProcessor.IImageItem[])e.Data.GetData(typeof(Obnevio.BatchProcessor.IImageItem[]));
                // The property viewer keeps the focus here when it shows the item the move selects.
                PropertyViewer propertyViewer = BPManager.Instance.PropertyViewer as PropertyViewer;
                if (propertyViewer != null)
                {
                    propertyViewer.LastSetItemCallDueToPageDrop = true;
                }
                Move(dragDropIndex, droppedItems);
            }
        }
        /// <summary>
        /// Finds the index at the specified point and which part of the rectangle the index is closest to
        /// </summary>
        /// <param name="p">The point being hovered over</param>
        /// <returns>The rectangle to be highlighted</returns>
        private Rectangle GetDragRect(Point p)
        {
            // Turns a content-coordinate point into the insertion index and the indicator
            // rectangle. It takes the first X boundary at or past the point (the mirrored
            // comparison in right-to-left) and the first Y boundary at or below it; a point past
            // the last boundary returns Rectangle.Empty.
            Pair<int[], int[]> zones = DropZones;
            int x = -1;
            if (RightToLeft == RightToLeft.No)
            {
                for (int i = 0; i < zones.First.Length; i++)
                {
                    if (p.X <= zones.First[i] && x == -1)
                    {
                        x = i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < zones.First.Length; i++)
                {
                    if (p.X >= zones.First[i] && x == -1)
                    {
                        x = i;
                    }
                }
            }
            int y = -1;
            for (int i = 0; i < zones.Second.Length; i++)
            {
                if (p.Y <= zones.Second[i] && y == -1)
                {
                    y = i;
                }
            }
            if (ListMode)
            {
                if (y == -1)
                    return Rectangle.Empty;
                // The line is drawn half a row above the boundary, at the top of the row being
                // inserted before; with 18-pixel rows the first boundary 14 gives y = 5. The last
                // slot draws at the bottom of the list.
                int drawtopline = zones.Second[y] - (int)Math.Ceiling(listItemHeight / 2.0);
                if (y == zones.Second.Length - 1)
                    drawtopline = zones.Second[y];
                int imgPadding = 20;
                int vertScrollbarSize = verticalScrollBar1.Visible ? verticalScrollBar1.Width : 0;
                Size maxSize = new Size(Width - vertScrollbarSize - imgPadding, listItemHeight);
                Size textSize = TextRenderer.MeasureText(string.Format(Resources.Page, y + 1), Font, maxSize, listFlags);
                int textWidth = textSize.Width;
                dragDropIndex = y;
                return new Rectangle(RightToLeft == RightToLeft.No ? imgPadding : Width - imgPadding - textWidth, drawtopline, textWidth, 1);
            }
            else
            {
                if (y == -1 || x == -1)
                    return Rectangle.Empty;
                // A point past the end of the last row snaps to just after the last item: 7 items
                // in 3 columns with y 2 and x 3 gives 9, so x becomes GetColumn(6) + 1 = 1 and the
                // index is 7, an append.
                if (y * ColumnCount + x > items.Count)
                    x = GetColumn(items.Count - 1) + 1;
                dragDropIndex = y * ColumnCount + x;
                int y1;
                if (y == 0)
                    y1 = vertPadding;
                else
                    y1 = zones.Second[y - 1] + vertPadding / 2;
                // The 2-pixel bar sits in the gap before column x: 13 pixels in for column 0,
                // otherwise half a thumbnail and half a gap past the previous boundary, so at size
                // 8 column 1 gets 61 + 35 + 13 - 1 = 108, between 96 and 122.
                int x1;
                if (RightToLeft == RightToLeft.No)
                {
                    if (x == 0)
                        x1 = horzPadding / 2;
                    else
                        x1 = zones.First[x - 1] + cache.ThumbnailSize.Width / 2 + horzPadding / 2 - 1;
                }
                else
                {
                    if (x == 0)
                        x1 = Width - (horzPadding / 2);
                    else
                        x1 = zones.First[x - 1] - cache.ThumbnailSize.Width / 2 - horzPadding / 2 - 1;
                }
                return new Rectangle(x1, y1, 2, cache.ThumbnailSize.Height);
            }
        }
        /// <summary>
        /// The X and Y positions of the drop zones.
        /// </summary>
        protected Pair<int[], int[]> DropZones
        {
            // Thumbnail X boundaries fall at each column's centre, 61, 157, ... at size 8, with
            // the usable width as a catch-all last entry. Y boundaries fall half a gap below each
            // row, 153 then every 140 pixels, with the last row reaching the content height. No
            // items means no Y boundaries.
            get
            {
                if (ListMode)
                {
                    // List boundaries lie at each row's middle, starting at half a row plus the
                    // 5-pixel top margin (14 for 18-pixel rows); the extra last entry, the content
                    // height, allows a drop after the last item.
                    int[] dropY = new int[RowCount + 1];
                    for (int i = 0; i < dropY.Length; i++)
                    {
                        if (i == 0)
                            dropY[i] = listItemHeight / 2 + 5;
                        else if (i == dropY.Length - 1)
                            dropY[i] = VirtualHeight;
                        else
                            dropY[i] = listItemHeight + dropY[i - 1];
                    }
                    return new Pair<int[], int[]>(new int[0], dropY);
                }
                else
                {
                    int[] dropX = new int[ColumnCount + 1];
                    for (int i = 0; i < dropX.Length; i++)
                    {
                        if (i == 0)
                            dropX[i] = horzPadding + cache.ThumbnailSize.Width / 2;
                        else if (i == dropX.Length - 1)
                            dropX[i] = Width - (verticalScrollBar1.Visible ? verticalScrollBar1.Width : 0);
                        else
                            dropX[i] = horzPadding + cache.ThumbnailSize.Width + dropX[i - 1];
                    }
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        for (int i = 0; i < dropX.Length; i++)
                        {
                            dropX[i] = Width - dropX[i];
                        }
                    }
                    int[] dropY = new int[RowCount];
                    for (int i = 0; i < dropY.Length; i++)
                    {
                        if (i == 0)
                            dropY[i] = (vertPadding + cache.ThumbnailSize.Height + textZoneHeight) + vertPadding / 2;
                        else if (i == dropY.Length - 1)
                            dropY[i] = VirtualHeight;
                        else
                            dropY[i] = (vertPadding / 2) + (cache.ThumbnailSize.Height + textZoneHeight) + (vertPadding / 2) + dropY[i - 1];
                    }
                    return new Pair<int[], int[]>(dropX, dropY);
                }
            }
        }
        #endregion
        #endregion

        #region ITreeItemView Members
        /// <summary>
        /// Sets and gets the object to be viewed
        /// </summary>
        [Browsable(false)]
        public object TreeItem
        {
            // The setter always queues SetTreeItem through BeginInvoke, so it can be called from
            // any thread, but the getter returns the old item until the queued call runs.
            get { return item; }
            set 
            {
                if (setTreeItemDelegate == null)
                    setTreeItemDelegate = SetTreeItem;
                BeginInvoke(setTreeItemDelegate, value);
            }
        }
        #endregion

        #region IThumbnailViewer Members
        /// <summary>
        /// Zooms out
        /// </summary>
        public void ZoomOut()
        {
            Zoom(-1);
        }
        /// <summary>
        /// Indicates if the viewer can zoom out
        /// </summary>
        /// <returns>true if it is possible to Zoom out</returns>
        public bool CanZoomOut()
        {
            return CanZoom(-1);
        }
        /// <summary>
        /// Zooms in
        /// </summary>
        public void ZoomIn()
        {
            Zoom(1);
        }
        /// <summary>
        /// Indicates if the viewer can zoom in
        /// </summary>
        /// <returns>true if it is possible to Zoom in</returns>
        public bool CanZoomIn()
        {
            return CanZoom(1);
        }
        /// <summary>
        /// Toggles the viewer between list mode and icon mode
        /// </summary>
        public void ToggleViewMode()
        {
            ListMode = !ListMode;
        }
        /// <summary>
        /// indicates whether the viewer is currently viewing a list
        /// </summary>
        public bool IsList
        {
            get { return listMode; }
        }
        /// <summary>
        /// Sets and gets a value indicating whether the viewer will
        /// change the selected page as the selection focus changes
        /// </summary>
        public bool FastNavigation
        {
            get { return fastNavigation; }
            set { fastNavigation = value; }
        }
        /// <summary>
        /// The thumbnail at the SelectionFocusIndex
        /// </summary>
        public IImageItem CurrentImage
        {
            get
            {
                if (SelectionFocusIndex >= 0 && SelectionFocusIndex <= items.Count - 1)
                    return items[SelectionFocusIndex];
                return null;
            }
        }
        /// <summary>
        /// Indicates if the tree item being viewed is a composite item
        /// </summary>
        public bool CompositeItem
        {
            get { return item is Obnevio.BatchProcessor.ICompositeImageItem; }
        }
        /// <summary>
        /// The rendered size of the current thumbnail
        /// </summary>
        public int ThumbnailSize
        {
            // Reports the zoom level (8 to 24), not a pixel size.
            get { return currentCacheSize; }
        }
        /// <summary>
        /// The page that has been selected or was last selected
        /// </summary>
        public int CurrentPage
        {
            // One-based number of the focused item; 0 when there is no focus.
            get { return SelectionFocusIndex + 1; }
        }
        /// <summary>
        /// The pages that have been selected
        /// </summary>
        public int[] SelectedImages
        {
            // Returns a copy, so callers cannot change the selection through it.
            get { return selectedIndices.ToArray(); }
        }
        /// <summary>
        /// Retrieves the thumbnail at the index i
        /// </summary>
        /// <param name="page">The index of the page</param>
        /// <returns>The thumbnail at the index i</returns>
        public IImageItem this[int page]
        {
            get
            {
                if (page < 0 || page > items.Count - 1)
                {
                    throw new ArgumentOutOfRangeException("page");
                }
                return items[page];
            }
        }
        #endregion

        /// <summary>
        /// Sets the Tree Item the view is displaying
        /// </summary>
        /// <param name="value">The new value of the tree item</param>
        private void SetTreeItem(object value)
        {
            SetTreeItem(value, false);
        }
        /// <summary>
        /// Sets the Tree Item the view is displaying
        /// </summary>
        /// <param name="value">The new tree node</param>
        /// <param name="refresh">Indicates whether to refresh the thumbnail viewer or not</param>
        private void SetTreeItem(object value, bool refresh)
        {
            // Runs when the item changes or a refresh is requested. It saves the old item's focus
            // and selected pages as ThumbnailKey values, refills items, reloads the cache, resets
            // the content height and scroll, then restores this item's saved selection or selects
            // the first page.
            if (item != value | refresh)
            {
                // Starts with every selected index and loses each one that was saved as an
                // in-range page, leaving only indices beyond the old item count; after a refresh
                // those that now fall inside items are appended to the saved list.
                List<int> removedSelectedIndices = new List<int>(selectedIndices);
                // get all the keys and the selected images of the previous document
                if (item is Obnevio.BatchProcessor.IImageItem
                    || item is Obnevio.BatchProcessor.ICompositeImageItem)
                {
                    string previousKey = ((Obnevio.BatchProcessor.ISessionItem)item).Key;
                    // The focus is stored as its item's ThumbnailKey, or null when there is no
                    // valid focus.
                    string selectionFocusPage = 
                            this.selectionFocusIndex >= 0 && selectionFocusIndex < items.Count
                                    ? items[selectionFocusIndex].ThumbnailKey
                                    : null;
                    selectionFocusByDocument[previousKey] = selectionFocusPage;
                    // rev -> rev num
                    selectedImagesByDocument[previousKey] = new List<string>();
                    foreach (int i in selectedIndices)
                    {
                        if (i >= 0 && i < items.Count)
                        {
                            selectedImagesByDocument[previousKey].Add(items[i].ThumbnailKey);
                            removedSelectedIndices.Remove(i);
                        }
                    }
                }

                item = value;
                items.Clear();
                selectedIndices.Clear();
                // put the contents of the associated image item into the control
                if(item is Obnevio.BatchProcessor.ICompositeImageItem)
                {
                    foreach(Obnevio.BatchProcessor.IImageItem page in ((Obnevio.BatchProcessor.ICompositeImageItem)item).Images)
                    {
                        items.Add(page);
                    }
                }
                else if (item is Obnevio.BatchProcessor.IImageItem)
                {
                    items.Add((Obnevio.BatchProcessor.IImageItem)item);
                }
                if (refresh == true)
                {
                    // add the previously selected pages to the new indexes
                    try
                    {
                        foreach (int i in removedSelectedIndices)
                        {
                            if (i >= 0 && i < items.Count)
                            {
                                selectedImagesByDocument[((Obnevio.BatchProcessor.ISessionItem)this.item).Key].Add(items[i].ThumbnailKey);
                            }
                        }
                    }
                    catch
                    {
                        // nothing to do here. sometimes it throw an exception for no reason that seemed specific to this code
                        // (this section will remove an item from a list when it is not in that list).
                    }
                }
                // SetThumbnails empties the cache's ranges, so nothing loads until the displayed
                // range is assigned below.
                cache.SetThumbnails(items);
                // A different item makes the other sizes' bitmaps useless, so every cache except
                // the active one is cleared, disposed (deleting its files) and dropped.
                if (!refresh)
                {
                    foreach (ThumbnailCache cache in caches.Values)
                    {
                        // don't clear the current cache, you'll be disposing it and creating exceptions for rendering code
                        if (cache != this.cache)
                        {
                            cache.Clear();
                            cache.Dispose();
                        }
                    }
                    caches.Clear();
                    caches.Add(cache.Size, cache);
                }
                if (ListMode)
                {
                    VirtualHeight = items.Count * listItemHeight + 5;
                    // From here on OnResize and scrolling push visible ranges to the cache.
                    initialized = true;
                    verticalScrollBar1.ScrollTo(0);
                    cache.DisplayedRange = new Pair<int, int>(-1, -1);
                }
                else
                {
                    VirtualHeight = vertPadding + RowCount * (vertPaddingAndText + cache.ThumbnailSize.Height);
                    initialized = true;
                    verticalScrollBar1.ScrollTo(0);
                    cache.DisplayedRange = new Pair<int, int>(FirstDisplayedIndex, LastDisplayedIndex);
                }
                // reselect all of this document's previously selected pages
                string key = ((Obnevio.BatchProcessor.ISessionItem)this.item).Key;
                if (this.selectedImagesByDocument.ContainsKey(key)
                 && this.selectedImagesByDocument[key] != null
                 && this.selectedImagesByDocument[key].Count > 0)
                {
                    // Each page whose key was saved is added non-exclusively, with the last match
                    // becoming the anchor; a page matching the saved focus key sets the focus
                    // field directly without raising the change event.
                    bool selected = false;
                    for (int i = 0; i < this.items.Count; i++)
                    {
                        if (selectedImagesByDocument[key].Contains(items[i].ThumbnailKey))
                        {
                            SelectIndex(i, false, true, false, SelectEvents.Programatic);
                            selected = true;
                        }
                        // A selection may be saved for the key without a focus stored with it.
                        if (selectionFocusByDocument.ContainsKey(key) && selectionFocusByDocument[key] == items[i].ThumbnailKey)
                        {
                            this.selectionFocusIndex = i;
                        }
                        else
                        {
                            this.Invalidate();
                        }
                    }
                    // if there is no selected pages and there is a selection focus, set the selection focus and scroll to it
                    if (!selected && this.SelectionFocusIndex >= 0)
                    {
                        if (this.selectionFocusIndex >= items.Count)
                        {
                            this.selectionFocusIndex = items.Count - 1;
                        }
                        SelectIndex(this.selectionFocusIndex, true, false, SelectEvents.Programatic);
                        ScrollToIndex(this.selectionFocusIndex);
                    }
                }
                else
                {
                    // select the first page and scroll to top
                    if (items.Count > 0)
                    {
                        SetSelectionFocusIndex(0, SelectEvents.Programatic);
                        SelectIndex(SelectionFocusIndex, true, true, false, SelectEvents.Programatic);
                    }
                    else
                    {
                        this.Invalidate();
                    }
                }
            }
        }


        #region methods
        /// <summary>
        /// Raised on the cache's timer thread, so the repaint is queued onto the UI thread.
        /// </summary>
        private void Cache_ThumbnailLoaded(object sender, EventArgs<IImageItem> e)
        {
            BeginInvoke(new InvalidateDelegate(Invalidate));
        }

        private void VerticalScrollBar_Scrolled(object sender, ScrollEventArgs e)
        {
            // With no items the last index is -1, so no range is pushed; only thumbnail mode needs
            // the range, as the list draws no images.
            if (initialized && !ListMode && FirstDisplayedIndex <= LastDisplayedIndex)
            {
                cache.DisplayedRange = new Pair<int, int>(FirstDisplayedIndex, LastDisplayedIndex);
            }
            Invalidate();
        }

        private void verticalScrollBar1_VisibleChanged(object sender, EventArgs e)
        {
            // When all content fits the bar hides, and the offset is reset so the content is not
            // left scrolled out of view.
            if (!verticalScrollBar1.Visible)
            {
                verticalScrollBar1.ScrollTo(0);
            }
            Invalidate();
        }
        /// <summary>
        /// Scrolls the least needed to show an item with its whitespace. At size 8 with a 266-pixel
        /// viewport and 3 columns, index 9 spans 446..536, so it scrolls to 536 + 50 - 266 = 320.
        /// Negative indices go to the top and indices past the end go to the bottom.
        /// </summary>
        private void ScrollToIndex(int index)
        {
            if (index < 0)
            {
                verticalScrollBar1.ScrollTo(0);
                return;
            }
            else if (index > items.Count - 1)
            {
                verticalScrollBar1.ScrollTo(verticalScrollBar1.MaximumScrollValue);
                return;
            }
            Rectangle bounds = GetBounds(index);
            int whiteSpaceTop = GetWhitespace(true);
            int whiteSpaceBottom = GetWhitespace(false);
            bool offBottomScreen = bounds.Bottom + whiteSpaceBottom > verticalScrollBar1.Value + ViewableArea;
            bool offTopScreen = bounds.Top - whiteSpaceTop < verticalScrollBar1.Value;
            if (index > LastDisplayedIndex || offBottomScreen)
                verticalScrollBar1.ScrollTo(bounds.Bottom + whiteSpaceBottom - ViewableArea);
            else if (index < FirstDisplayedIndex || offTopScreen)
                verticalScrollBar1.ScrollTo(bounds.Top - whiteSpaceTop);
        }

        /// <summary>
        /// Margin kept around an item when scrolling to it. Thumbnails use full padding when a
        /// padded row fits and 4 when only the image and label fit; otherwise the top value goes
        /// negative, so at size 24 (266-pixel thumbnails) in a 266-pixel view it is 266 - (266 + 24
        /// + 2) = -26.
        /// </summary>
        private int GetWhitespace(bool top)
        {
            bool enoughRoomForFullWhitespace = vertPadding + cache.ThumbnailSize.Height + vertPaddingAndText <= ViewableArea;
            bool enoughRoomForMinWhitespace = (cache.ThumbnailSize.Height + textZoneHeight) <= ViewableArea;
            if (top)
            {
                if (ListMode)
                    return 0;
                if (enoughRoomForFullWhitespace)
                    return vertPadding;
                if (enoughRoomForMinWhitespace)
                    return 4;
                return ViewableArea - (cache.ThumbnailSize.Height + textZoneHeight + 2);
            }
            else
            {
                if (ListMode)
                    return listModeItemSpacing;
                if (enoughRoomForFullWhitespace)
                    return vertPaddingAndText;
                return vertPadding;
            }
        }

        /// <summary>
        /// Moves the given items to the insertion point, also in the current document
        /// </summary>
        /// <param name="insertionPoint">The index to insert the items at</param>
        /// <param name="itemsToMove">The items to move</param>
        public void Move(int insertionPoint, Obnevio.BatchProcessor.IImageItem[] itemsToMove)
        {
            // Inserts copies first, then removes the originals, mirroring both steps in the
            // document only when it is both the manager's current item and the one shown. A valid
            // focus is required, since its item is looked up before the edit.
            Obnevio.BatchProcessor.ComponentModel.Document doc = BPManager.Instance.CurrentItem as Obnevio.BatchProcessor.ComponentModel.Document;
            bool updateDocument = doc != null && (object)doc == item;
            List<int> oldIndices = new List<int>();
            for (int i = 0; i < itemsToMove.Length; i++)
            {
                int oldIndex = items.IndexOf(itemsToMove[i]);
                // Originals at or after the insertion point are shifted by the insertion: moving D
                // in A B C D E to 1 turns old index 3 into 4, giving A D B C D E, and removing 4
                // leaves A D B C E.
                if (oldIndex >= insertionPoint)
                    oldIndex += itemsToMove.Length;
                oldIndices.Add(oldIndex);
            }
            IImageItem focusItem = items[selectionFocusIndex];
            items.InsertRange(insertionPoint, itemsToMove);
            if (updateDocument)
                doc.InsertImageRange(insertionPoint, itemsToMove);
            oldIndices.Sort();
            // Removal runs from the highest index down so each removal leaves the smaller indices
            // still to be removed in place.
            for (int i = oldIndices.Count - 1; i >= 0; i--)
            {
                items.RemoveAt(oldIndices[i]);
                if (updateDocument)
                    doc.RemoveAt(oldIndices[i]);
            }
            // The focus follows its item, and the moved items become the selection.
            selectionFocusIndex = items.IndexOf(focusItem);
            selectedIndices.Clear();
            for (int i = 0; i < itemsToMove.Length; i++)
            {
                selectedIndices.Add(items.IndexOf(itemsToMove[i]));
            }
            // Positions changed, so the cache is given the new order and the visible range is
            // queued again from scratch.
            cache.SetThumbnails(items);
            cache.DisplayedRange = new Pair<int, int>(FirstDisplayedIndex, LastDisplayedIndex);
            Invalidate();
        }

        /// <summary>
        /// Reloads the viewed item if it is the current item
        /// </summary>
        public void UpdateItem()
        {
            // Only reloads when the viewed item is BPManager's current item.
            if (item == (object)BPManager.Instance.CurrentItem)
            {
                SetTreeItem(item, true);
            }
        }

        /// <summary>
        /// Programmatically selects the page in the thumbnail viewer
        /// determined to contain the ISessionItem required.
        /// </summary>
        /// <param name="page"></param>
        public void Select(Obnevio.BatchProcessor.ComponentModel.Page page)
        {
            InternalSelectPage(page);
        }

        /// <summary>
        /// Selects the page in the thumbnail viewer. The thumbnail selected is determined
        /// by checking if the ISessionItem is null or not, and whether the item selected
        /// exists in the current thumbnails display.
        /// </summary>
        /// <param name="page">The page to select</param>
        private void InternalSelectPage(Obnevio.BatchProcessor.ComponentModel.Page page)
        {
            // Calls from other threads are re-queued on the UI thread. It only acts when the
            // viewed item is a Document that owns the page; a count mismatch triggers a reload
            // first, and the selection is exclusive unless a Ctrl keyboard selection is in
            // progress.
            if (InvokeRequired)
            {
                BeginInvoke(new SelectPageDelegate(InternalSelectPage),new object[] {page});
                return;
            }
            Obnevio.BatchProcessor.ComponentModel.Document doc = item as Obnevio.BatchProcessor.ComponentModel.Document;
            if (doc != null && doc == page.Parent)
            {
                int index = doc.IndexOf(page);
                if (doc.Count != items.Count)
                {
                    SetTreeItem(doc, true);
                }
                if (index != -1)
                {
                    SelectIndex(index, !ctrlOnKeyboardSelect, false, SelectEvents.Programatic);
                }
            }
        }

        public void AddPage(Obnevio.BatchProcessor.IImageItem scannedPage)
        {
            // Always queued, even on the UI thread, so the page is added after the current message
            // finishes.
            BeginInvoke(new ImageItemDelegate(InternalAddScannedPage), new object[] { scannedPage });
        }

        private void InternalAddScannedPage(Obnevio.BatchProcessor.IImageItem scannedPage)
        {
            // A page already present is ignored. Otherwise it is appended and queued; the cache
            // only loads it if its index falls in the loaded window, and the range push here can
            // extend that window.
            if (!items.Contains(scannedPage))
            {
                items.Add(scannedPage);
                cache.AddThumbnail(scannedPage);
                if (ListMode)
                {
                    VirtualHeight = items.Count * listItemHeight + 5;
                }
                else
                {
                    VirtualHeight = vertPadding + RowCount * (vertPaddingAndText + cache.ThumbnailSize.Height);
                }
                cache.DisplayedRange = new Pair<int, int>(FirstDisplayedIndex, LastDisplayedIndex);
            }
        }

        /// <summary>
        /// Called to regenerate a thumbnail, i.e. note that a page has been deleted
        /// </summary>
        /// <param name="pageItem">The page item to regenerate thumbnail</param>
        public void UpdatePage(Obnevio.BatchProcessor.IImageItem pageItem)
        {
            // Every size's cache, the active one included, releases the page's bitmap and file and
            // queues it again with priority 1, while range loading uses priority 10.
            if (pageItem != null)
            {
                cache.RegenerateThumbnail(pageItem);                    // get new cache filename & regenerate thumbnail
                foreach (ThumbnailCache cache in caches.Values)
                {
                    cache.RegenerateThumbnail(pageItem);
                }
                Invalidate();
            }
        }
        #endregion

        #region IBackendItemNotifications Members

        void IBackendItemNotifications.OnIsVisibleChanged(bool isVisible)
        {
            UpdatePausedState();
        }
        void IBackendItemNotifications.OnIsActiveChanged(bool isActive)
        {
            UpdatePausedState();
        }
        /// <summary>
        /// The pause flag is static, so it covers every cache of every instance. It is set when the
        /// control is hidden, inactive or paused; clearing it restarts only the active cache's
        /// timer, which had stopped itself.
        /// </summary>
        private void UpdatePausedState()
        {
            bool isVisible = BPManager.Instance.MainForm.IsVisible(this);
            bool isActive = BPManager.Instance.MainForm.IsActive(this);
            if (!isVisible || !isActive || paused)
            {
                if (!ThumbnailCache.pauseThumbnailGeneration)
                {
                    ThumbnailCache.pauseThumbnailGeneration = true;
                }
            }
            else
            {
                if (ThumbnailCache.pauseThumbnailGeneration)
                {
                    ThumbnailCache.pauseThumbnailGeneration = false;
                    cache.RestartTimer();
                }
            }
        }
        #endregion

        #region pausing update timer
        /// <summary>
        /// Pause updating the viewer
        /// </summary>
        public void Pause()
        {
            // Called by the ListMode setter as well as directly; the paused field keeps generation
            // stopped even while the control is visible and active.
            paused = true;
            UpdatePausedState();
        }
        /// <summary>
        /// Resume updating the viewer
        /// </summary>
        public void Resume()
        {
            paused = false;
            UpdatePausedState();
        }
        #endregion

        #region ThumbnailCache functions
        /// <summary>
        /// Holds the items for one thumbnail size, keeps bitmaps for a window around the displayed
        /// range, and generates missing ones on its timer thread, writing each to a per-size folder
        /// so reloads reuse the file. queueLock guards the queue, ranges and lists shared by the UI
        /// and timer threads.
        /// </summary>
        private class ThumbnailCache : IDisposable
        {
            public event EventHandler<EventArgs<IImageItem>> ThumbnailLoaded;         // event to be triggered when thumbnail is loaded successfully
            /// <summary>
            /// Size 8 gives a 68x88 image, 70x90 with its border.
            /// </summary>
            public const int DefaultThumbnailSize = 8;
            public const int MaxThumbnailSize = 24;
            public const int MinThumbnailSize = 8;
            
            /// <summary>
            /// Same order as the control's items, so an index means the same item in both.
            /// </summary>
            private List<IImageItem> allThumbnails;     // Keeps all thumbnails
            /// <summary>
            /// Slot i holds the bitmap for allThumbnails[loadedRange.First + i]; null means not yet
            /// loaded.
            /// </summary>
            private List<Image> loadedThumbnails;       // Keeps references to the thumbnails we have generated
            private Pair<int, int> displayedRange;      // Keeps track of what thumbnails are to be displayed
            private Pair<int, int> loadedRange;         // Keeps track of what thumbnails are currently loaded       
            private readonly PriorityQueueCollection<int, IImageItem> thumbnailsToGenerate; // priority queue containing thumbnails to be generated
            private readonly DirectoryInfo cachedThumbnailsDirectory;    // directory where cached thumbnails are stored/retrieved

            /// <summary>
            /// Interval between generation passes; Timer_Elapsed stops the timer while it works, so
            /// passes never overlap.
            /// </summary>
            private const int CacheTimer = 30;  //milliseconds
            private System.Timers.Timer timer;  // the timer that starts generating the thumbnails in the background
            /// <summary>
            /// Together these keep ProcessThumbnailsToGenerate from starting while a pass is
            /// running or while DisplayedRange is rebuilding the window.
            /// </summary>
            private bool generatingThumbnails;   // indicates thumbnail is currently being generated
            private bool settingUpThumbnails;    // indicates that thumbnails are currently being set up
            private readonly string cachedThumbnailsPath;
            /// <summary>
            /// Multiplied by the size to get the image height and width: size 10 gives 110 by
            /// (int)85.0 = 85.
            /// </summary>
            private const int CacheHeight = 11;
            private const float CacheWidth = 8.5f;
            private readonly double heightWidthRatio;   // the ratio by which to scare the thumbnail generated

            private bool disposed;

            public ThumbnailCache() : this(DefaultThumbnailSize) { }
            /// <summary>
            /// One-pixel frame drawn around every thumbnail and included in ThumbnailSize.
            /// </summary>
            private int border = 1;

            /// <summary>
            /// Starting values only; the constructor recomputes both from the size.
            /// </summary>
            private int thumbnailHeight = 88;
            private int thumbnailWidth = 68;
            private readonly Color thumbnailBorderColor = Color.Black; //the color of the thumbnail border
            private readonly Color thumbnailBackColor = SystemColors.AppWorkspace;//the color of thumbnail background
            private readonly object queueLock = new object();
            private string cachedThumbnailsFilter = Resources.CachedThumbnailsFilter;
            /// <summary>
            /// At most once every 30 seconds a pass deletes up to 5 of the oldest cached files;
            /// starting at MinValue makes the first pass delete.
            /// </summary>
            private DateTime lastDeleteTime = DateTime.MinValue;
            private TimeSpan timeInBetweenDeletes = TimeSpan.FromSeconds(30);
            private const int MaxDeleteCount = 5;
            private int size;
            /// <summary>
            /// Static, so one flag pauses generation for every cache; Timer_Elapsed does not
            /// restart its timer while it is set.
            /// </summary>
            public static bool pauseThumbnailGeneration = false;

            /// <summary>
            /// After the external generator fails once, later image files get the error bitmap
            /// without another attempt by this cache.
            /// </summary>
            private bool thumbnailGenFailed = false;

            /// <summary>
            /// Creates an object for thumbnail caching
            /// </summary>
            /// <param name="size">The size/scale of the thumbnails</param>
            public ThumbnailCache(int size)
            {
                // A size of zero or less falls back to the default, so a list-mode control still
                // gets a usable cache.
                if (size > 0)
                {
                    this.size = size;
                }
                else
                {
                    this.size = DefaultThumbnailSize;
                }
                thumbnailHeight = this.size * CacheHeight;
                thumbnailWidth = (int)(this.size * CacheWidth);

                BPApplication.Instance.BeforeShutdown += new EventHandler<EventArgs<System.Windows.Forms.CloseReason>>(BPApplication_BeforeShutdown);

                heightWidthRatio = (double)thumbnailHeight / thumbnailWidth;
                loadedThumbnails = new List<Image>();
                allThumbnails = new List<IImageItem>();
                thumbnailsToGenerate = new PriorityQueueCollection<int, IImageItem>();
                displayedRange = new Pair<int, int>(0, -1);
                loadedRange = new Pair<int, int>(0, -1);
                thumbnailBorderColor = BPTheme.Default.ThumbnailBorderColor;
                thumbnailBackColor = BPTheme.Default.ThumbnailBackColor;
                // The folder path is LocalApplicationData\Obnevio\<app>\Cached Thumbnails\<size>.
                cachedThumbnailsPath = String.Format("{0}{5}{1}{5}{2}{5}{3}{5}{4}",
                                                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                                        "Obnevio",
                                                        BPManager.Instance.ApplicationName,
                                                        "Cached Thumbnails",
                                                        size,
                                                        Path.DirectorySeparatorChar);
                //initialize directory to store cached thumbnails; each directory is for a different thumbnail size
                if (!Directory.Exists(cachedThumbnailsPath))
                {
                    // Each size has its own folder; an existing one is emptied at startup,
                    // skipping files that are in use.
                    cachedThumbnailsDirectory = Directory.CreateDirectory(cachedThumbnailsPath);
                }
                else
                {
                    cachedThumbnailsDirectory = new DirectoryInfo(cachedThumbnailsPath);
                    foreach (FileInfo fi in cachedThumbnailsDirectory.GetFiles())
                    {
                        try
                        {
                            File.Delete(fi.FullName);
                        }
                        catch (IOException)
                        {
                            // file is being used. Let's move on without deleting the file
                        }
                    }
                }
                // The timer starts at once, so the first pass runs 30 ms after construction even
                // before any items are set.
                timer = new System.Timers.Timer(CacheTimer);
                timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
                timer.Start();
            }
            #region thumbnail generation logic
            /// <summary>
            /// Runs on a thread-pool thread. The timer is stopped during the pass, the queue is
            /// processed, old files are trimmed on schedule, and the timer is restarted unless
            /// generation is paused; a timer disposed meanwhile is either null or throws
            /// ObjectDisposedException, which is ignored.
            /// </summary>
            private void Timer_Elapsed(object sender, ElapsedEventArgs e)
            {
                if (timer != null)
                {
                    timer.Stop();
                }
                ProcessThumbnailsToGenerate();
                if (e.SignalTime - lastDeleteTime > timeInBetweenDeletes)
                {
                    DestroyOldestThumbnails(MaxDeleteCount);
                    lastDeleteTime = DateTime.Now;
                }
                try
                {
                    if (timer != null && !pauseThumbnailGeneration)
                        timer.Start();  // resume the timer
                }
                catch(ObjectDisposedException)
                {}
            }

            /// <summary>
            /// The running loop stops after its current item, no new pass starts until
            /// RestartTimer, and queued work is dropped.
            /// </summary>
            public void Interrupt()
            {
                interrupted = true;
                timer.Stop();
                thumbnailsToGenerate.Clear();
            }

            /// <summary>
            /// Sorts cached files by creation time, oldest first, and deletes up to deleteCount of
            /// them; a file in use is skipped but still counts toward the limit.
            /// </summary>
            private void DestroyOldestThumbnails(int deleteCount)
            {
                List<FileInfo> thumbnails = new List<FileInfo>(cachedThumbnailsDirectory.GetFiles(cachedThumbnailsFilter));
                Comparison<FileInfo> compareTimes = (info1, info2) => info1.CreationTime.CompareTo(info2.CreationTime);
                thumbnails.Sort(compareTimes);
                for (int i = 0; i < thumbnails.Count && i < deleteCount; i++)
                {
                    try
                    {
                        thumbnails[i].Delete();
                    }
                    catch (IOException)
                    {
                        // file is being used. Let's move on without deleting the file
                    }
                }
            }

            #region caching implementation
            public Size ThumbnailSize
            {
                // Pixel size including the border: 70x90 at size 8.
                get { return new Size(thumbnailWidth + 2 * border, thumbnailHeight + 2 * border); }
            }

            public int Size
            {
                get { return size; }
            }

            public int ThumbnailBorder
            {
                get { return border; }
            }
            #endregion

            /// <summary>
            /// Kicks off thumbnail generation again for a page item
            /// </summary>
            /// <param name="item">The page item to regenerate</param>
            public void RegenerateThumbnail(IImageItem item)
            {
                // Drops the item's bitmap and cached file. If the file is in use, the item gets a
                // new GUID ThumbnailKey so the next file name differs. The item is then queued
                // with priority 1.
                if (!DeleteCachedFile(item))
                    item.ThumbnailKey = System.Guid.NewGuid().ToString();
                lock (queueLock)
                {
                    thumbnailsToGenerate.Enqueue(1, item);
                }
            }

            private bool interrupted = false;
            /// <summary>
            /// A pass runs only when work is queued and no other pass or window rebuild is active.
            /// Items are popped one at a time under the lock, and items outside the loaded window
            /// are dropped. Loading runs outside the lock because it may read disk or wait on the
            /// external generator.
            /// </summary>
            private void ProcessThumbnailsToGenerate()
            {
                interrupted = false;
                if (thumbnailsToGenerate.Count > 0 && !generatingThumbnails && !settingUpThumbnails)
                {
                    generatingThumbnails = true;
                    #region sync cached thumbnails
                    // Snapshot of the cached file names, taken once per pass and checked together
                    // with File.Exists.
                    FileInfo[] array = cachedThumbnailsDirectory.GetFiles(cachedThumbnailsFilter);
                    List<string> thumbnailFiles = new List<string>();
                    foreach (FileInfo file in array)
                    {
                        thumbnailFiles.Add(file.Name);
                    }
                    #endregion
                    while (thumbnailsToGenerate.Count > 0 && !interrupted)
                    {
                        IImageItem item;
                        lock (queueLock)
                        {
                            if (thumbnailsToGenerate.Count > 0)
                                item = thumbnailsToGenerate.Pop();
                            else
                            {
                                break;
                            }
                        }
                        int itemIndex;
                        bool inLoadedRange;
                        lock (queueLock)
                        {
                            itemIndex = allThumbnails.IndexOf(item);
                            inLoadedRange = itemIndex >= loadedRange.First && itemIndex <= loadedRange.Second;
                        }
                        if (inLoadedRange)
                        {
                            Bitmap thumbnail = LoadThumbnail(item, thumbnailFiles);// get the filename it should have
                            lock (queueLock)
                            {
                                // The window may have moved while loading, so the index and range
                                // are checked again before storing the bitmap.
                                itemIndex = allThumbnails.IndexOf(item);
                                int loadedIndex = itemIndex - loadedRange.First;
                                if (itemIndex >= loadedRange.First && itemIndex <= loadedRange.Second
                                    && loadedIndex >= 0 && loadedIndex < loadedThumbnails.Count)
                                {
                                    loadedThumbnails[loadedIndex] = thumbnail;              // update the list of generated thumbnails
                                }
                            }
                        }
                        // The event fires on this timer thread, and only for items in the
                        // displayed range; the control's handler queues the repaint itself.
                        if (ThumbnailLoaded != null 
                            && item != null
                            && itemIndex >= displayedRange.First && itemIndex <= displayedRange.Second)
                        {
                            ThumbnailLoaded(this, new EventArgs<IImageItem>(item));
                        }
                    }
                    generatingThumbnails = false;
                }
            }

            /// <summary>
            /// Releases the loaded thumbnail of an item and deletes its cached file
            /// </summary>
            /// <param name="iImageItem">The item whose cached thumbnail is deleted</param>
            /// <returns>false if the cached file couldn't be deleted</returns>
            private bool DeleteCachedFile(IImageItem iImageItem)
            {
                // The file name is built from the item's ThumbnailKey. A loaded bitmap for the
                // item is disposed and its slot cleared, then the file is deleted. It returns
                // false only when the delete hits an IOException; a null item returns true.
                if (iImageItem != null)
                {
                    string filename = String.Format(Resources.CachedThumbnailFilename, iImageItem.ThumbnailKey);
                    string thumbnailFilename = String.Concat(cachedThumbnailsDirectory.FullName, Path.DirectorySeparatorChar, filename);

                    int itemIndex = allThumbnails.IndexOf(iImageItem);
                    int loadedIndex = -1;
                    if (itemIndex >= loadedRange.First && itemIndex <= loadedRange.Second)
                    {
                        loadedIndex = itemIndex - loadedRange.First;
                    }
                    if (loadedIndex >= 0 && loadedIndex < loadedThumbnails.Count && loadedThumbnails[loadedIndex] != null)
                    {
                        loadedThumbnails[loadedIndex].Dispose();
                        loadedThumbnails[loadedIndex] = null;
                    }
                    try
                    {
                        if (File.Exists(thumbnailFilename))
                            File.Delete(thumbnailFilename);
                    }
                    catch (IOException)
                    {
                        // file is being used and couldn't be cleared. Let's move on without deleting the file
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Loads the thumbnail for an item from the cache or by generating a new one
            /// </summary>
            /// <param name="item">The item to retrieve or generate a thumbnail for</param>
            /// <param name="thumbnailFiles">The collection of existing thumbnail files</param>
            private Bitmap LoadThumbnail(IImageItem item, ICollection<string> thumbnailFiles)
            {
                // A file is reused when it is in the snapshot and still on disk. Bitmap keeps a
                // file open while it lives, so the loaded bitmap is cloned and the original
                // disposed, freeing the file for later deletion.
                string filename = String.Format(Resources.CachedThumbnailFilename, item.ThumbnailKey);
                string thumbnailFilename = String.Concat(cachedThumbnailsDirectory.FullName, Path.DirectorySeparatorChar, filename);
                bool exists = File.Exists(thumbnailFilename);
                if (thumbnailFiles.Contains(filename) && exists)
                {
                    using (Bitmap img = new Bitmap(thumbnailFilename))
                    {
                        return (Bitmap)img.Clone();
                    }
                }
                else
                {
                    // A generated bitmap is saved unless shutdown has begun; a clone is returned
                    // because the using block disposes the original. The result is null when
                    // generation failed.
                    using (Bitmap bitmap = GenerateThumbnail(item))
                    {
                        if (!disposed && bitmap != null)
                            bitmap.Save(thumbnailFilename);
                        return bitmap != null ? (Bitmap)bitmap.Clone() : null;
                    }
                }
            }
            /// <summary>
            /// Creates a thumbnail for the give page item
            /// </summary>
            /// <param name="item">The page item</param>
            /// <returns>A scaled thumbnail created with the size of this thumbnail instance</returns>
            private Bitmap GenerateThumbnail(IImageItem item)
            {
                // Gets a source image from the external generator for image files, renders text
                // for a page with only a text file, and otherwise uses the error icon, then
                // centres it on a bordered canvas. Any exception is reported and null returned;
                // the source image is always disposed and the temporary file deleted.
                string imageFilename = item.FileName;
                Bitmap image = null;
                int exitCode = 0;
                string thumbnailFilename = string.Empty;
                try
                {
                    if (!String.IsNullOrEmpty(imageFilename) && File.Exists(imageFilename))
                    {
                        if (!thumbnailGenFailed)
                        {
                            try
                            {
                                string cacheMode = "0"; // the thumbnail generator only accepts "0"
                                // The generator runs from the application folder, receives the
                                // quoted source and temporary paths, the target width and height
                                // and the mode, and writes a BMP to a random temporary name; the
                                // call blocks until it exits.
                                thumbnailFilename = Path.ChangeExtension(Path.GetTempPath() + Path.GetRandomFileName(), ".bmp");

                                Process thumbnailProcess = new Process();
                                thumbnailProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                thumbnailProcess.StartInfo.FileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "ThumbnailGen.exe");
                                thumbnailProcess.StartInfo.Arguments = @"""" + item.FileName + @""" """ + thumbnailFilename + @""" " + thumbnailWidth.ToString() + " " + thumbnailHeight.ToString() + " " + cacheMode;

                                thumbnailProcess.Start();
                                thumbnailProcess.WaitForExit();
                                exitCode = thumbnailProcess.ExitCode;

                                // Only exit code 0 loads the output; any other exit code leaves
                                // image null, which later becomes the error bitmap.
                                if(exitCode == 0)
                                {
                                    image = (Bitmap)Image.FromFile(thumbnailFilename);
                                }
                            }
                            catch(Exception e)
                            {
                                // -100 marks failure so the error bitmap is used, and
                                // thumbnailGenFailed stops further attempts.
                                exitCode = -100;
                                BaseProject.ShowErrorMessage(e, true);
                                thumbnailGenFailed = true;
                            }
                        }
                        else
                        {
                            exitCode = -100;
                        }
                    }
                    else if (item is Obnevio.BatchProcessor.ComponentModel.Page && !String.IsNullOrEmpty(((Obnevio.BatchProcessor.ComponentModel.Page)item).TextFile))
                    {
                        imageFilename = ((Obnevio.BatchProcessor.ComponentModel.Page)item).TextFile;
                        if (File.Exists(imageFilename))
                        {
                            StringBuilder sb = new StringBuilder();
                            bool firstLine = false;
                            // The text file is read as UTF-16. Lines are appended only from the
                            // first one whose extracted text is not empty, so leading blank lines
                            // are dropped.
                            using (StreamReader sr = new StreamReader(imageFilename, System.Text.Encoding.Unicode))
                            {
                                while (!sr.EndOfStream)
                                {
                                    string line = sr.ReadLine();
                                    line = RegExUtility.Extract(line, @"\S.*", false);
                                    firstLine |= !String.IsNullOrEmpty(line);
                                    if (firstLine)
                                        sb.AppendLine(line);
                                }
                            }
                            string text = sb.ToString();
                            // The text is drawn at exactly the image size, so the centring below
                            // places it at the border offset; NoPrefix keeps ampersands literal.
                            image = new Bitmap(thumbnailWidth, thumbnailHeight);
                            TextFormatFlags flags = TextFormatFlags.NoPrefix;
                            using (Graphics g = Graphics.FromImage(image))
                            {
                                // clear exisiting image with parent's backcolor
                                g.FillRectangle(SystemBrushes.Window, new Rectangle(0, 0, thumbnailWidth, thumbnailHeight));
                                TextRenderer.DrawText(g, text, SystemFonts.DefaultFont, new Rectangle(0, 0, thumbnailWidth-1, thumbnailHeight-1), SystemColors.WindowText, SystemColors.Window, flags);
                            }
                        }
                    }

                    if (exitCode < 0 || image == null)
                    {
                        image = Resources.ErrorGeneratingThumbnail.ToBitmap();
                    }

                    Bitmap thumbnail = new Bitmap(thumbnailWidth + 2 * border, thumbnailHeight + 2 * border);
                    int imageHeight = image.Height;
                    int imageWidth = image.Width;

                    using (Graphics g = Graphics.FromImage(thumbnail))
                    {
                        // clear outstanding image and fill in border
                        using (Brush b = new SolidBrush(thumbnailBackColor))
                        {
                            g.FillRectangle(b, new Rectangle(Point.Empty, thumbnail.Size));
                        }
                        // draw new image
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                        // The source keeps its own size and is centred in the image area: a 60x88
                        // image at size 8 is drawn at x = 1 + (68 - 60) / 2 = 5, y = 1.
                        g.DrawImage(image, new Rectangle(border + (thumbnailWidth - imageWidth) / 2, border + (thumbnailHeight - imageHeight) / 2, imageWidth, imageHeight));
                        using (Brush b = new SolidBrush(thumbnailBorderColor))
                        {
                            // draw 4-sided border
                            g.FillRectangle(b, 0, 0, thumbnail.Width, border);
                            g.FillRectangle(b, 0, 0, border, thumbnail.Height);
                            g.FillRectangle(b, thumbnail.Width - border, 0, border, thumbnail.Height);
                            g.FillRectangle(b, 0, thumbnail.Height - border, thumbnail.Width, border);
                        }
                    }
                    return thumbnail;
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex);
                }
                finally
                {
                    // The image is disposed before the temporary file is deleted, because
                    // Image.FromFile keeps the file open while the image lives.
                    if (image != null)
                        image.Dispose();
                    if (File.Exists(thumbnailFilename))
                        File.Delete(thumbnailFilename);
                }
                return null;
            }
            /// <summary>
            /// Makes a guess at the text encoding of the file
            /// </summary>
            /// <param name="FileName">The file you want to guess at</param>
            /// <returns>The guessed encoding or if no valid encoding is found it returns the default system encoding</returns>
            private static Encoding GetFileEncoding(string FileName)
            {
                // Compares the start of the file against each candidate's preamble in order,
                // rewinding before each check; the first full match wins, and no match or an
                // IOException gives Encoding.Default.
                Encoding enc = null;

                FileInfo file = new System.IO.FileInfo(FileName);
                FileStream prefix = null;
                try
                {
                    prefix = file.OpenRead();

                    // Check for different BOM types
                    Encoding[] encodings = new Encoding[]{  Encoding.BigEndianUnicode,
                                                            Encoding.Unicode,
                                                            Encoding.UTF8
                                                          };
                    for (int i = 0; enc == null && i < encodings.Length; i++)
                    {
                        // Move the stream back to the start
                        prefix.Position = 0;
                        byte[] preamble = encodings[i].GetPreamble();
                        bool proc = true;
                        for (int n = 0; proc && n < preamble.Length; n++)
                            proc = (preamble[n] == prefix.ReadByte());

                        if (proc)
                            enc = encodings[i];
                    }
                }
                // No preamble found, the IO stream didn't succeed in opening/as well as we expected
                catch (System.IO.IOException)
                { }
                finally
                {
                    if (prefix != null)
                    {
                        prefix.Close();
                    }
                }
                // Return the default system encoding if no other encoding could be found
                if (enc == null)
                    enc = Encoding.Default;

                return enc;
            }

            /// <summary>
            /// Widens the displayed range by its own size on each side, clamped to the items:
            /// displayed 6..11 with 30 items loads 0..17. The empty range 0..-1 has size 0 and
            /// yields 0..-1.
            /// </summary>
            private Pair<int, int> GetLoadRange(Pair<int, int> range)
            {
                int rangeSize = range.Second - range.First + 1;
                int start = Math.Max(0, range.First - rangeSize);
                int end = Math.Min(allThumbnails.Count - 1, range.Second + rangeSize);
                return new Pair<int, int>(start, end);
            }
            /// <summary>
            /// Marks the cache as shut down so DisplayedRange and LoadThumbnail stop working, drops
            /// the queue, and disposes loaded bitmaps; their slots stay null, so every item reads
            /// as not loaded.
            /// </summary>
            private void BPApplication_BeforeShutdown(object sender, EventArgs<System.Windows.Forms.CloseReason> e)
            {
                disposed = true;
                lock (queueLock)
                {
                    thumbnailsToGenerate.Clear();
                }
                for (int i = 0; i < loadedThumbnails.Count; i++)
                {
                    Image image = loadedThumbnails[i];
                    loadedThumbnails[i] = null;
                    if (image != null)
                        image.Dispose();
                }
                displayedRange = new Pair<int, int>(-1, -1);
                loadedRange = new Pair<int, int>(-1, -1);
            }
            #endregion

            #region properties

            /// <summary>
            /// Maps the index into the window; anything outside it, such as index 20 with a window
            /// of 0..17, is not loaded.
            /// </summary>
            public bool IsThumbnailLoaded(int index)
            {
                int loadedIndex = index - loadedRange.First;
                if (loadedIndex < 0 || loadedIndex > loadedThumbnails.Count - 1)
                    return false;
                return loadedThumbnails[loadedIndex] != null;
            }

            /// <summary>
            /// Determines the range of the thumbnails that is within the displayed area
            /// </summary>
            public Pair<int, int> DisplayedRange
            {
                get { return displayedRange; }
                set
                {
                    // Monitor locks are re-entrant, so the nested lock on the same object does not
                    // block. Bitmaps leaving the window are disposed, those still inside move to
                    // their new slots, and missing ones are queued at priority 10. A new window of
                    // 3..20 after 0..17 disposes 0..2, keeps 3..17 and queues 18..20.
                    if (!displayedRange.Equals(value) && !disposed)
                    lock (queueLock)
                    {
                        settingUpThumbnails = true;
                        lock (queueLock)
                        {
                            thumbnailsToGenerate.Clear();
                        }
                        // set new displayed range
                        displayedRange = value;
                        // keep track of previously loaded range
                        Pair<int, int> oldRange = loadedRange;
                        // calculate new loaded range
                        loadedRange = GetLoadRange(value);
                        // create a new loadedThumbnails to store new data
                        List<Image> thumbnails = new List<Image>(loadedRange.Second - loadedRange.First + 1);
                        thumbnails.AddRange(new Image[loadedRange.Second - loadedRange.First + 1]);
                        // clear area that isn't loaded that used to be
                        for (int i = oldRange.First; i <= oldRange.Second; i++)
                        {
                            if (i < loadedRange.First || i > loadedRange.Second)
                            {
                                int loadedIndex = i - oldRange.First;
                                Image thumbnail = loadedThumbnails[loadedIndex];
                                loadedThumbnails[loadedIndex] = null;
                                if (thumbnail != null)
                                    thumbnail.Dispose();
                            }
                        }
                        // process each index in range
                        for (int i = loadedRange.First; i <= loadedRange.Second; i++)
                        {
                            int resultIndex = i - loadedRange.First;
                            int loadedIndex = i - oldRange.First;
                            // is index in is old range, if so, just move the reference into the new range, else process the item's thumbnail
                            if (i < oldRange.First || i > oldRange.Second || loadedThumbnails[loadedIndex] == null)
                            {
                                lock (queueLock)
                                {
                                    thumbnailsToGenerate.Enqueue(10, allThumbnails[i]);
                                }
                                thumbnails[resultIndex] = null;
                            }
                            else
                            {
                                thumbnails[resultIndex] = loadedThumbnails[loadedIndex];
                            }

                        }
                        // set the loaded thumbnail's range
                        loadedThumbnails.Clear();
                        loadedThumbnails.AddRange(thumbnails);
                        settingUpThumbnails = false;
                    }
                }
            }
            #endregion

            #region methods
            /// <summary>
            /// Gets the current thumbnail at index i
            /// </summary>
            /// <param name="index">Index of the thumbnail</param>
            /// <returns>The thumbnail's image object</returns>

            public Image GetThumbnailImage(int index)
            {
                // No bounds check: callers must confirm IsThumbnailLoaded first, as OnPaint does.
                int loadedIndex = index - loadedRange.First;
                return loadedThumbnails[loadedIndex];
            }

            #region thumbnail gen code
            /// <summary>
            /// Sets the thumbnails that are to be displayed
            /// </summary>
            /// <param name="items"></param>
            public void SetThumbnails(IEnumerable<IImageItem> items)
            {
                // Both ranges become empty and the lists are replaced, so the next DisplayedRange
                // assignment treats every visible item as new and queues it.
                lock (queueLock)
                {
                    displayedRange = new Pair<int, int>(0, -1);
                    loadedRange = new Pair<int, int>(0, -1);
                    thumbnailsToGenerate.Clear();
                    loadedThumbnails.Clear();
                    allThumbnails.Clear();
                    if (items != null)
                    {
                        allThumbnails.AddRange(items);
                    }
                }
            }

            /// <summary>
            /// Clears the thumbnails generated by this cache
            /// </summary>
            public void Clear()
            {
                SetThumbnails(null);
            }

            /// <summary>
            /// Adds an item's thumbnail to generate
            /// </summary>
            /// <param name="item">The item to add</param>
            public void AddThumbnail(IImageItem item)
            {
                // Queued at priority 10, but it is loaded only once its index falls inside the
                // loaded window.
                lock (queueLock)
                {
                    allThumbnails.Add(item);
                    thumbnailsToGenerate.Enqueue(10, item);
                }
            }

            public void RestartTimer()
            {
                // The timer must not have been disposed yet.
                timer.Start();
            }

            internal void ClearWaiting()
            {
            }
            #endregion

            #endregion
            #region IDisposable Members

            /// <summary>
            /// Clears all resources used by this cache
            /// </summary>
            public void Dispose()
            {
                // The field is set to null before the timer is disposed, so a pass still running
                // sees null and does not restart it. Cached files are then deleted, skipping any
                // in use.
                System.Timers.Timer temp = this.timer;
                timer.Stop();
                timer = null;
                temp.Dispose();

                // delete cached thumbnails in the directory if the directory exists
                if (cachedThumbnailsPath != null && Directory.Exists(cachedThumbnailsPath))
                {
                    // delete all the files in the directory
                    foreach (FileInfo fi in cachedThumbnailsDirectory.GetFiles())
                    {
                        try
                        {
                            fi.Delete();
                        }
                        catch (IOException)
                        {
                            // file is being used. Let's move on without deleting the file
                        }
                    }
                }
            }
            #endregion
        }
        #endregion

        #region ISupportEditMenu Members

        /// <summary>
        /// Of the edit commands only Delete is offered, and only while something is selected; every
        /// other action reports false and throws if invoked anyway.
        /// </summary>
        bool ISupportEditMenu.CanUndo()
        {
            return false;
        }

        bool ISupportEditMenu.CanRedo()
        {
            return false;
        }

        bool ISupportEditMenu.CanCut()
        {
            return false;
        }

        bool ISupportEditMenu.CanCopy()
        {
            return false;
        }

        bool ISupportEditMenu.CanPaste()
        {
            return false;
        }

        bool ISupportEditMenu.CanDelete()
        {
            return selectedIndices.Count > 0;
        }

        bool ISupportEditMenu.CanSelectAll()
        {
            return false;
        }
        void ISupportEditMenu.Undo()
        {
            throw new NotSupportedException();
        }

        void ISupportEditMenu.Redo()
        {
            throw new NotSupportedException();
        }

        void ISupportEditMenu.Cut()
        {
            throw new NotSupportedException();
        }

        void ISupportEditMenu.Copy()
        {
            throw new NotSupportedException();
        }

        void ISupportEditMenu.Paste()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Runs the shared page-delete command when it exists and is enabled, passing this control
        /// as both sender and target.
        /// </summary>
        void ISupportEditMenu.Delete()
        {
            Command c = BaseProject.CommandManager["Edit.DeletePage"];
            if (c != null && c.Enabled)
            {
                c.Click(this, this, Obnevio.Project.Design.CommandSource.Unknown);
            }
        }

        void ISupportEditMenu.SelectAll()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region UI Member Declarations
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Value is the scroll offset in content pixels, Maximum the total content height and
        /// LargeChange the viewport height; the layout code relies on all three.
        /// </summary>
        private Obnevio.UI.VerticalScrollBar verticalScrollBar1;
        private HatchBrush selectionHatchBrush;
        private HatchBrush selectionFocusHatchBrush;
        private Brush selectionBrush;
        private Brush selectionFocusBrush;
        private Color selectionFocusColor;
        private Color selectionColor;
        private Color selectionTextColor;
        private Color textColor;
        private Color loadingTextColor;
        private Color selectedFocusRectangleColor;
        private Rectangle dragIndicatorRect = Rectangle.Empty;
        private Pen selectedFocusRectanglePen;
        private Pen focusRectanglePen;

        /// <summary>
        /// Keyed by the viewed item's session key; each list holds the saved page keys that
        /// SetTreeItem or SetSelectionForNonCurrentItem recorded for that item.
        /// </summary>
        private Dictionary<string, List<string>> selectedImagesByDocument = new Dictionary<string, List<string>>();
        private Dictionary<string, string> selectionFocusByDocument = new Dictionary<string, string>();
        /// <summary>
        /// Insertion index found by GetDragRect during drag-over; -1 when the pointer is over no
        /// drop zone, in which case OnDragDrop moves nothing.
        /// </summary>
        private int dragDropIndex = -1;
        private bool fastNavigation;
        /// <summary>
        /// Set by Pause and Resume and read by UpdatePausedState.
        /// </summary>
        private bool paused;

        /// <summary>
        /// The scroll bar values set here are applied before ApplyResources, which may replace them
        /// from the localized resources; AllowDrop enables the drag handlers above. The constructor
        /// later turns CaptureInputKeys off.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThumbnailsDisplay));
            this.verticalScrollBar1 = new Obnevio.UI.VerticalScrollBar();
            this.SuspendLayout();
            // 
            // verticalScrollBar1
            // 
            this.verticalScrollBar1.CaptureInputKeys = true;
            resources.ApplyResources(this.verticalScrollBar1, "verticalScrollBar1");
            this.verticalScrollBar1.LargeChange = 266;
            this.verticalScrollBar1.Maximum = 1000;
            this.verticalScrollBar1.Name = "verticalScrollBar1";
            this.verticalScrollBar1.SmallChange = 53;
            // 
            // thumbnailsDisplay
            // 
            this.AllowDrop = true;
            this.Controls.Add(this.verticalScrollBar1);
            this.Name = "ThumbnailsDisplay";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        #endregion

        #region IBackendItemWithKey Members

        /// <summary>
        /// Returns the Key the constructor assigns.
        /// </summary>
        string IBackendItemWithKey.Key
        {
            get { return Key; }
        }

        #endregion
    }
}
