using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
	/// <summary>
	/// Summary description for FolderViewer.
	/// </summary>
	public class EntryBrowserViewer : UserControl
    {
        #region Static Variables

        private static readonly System.Drawing.Size SMALL_ICON_SIZE = new System.Drawing.Size(16, 16);
        private static readonly System.Drawing.Size LARGE_ICON_SIZE = new System.Drawing.Size(32, 32);

        [Flags]
        private enum ImageProperty
        {
            None = 0,
            Mask = 1,
            Shortcut = 2
        }
        private enum ColumCodes
        {
            [SRDisplayName("EntryBrowserView_FileName_Col")]
            Name,
            [SRDisplayName("EntryBrowserView_LinkNum_Col")]
            LinkNumber,
            [SRDisplayName("EntryBrowserView_DateTime_Col")]
            DateTime,
            [SRDisplayName("EntryBrowserView_Creator_Col")]
            Creator,
            [SRDisplayName("EntryBrowserView_FilePath_Col")]
            Path,
            [SRDisplayName("EntryBrowserView_Path_Col")]
            ParentPath,
            [SRDisplayName("EntryBrowserView_RelationshipType_Col")]
            RelationshipType,
            [SRDisplayName("EntryBrowserView_ReverseRelationship_Col")]
            ReverseRelationship,
            [SRDisplayName("EntryBrowserView_Comments_Col")]
            Comment
        }
        #endregion

        #region Constructor

        public EntryBrowserViewer()
        {

            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();

            this.LoadLargeIcons();
            this.LoadSmallIcons();
        }
        #endregion

        #region Members
        private const string IFoldKey = "Folder";
        private const string IRFKey = "RecordFolder";
        private const string IRSKey = "RecordSeries";
        private const string IDocKey = "Document";
        private const string ITemplateDocKey = "TemplateDoc";
        private const string IMaskSuffix = "Mask";
        private const string IShortcutSuffix = "Shortcut";
        private static readonly char ColumnSeparator = ';';
        private static readonly char LayoutSeparator = ',';

        /// <summary>
        /// a list of column headers for this list view
        /// </summary>
        private List<ColumnHeader> headers = new List<ColumnHeader>();

        /// <summary>
        /// List of images to be used as the list view's images
        /// </summary>
        private ImageList smallList = new ImageList();
        private ImageList largeList = new ImageList();

        private string columnLayout;
        private IContainer components;
        private ListView folderView;

        /// <summary>
        /// Gets the mapping from a column code to the column's full name.
        /// </summary>
        public readonly Dictionary<string, string> ColumnCodes =
            new Dictionary<string, string>()
        {
            {"N", SR.GetEnumDisplayName((typeof(ColumCodes)), ColumCodes.Name)},
            {"LN", SR.GetEnumDisplayName((typeof(ColumCodes)), ColumCodes.LinkNumber)},
            {"DT", SR.GetEnumDisplayName((typeof(ColumCodes)), ColumCodes.DateTime)},
            {"CR", SR.GetEnumDisplayName((typeof(ColumCodes)), ColumCodes.Creator)},
            {"P", SR.GetEnumDisplayName((typeof(ColumCodes)), ColumCodes.Path)},
            {"PP", SR.GetEnumDisplayName((typeof(ColumCodes)), ColumCodes.ParentPath)},
            {"RT", SR.GetEnumDisplayName((typeof(ColumCodes)), ColumCodes.RelationshipType)},
            {"RR", SR.GetEnumDisplayName((typeof(ColumCodes)), ColumCodes.ReverseRelationship)},
            {"CM", SR.GetEnumDisplayName((typeof(ColumCodes)), ColumCodes.Comment)}
        };

        /// <summary>
        /// Mapping from Obnevio column data name to preferred width. All keys 
		/// created and managed by ColumnCodes member.
        /// </summary>
        public readonly Dictionary<string, int> DefaultWidth =
            new Dictionary<string, int>()
            {
                { "N", 100 },
                { "LN", 100 },
                { "DT", 100 },
                { "CR", 50 },
                { "P", 100 },
                { "PP", 100 },
                { "RT", 100 },
                { "RR", 120 },
                { "CM", 100 }
            };

        /// <summary>
        /// Occurs when the selected item(s) of the folder view has(have) been changed.
        /// </summary>
        public event EventHandler SelectedItemsChanged;

        /// <summary>
        /// Occurs before a list view item label is updated to the folder viewer.
        /// </summary>
        public event LabelEditEventHandler BeforeLabelEdited;

        /// <summary>
        /// Occurs after the a list view item label has been updated.
        /// </summary>
        public event LabelEditEventHandler AfterLebelEdited;

        /// <summary>
        /// Occurs when an item is to be opened.
        /// </summary>
        public event EventHandler<EventArgs<Obnevio.Metadata.ComponentModel.IHasColumnObject>> OpenItem;

        #endregion Members

        #region Properties
        /// <summary>
        /// Gets or sets the column layout.
        /// </summary>
        /// <value>The column layout.</value>
        public string ColumnLayout
        {
			get { return this.columnLayout; }
            set
            {
                if (value != this.columnLayout)
                {
                    // The headers must be rebuilt by ColumnLayoutChanged before SetViewDetails
                    // copies them into the ListView. Assigning the current value again does
                    // nothing.
                    this.columnLayout = value;
                    this.ColumnLayoutChanged();
                    this.SetViewDetails();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the label of an item in the Folder View can be edited.
        /// </summary>
        public bool LabelEdit
        {
            get
            {
                return this.folderView.LabelEdit;
            }
            set
            {
                this.folderView.LabelEdit = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to display corner icons on the entry item in Folder View.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
        public bool ShowObnevioIcons { get; set; }

        /// <summary>
        /// Gets or sets whether to group Short Type, Table or Document Type View by entry types.
        /// </summary>
        public bool GroupedByEntryType { get; set; }

        /// <summary>
        /// gets the current view type of this folder viewer
        /// </summary>
        public System.Windows.Forms.View ViewType
        {
            get
            {
                return this.folderView.View;
            }
        }

        /// <summary>
		/// whether context menu should be shown while right clicking on an item.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowContextMenu { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// fills current content and column datas of the folder viewer
        /// </summary>
        /// <param name="lfEntries">Objects in the Folder Viewer</param>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes",
            Justification="Will be removed soon due to refactoring.")]
        public void FillContent(IEnumerable<Obnevio.Metadata.ComponentModel.IHasColumnObject> lfEntries)
        {
            // clear first
            folderView.Items.Clear();

            if (lfEntries == null)
            {
                return;
            }

            List<ListViewItem> items = new List<ListViewItem>();

            foreach(Obnevio.Metadata.ComponentModel.IHasColumnObject entryData in lfEntries)
            {
                List<ListViewItem.ListViewSubItem> subItems = new List<ListViewItem.ListViewSubItem>();
                // Sub-items follow the header order, and each header's Name is its column code
                // (for example "DT"). That code is what GetValueByColumn receives.
                foreach (ColumnHeader header in GetColumnHeaders())
                {
                    ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();   
                    subItem.Text = entryData.GetValueByColumn(header.Name);
                    subItems.Add(subItem);
                }

                string toolTipText = entryData.GetValueByColumn("N");
                string imageKey = this.GetImageKeyFromEntry(entryData.EntryItem);
                ListViewItem item = new ListViewItem(subItems.ToArray(), imageKey);
                item.Tag = entryData;
                // Setting Text replaces the text of the first sub-item, so the "N" value is only
                // used as the item text when no column supplied a first sub-item.
                if (subItems.Count == 0)
                {
                    item.Text = entryData.GetValueByColumn("N");
                }
                item.ToolTipText = toolTipText;
                items.Add(item);
            }

            // All items are built before this point and added in one batch inside
            // BeginUpdate/EndUpdate, so the list redraws once.
            folderView.BeginUpdate();
            folderView.Items.AddRange(items.ToArray());
            folderView.EndUpdate();
        }

        /// <summary>
        /// auto resizes columns of the folder viewer with given header auto resize style
        /// Resize columns twice: after they are filled with datas and after they are filled 
        /// with datas and header labels.
        /// </summary>
        /// <param name="headerAutoResize">the columnheader auto resize style</param>
        public void AutoResizeColumns(ColumnHeaderAutoResizeStyle headerAutoResize)
        {
            int[] numericWidths = new int[this.folderView.Columns.Count];

            // Columns are first fitted to their content, and each is then raised to at least its
            // DefaultWidth. For example, a "CR" column whose content needs 40 becomes max(40, 50)
            // = 50. A column code with no default gets at least 70.
            this.folderView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            for (int i = 0; i < numericWidths.Length; i++)
            {
                numericWidths[i] = this.folderView.Columns[i].Width;
            }

            for (int i = 0; i < numericWidths.Length; i++)
            {
                int defaultWidth;
                if (!this.DefaultWidth.TryGetValue(this.folderView.Columns[i].Name, out defaultWidth))
                {
                    defaultWidth = 70; //default value if the column not defined
                }

                numericWidths[i] = Math.Max(numericWidths[i], defaultWidth);
            }
            for (int i = 0; i < this.folderView.Columns.Count; i++)
            {
                this.folderView.Columns[i].Width = numericWidths[i];
            }
        }

        /// <summary>
        /// sets view depends on current view type of the folder view
        /// </summary>
        private void SetViewDetails()
        {
            this.folderView.FullRowSelect = true;
            this.folderView.LabelWrap = false;
            this.folderView.ShowItemToolTips = false;
            // The existing columns are removed before the same header objects are re-added, so the
            // column set always mirrors the headers list.
            this.folderView.Columns.Clear();
            this.folderView.Columns.AddRange(this.headers.ToArray());
        }

        /// <summary>
        /// gets the properly ordered list of column headers
        /// </summary>
        /// <returns></returns>
        private System.Collections.IList GetColumnHeaders()
        {
            return this.headers;
        }

        /// <summary>
        /// Re-sorts the view items after the ListViewItemsorter property has been changed.
        /// </summary>
        /// <param name="column">The column</param>
        private void ResortViewListItem(int column)
        {
            if (column >= 0)
            {
                int numNewColumn = column;
                var numberOfHeaders = this.headers.Count;
            }
        }

        /// <summary>
        /// handles the selection change of the folder view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void folderView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// handles the change of the column layout
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
        private void ColumnLayoutChanged()
        {
            // A null or empty layout returns before the headers are cleared. The previous headers
            // then remain and are re-added by SetViewDetails.
            if (String.IsNullOrEmpty(this.ColumnLayout))
            {
                return;
            }

            // clear the current headers
            this.headers.Clear();

            // rebuild the column headers
            foreach (string param in this.ColumnLayout.Split(new char[] { 
                ColumnSeparator }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] avalues = param.Split(new char[] { 
                    LayoutSeparator }, StringSplitOptions.RemoveEmptyEntries);

                // invalid layout data
                if (avalues.Length == 0)
                {
                    continue;
                }

                // invalid column name
                if (!this.ColumnCodes.ContainsKey(avalues[0]))
                {
                    continue;
                }

                ColumnHeader col = new ColumnHeader();
                col.Name = avalues[0];
                col.Text = this.ColumnCodes[avalues[0]];
                col.TextAlign = HorizontalAlignment.Left;
                this.headers.Add(col);
            }

            // no valid columns to size
            if (this.headers.Count == 0)
            {
                return;
            }

            // update the size of the columns
            int total = 0;

            //get the average size
            int average = (this.folderView.Width) / (this.headers.Count);

            //attempt to fit all columns into the view
            for(int i = 0; i < this.headers.Count - 1; i++)
            {
                this.headers[i].Width = average;
                total += average;
            }

            this.headers[this.headers.Count-1].Width = this.folderView.Width - total - 4;
        }

        /// <summary>
        /// handles FolderViewer.Load event.
        /// </summary>
        /// <param name="sender">an object invoking the method</param>
        /// <param name="e">the parameters sent with sender</param>
        private void FolderViewer_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// prepares the large icon images to be used in the large list view
        /// </summary>
        private void LoadLargeIcons()
        {
            // generate the appropriate size
            this.largeList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.largeList.ImageSize = LARGE_ICON_SIZE;

            // new Icon(Icon, Size) chooses the image in the resource closest to the requested
            // size. Both lists therefore hold icons matching their ImageSize.
            Icon lfIcon = new Icon(Properties.Resources.LF, LARGE_ICON_SIZE);
            Icon repoIcon = new Icon(Properties.Resources.Repository, LARGE_ICON_SIZE);
            Icon fldIcon = new Icon(Properties.Resources.Folder, LARGE_ICON_SIZE);
            Icon maskedFldIcon = new Icon(Properties.Resources.FolderMask, LARGE_ICON_SIZE);
            Icon recFldIcon = new Icon(Properties.Resources.RecordFolder, LARGE_ICON_SIZE);
            Icon maskedRecFldIcon = new Icon(Properties.Resources.RecordFolderMask, LARGE_ICON_SIZE);
            Icon recSerIcon = new Icon(Properties.Resources.RecordSeries, LARGE_ICON_SIZE);
            Icon maskedRecSerIcon = new Icon(Properties.Resources.RecordSeriesMask, LARGE_ICON_SIZE);
            Icon docIcon = new Icon(Properties.Resources.Document, LARGE_ICON_SIZE);
            Icon templDocIcon = new Icon(Properties.Resources.Properties, LARGE_ICON_SIZE);

            this.largeList.Images.Add(IFoldKey, fldIcon);
            this.largeList.Images.Add(GetImageKey(IFoldKey, ImageProperty.Mask), maskedFldIcon);

            this.largeList.Images.Add(IRFKey, recFldIcon);
            this.largeList.Images.Add(GetImageKey(IRFKey, ImageProperty.Mask), maskedRecFldIcon);

            this.largeList.Images.Add(IRSKey, recSerIcon);
            this.largeList.Images.Add(GetImageKey(IRSKey, ImageProperty.Mask), maskedRecSerIcon);

            // The document and template-document icons are also stored under their "Mask" keys
            // using the untinted image.
            this.largeList.Images.Add(IDocKey, docIcon);
            this.largeList.Images.Add(GetImageKey(IDocKey, ImageProperty.Mask), docIcon);

            this.largeList.Images.Add(ITemplateDocKey, templDocIcon);
            this.largeList.Images.Add(GetImageKey(ITemplateDocKey, ImageProperty.Mask), templDocIcon);

            this.folderView.LargeImageList = this.largeList;
        }

        /// <summary>
        /// prepares the small icons to be used in the small list view
        /// </summary>
        private void LoadSmallIcons()
        {
            // generate the appropriate size
            this.smallList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.smallList.ImageSize = SMALL_ICON_SIZE;

            Icon lfIcon = new Icon(Properties.Resources.LF, SMALL_ICON_SIZE);
            Icon repoIcon = new Icon(Properties.Resources.Repository, SMALL_ICON_SIZE);
            Icon fldIcon = new Icon(Properties.Resources.Folder, SMALL_ICON_SIZE);
            Icon maskedFldIcon = new Icon(Properties.Resources.FolderMask, SMALL_ICON_SIZE);
            Icon recFldIcon = new Icon(Properties.Resources.RecordFolder, SMALL_ICON_SIZE);
            Icon maskedRecFldIcon = new Icon(Properties.Resources.RecordFolderMask, SMALL_ICON_SIZE);
            Icon recSerIcon = new Icon(Properties.Resources.RecordSeries, SMALL_ICON_SIZE);
            Icon maskedRecSerIcon = new Icon(Properties.Resources.RecordSeriesMask, SMALL_ICON_SIZE);
            Icon docIcon = new Icon(Properties.Resources.Document, SMALL_ICON_SIZE);
            Icon templDocIcon = new Icon(Properties.Resources.Properties, SMALL_ICON_SIZE);

            this.smallList.Images.Add(IFoldKey, fldIcon);
            this.smallList.Images.Add(GetImageKey(IFoldKey, ImageProperty.Mask), maskedFldIcon);

            this.smallList.Images.Add(IRFKey, recFldIcon);
            this.smallList.Images.Add(GetImageKey(IRFKey, ImageProperty.Mask), maskedRecFldIcon);

            this.smallList.Images.Add(IRSKey, recSerIcon);
            this.smallList.Images.Add(GetImageKey(IRSKey, ImageProperty.Mask), maskedRecSerIcon);

            this.smallList.Images.Add(IDocKey, docIcon);
            this.smallList.Images.Add(GetImageKey(IDocKey, ImageProperty.Mask), docIcon);

            this.smallList.Images.Add(ITemplateDocKey, templDocIcon);
            this.smallList.Images.Add(GetImageKey(ITemplateDocKey, ImageProperty.Mask), templDocIcon);

            this.folderView.SmallImageList = this.smallList;
        }

        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "repoIcon")]
        private string GetImageKeyFromEntry(Obnevio.Metadata.ComponentModel.ObnevioEntryItem entry)
        {
            // Takes an entry path and returns whether it's a document,
            // folder/record series, or folder/record folder.

            // used to map to a small icon
            string key = null;
            // A nonzero TemplateColor is read as a Win32 colour value (see
            // ColorTranslator.FromWin32 below) and tints the icon. Zero means no tint, so pure
            // black can never be used as a template colour.
            bool showMask = entry.TemplateColor != 0;

            // Checks run in this order, so an entry flagged as more than one kind gets the first
            // match: record series, then record folder, then folder, then document.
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
            else if (ShowObnevioIcons || String.IsNullOrEmpty(entry.Extension))
            {
                key = String.IsNullOrEmpty(entry.Template) ? IDocKey : ITemplateDocKey;
            }
            else
            {
                // File-type icons are never tinted with the template colour, so the key becomes
                // "Document" followed by the entry's extension as given. Only a shortcut overlay
                // can change it further.
                showMask = false;
                key = IDocKey + entry.Extension;
				if (!this.smallList.Images.ContainsKey(key))
				{
                    var fileTypeIcon = Metadata.UI.Utility.IconsUtil.GetIconByFileExtension(entry.Extension, false);  // small
                    this.smallList.Images.Add(key, fileTypeIcon);
                }
				if (!this.largeList.Images.ContainsKey(key))
				{
                    var fileTypeIcon = Metadata.UI.Utility.IconsUtil.GetIconByFileExtension(entry.Extension, true);  // large
                    this.largeList.Images.Add(key, fileTypeIcon);
				}
			}

			// The base key is kept before the colour and suffixes are appended. The composed image
			// is derived from this base image, which must already be present in both lists. The
			// constructor loads the fixed types, and the file-type branch above adds the others.
			string smallBackupKey = key;
            if (showMask)
            {
                string color = Convert.ToString(entry.TemplateColor);
                key += color;
            }

            ImageProperty props = ImageProperty.None;
            if (showMask)
            {
                props |= ImageProperty.Mask;
            }
            if (entry.IsShortcut)
            {
                props |= ImageProperty.Shortcut;
            }
            // Keys are built as base key, then colour number, then "Mask", then "Shortcut". For
            // example, a shortcut folder with TemplateColor 255 gives "Folder255MaskShortcut",
            // while its base image stays under "Folder". Each distinct combination is drawn once
            // and then reused from the cache.
            key = GetImageKey(key, props);

            // The small and large lists are given identical keys, so one ImageKey on the item
            // resolves in every view mode. Add to both lists or to neither.
            if (!this.smallList.Images.ContainsKey(key))
            {
				Image image = this.smallList.Images[smallBackupKey];
				if (showMask)
				{
					System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(entry.TemplateColor);
					image = Metadata.UI.Utility.IconsUtil.DrawIconColor(image, color);
				}

				if (entry.IsShortcut)
				{
					image = Utility.IconsUtil.GetOverlayIcon(image, Properties.Resources.Shortcut, false).ToBitmap(); 
				}
				this.smallList.Images.Add(key, image);
            }

			if (!this.largeList.Images.ContainsKey(key))
			{
				Image image = this.largeList.Images[smallBackupKey];
				if (showMask)
				{
					System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(entry.TemplateColor);
					image = Metadata.UI.Utility.IconsUtil.DrawIconColor(image, color);
				}

				if (entry.IsShortcut)
				{
					image = Utility.IconsUtil.GetOverlayIcon(image, Properties.Resources.ShortcutBig, true).ToBitmap(); 
				}
				this.largeList.Images.Add(key, image);
			}

            return key;
        }
        private static bool HasProperty(ImageProperty p1, ImageProperty p2)
        {
            // This is true only when every flag in p2 is set in p1.
            return (p1 & p2) == p2;
        }

        private static string GetImageKey(string baseKey, ImageProperty imgProp)
        {
            // Mask is always appended before Shortcut, so the same flags always produce the same
            // key.
            StringBuilder sb = new StringBuilder(baseKey);
            if (HasProperty(imgProp, ImageProperty.Mask))
            {
                sb.Append(IMaskSuffix);
            }

            if (HasProperty(imgProp, ImageProperty.Shortcut))
            {
                sb.Append(IShortcutSuffix);
            }

            return sb.ToString();
        }

        /// <summary>
        /// handles the selected item changed in the folder view.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">the event arguments</param>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        private void folderView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.SelectedItemsChanged != null)
            {
                // The inner ListView is forwarded as the sender, not this control.
                this.SelectedItemsChanged(sender, e);
            }
        }

        private void FolderViewer_DoubleClick(object sender, EventArgs e)
        {
            if (this.OpenItem != null)
            {
                // Only the first selected item is opened. Nothing is raised when no item is
                // selected or when its Tag is not an IHasColumnObject.
                ListView.SelectedListViewItemCollection items = this.folderView.SelectedItems;
                if (items.Count == 0)
                {
                    return;
                }

                Obnevio.Metadata.ComponentModel.IHasColumnObject data = 
                    items[0].Tag as Obnevio.Metadata.ComponentModel.IHasColumnObject;
                if (data == null)
                {
                    return;
                }
                // Here the sender is this control, unlike SelectedItemsChanged.
                this.OpenItem(this, new Obnevio.Metadata.EventArgs<Obnevio.Metadata.ComponentModel.IHasColumnObject>(data));
            }
        }
        #endregion

        #region Designer Generated Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters")]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntryBrowserViewer));
            this.folderView = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // folderView
            // 
            this.folderView.AllowColumnReorder = true;
            resources.ApplyResources(this.folderView, "folderView");
            this.folderView.ForeColor = System.Drawing.SystemColors.WindowText;
            this.folderView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.folderView.HideSelection = false;
            this.folderView.LabelEdit = true;
            this.folderView.Name = "folderView";
            this.folderView.UseCompatibleStateImageBehavior = false;
            this.folderView.View = System.Windows.Forms.View.Details;
            this.folderView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.folderView_ItemSelectionChanged);
            this.folderView.DoubleClick += new System.EventHandler(this.FolderViewer_DoubleClick);
            this.folderView.SelectedIndexChanged += new System.EventHandler(this.folderView_SelectedIndexChanged);
            // 
            // EntryBrowserViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.folderView);
            this.Name = "EntryBrowserViewer";
            this.Load += new System.EventHandler(this.FolderViewer_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
