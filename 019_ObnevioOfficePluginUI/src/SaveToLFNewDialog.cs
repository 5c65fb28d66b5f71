using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Resource;
using Obnevio.OfficePlugin.UI.Event;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.WebAccess.ClientLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Utility = Obnevio.OfficePlugin.Base.Utility;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// A dialog to save a document to Obnevio repository.
    /// </summary>
    public partial class SaveToLFNewDialog : SaveAttachFormDialog
    {
        // registry value that holds the dialog position and size for next showing
        private const string PositionValueName = "SaveToLFDialogPos";
        /// <summary>
        /// Value name that SavePositionInfo writes the viewer column layout under and
        /// LoadPositionInfo reads it back from, paired with PositionValueName.
        /// </summary>
        private const string ColumnsValueName = "SaveToLFColumns";

        /// <summary>
        /// Entries captured by the last Cut or Copy. A fully successful paste clears the list, and
        /// CheckContextMenu enables Paste only while it is non-empty.
        /// </summary>
        private List<CommonEntryItem> mvEntries = new List<CommonEntryItem>();
        /// <summary>
        /// Folder path that was current when the entries were captured. For a Cut, CheckContextMenu
        /// compares it with CurrentPath to stop a paste back into the same folder unless a single
        /// subfolder is selected as the target.
        /// </summary>
        private string mvPath;
        /// <summary>
        /// Connector the entries were captured from. Paste is enabled only while it equals
        /// CurrentConnector, so entries never move between repositories.
        /// </summary>
        private IOPConnector mvConnector;
        /// <summary>
        /// Kind of the pending paste. Copy is the first member, so a new dialog starts in copy
        /// mode.
        /// </summary>
        private enum MoveType { Copy, Cut }
        /// <summary>
        /// Used with BeginInvoke so the folder refresh after a rename runs once the label-edit
        /// handler has returned.
        /// </summary>
        private delegate void RefreshFolderDelegate();
        private MoveType moveType;
        /// <summary>
        /// Display name of the item being renamed, set when a label edit starts and reset to null
        /// when it ends. An empty value makes the edit cancel.
        /// </summary>
        private string origLabel;
        /// <summary>
        /// Set on the first call to BrowserToRecent. That method is called both from Load and from
        /// the worker's completion, so this flag keeps the navigation to a single run.
        /// </summary>
        private bool browsered;

        //for setting keyboard focus in Win8.1 and higher version of Windows
        private Control focused;

        /// <summary>
        /// Creates the dialog
        /// </summary>
        public SaveToLFNewDialog()
        {
            // Must run before the next two lines: SetRightToLeftLayout touches contextMenu, which
            // exists only after InitializeComponent.
            this.InitializeComponent();
            // With this set, DoWork waits for the application to load its repositories, the
            // completion handler merges every application connector, and Load enables the Tools
            // button. A caller can clear it after construction to restrict the dialog to
            // InitConnector.
            this.LoadConnectors = true;
            this.SetRightToLeftLayout();
        }

        /// <summary>
        /// Occurs whenever needs metadata info
        /// </summary>
        public event EventHandler<ShowMetadataEventArgs> ShowMetadata;

        /// <summary>
        /// Occurs whenever the entry some name exists in the current folder
        /// </summary>
        public event EventHandler<NameConflictEventArgs> NameConflict;

        /// <summary>
        /// Makes the recent-folder key name end with the host executable's name so each host keeps
        /// a separate recent list.
        /// </summary>
        static SaveToLFNewDialog()
        {
            string exeFilename = EventLogger.MainModuleAppName;
            // If the module name is empty, RecentFolderKeyName keeps the value it already had.
            if (!string.IsNullOrEmpty(exeFilename))
            {
                RecentFolderKeyName = RecentFolderKeyNamePrefix + exeFilename;
            }

        }

        #region properties

        /// <summary>
        /// The types list for filenames
        /// </summary>
        public FileTypeFilter[] Filters { get; set; }

        /// <summary>
        /// The zero based index of the filter.
        /// </summary>
        public int FilterIndex { get; set; }

        /// <summary>
        /// The file to be saved to LF repository.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// The flag indicates it's a Obnevio MS Office document.
        /// </summary>
        public bool IsObnevioDoc { get; set; }

        /// <summary>
        /// The final new file name.
        /// </summary>
        public string FileName
        {
            // Builds the name to save from the typed text and the selected filter's extension,
            // following the connector's KeepExtension option. Example with filter "docx": with
            // KeepExtension on, "Report" becomes "Report.docx"; with it off, "Report.docx" becomes
            // "Report", while ".docx" alone is left as is because its length equals the
            // extension's. EndsWith here is case-sensitive, so "Report.DOCX" is neither extended
            // nor trimmed.
            get
            {
                string ext = string.Empty;
                // A FilterIndex of -1, which Load sets when there are no filters, or any index
                // outside the range leaves ext empty. Filters itself must not be null here.
                if (this.FilterIndex >= 0 && this.FilterIndex < this.Filters.Length)
                {
                    ext = "." + this.Filters[this.FilterIndex].Extension;
                }

                string name = comboFileName.Text;

                // if keep extension enabled, the short name is different comparing to the LF one
                if (string.IsNullOrEmpty(ext))
                {
                    return name;
                }

                // With no current connector, the text is returned as typed, with no extension
                // added or removed.
                if (CurrentConnector != null)
                {
                    if (CurrentConnector.GetOptions().KeepExtension)
                    {
                        if (!name.EndsWith(ext)) { name += ext; }
                    }
                    else if (name.EndsWith(ext) && name.Length != ext.Length)
                    {
                        name = name.Substring(0, name.Length - ext.Length);
                    }
                }

                return name;
            }
            // An empty name also disables the file-name box.
            set { comboFileName.Text = value; comboFileName.Enabled = !string.IsNullOrEmpty(value); }
        }

        /// <summary>
        /// Gets the volume to put the new doc.
        /// </summary>
        [ReadOnly(true)]
        public string Volume
        {
            // Index 0 of comboVolume holds a resource string, not a CommonVolume, so choosing it
            // returns null. bnSave_Click then falls back to the folder's own volume.
            get
            {
                if (comboVolume.SelectedItem is CommonVolume)
                {
                    CommonVolume vol = ((CommonVolume)comboVolume.SelectedItem);
                    if (vol != null)
                    {
                        return vol.Name;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the classification level. Zero for none.
        /// </summary>
        public int ClassificationLevel
        {
            // -1 means the combo is disabled, either because the folder has no level or because
            // the list is hidden. 0 means the "none" string at index 0 is selected. Any other
            // value is the ID of the chosen level.
            get
            {
                if (comboClassLevel.Enabled)
                {
                    if (comboClassLevel.SelectedItem is CommonClassificationLevel)
                    {
                        CommonClassificationLevel level = (CommonClassificationLevel)comboClassLevel.SelectedItem;
                        if (level != null)
                        {
                            return level.ID;
                        }
                    }
                    return 0;
                }
                else
                {
                    return -1;
                }

            }
        }

        /// <summary>
        /// Gets the connector after the dialog is closed.
        /// </summary>
        public IOPConnector InitConnector { get; set; }

        /// <summary>
        /// Gets or sets the init folder path.
        /// </summary>
        public string InitPath { get; set; }

        /// <summary>
        /// Represents a metadata value for an entry.
        /// </summary>
        public CommonMetadataValue MetadataValue { get; set; }

        /// <summary>
        /// Represents the document signature associated with the entry.
        /// </summary>
        public CommonDocumentSignature DocSignature { get; set; }

        /// <summary>
        /// Creates the tooltip and its timer on first use. The timer's tick stops the timer and
        /// hides the tip on comboRecent after 1500 ms.
        /// </summary>
        private ToolTip PathTip
        {
            get
            {
                if (pathTip == null)
                {
                    // The tooltip is built for right-to-left layout when the form itself is
                    // right-to-left.
                    pathTip = new Obnevio.Metadata.UI.ToolTip(RightToLeft == RightToLeft.Yes);
                    pathTipTimer = new Timer();
                    pathTipTimer.Interval = 1500;
                    pathTipTimer.Tick += new EventHandler(PathTipTimer_Tick);
                }
                return pathTip;
            }
        }

        #endregion

        /// <summary>
        /// Sets every visible string from the resources and then calls the base method last.
        /// </summary>
        protected override void LoadLocalizedStrings()
        {
            this.tilesToolStripMenuItem.Text = Properties.Resources.RES12054;
            this.detailsToolStripMenuItem.Text = Properties.Resources.RES12056;

            this.lbRecent.Text = Properties.Resources.RES13579;
            this.lbFileName.Text = Properties.Resources.Label_SaveToLF_Name;
            // Each combo's accessible name is copied from its label, so the label text must be
            // assigned first.
            this.comboFileName.AccessibleName = this.lbFileName.Text;

            this.lbSaveType.Text = Properties.Resources.RES12025;
            this.comboSaveType.AccessibleName = this.lbSaveType.Text;
            this.lbSearch.Text = Properties.Resources.SearchTitle;
            this.bnSave.Text = Properties.Resources.RES12026;
            this.bnCancel.Text = Properties.Resources.RES12009;
            this.bnHelp.Text = Properties.Resources.RES12074;

            this.lbVolume.Text = Properties.Resources.RES12065;
            this.comboVolume.AccessibleName = this.lbVolume.Text;
            this.lbClassLevel.Text = Properties.Resources.RES13603;
            this.comboClassLevel.AccessibleName = this.lbClassLevel.Text;

            this.attachRepositoryToolStripMenuItem.Text = Properties.Resources.RES12038;
            this.detachRepositoryToolStripMenuItem.Text = Properties.Resources.Detach_Repository;
            this.logOffToolStripMenuItem.Text = Properties.Resources.RES13616;

            this.searchAnnotationsToolStripMenuItem.Text = Properties.Resources.RES13536;
            this.searchEntryNamesToolStripMenuItem.Text = Properties.Resources.RES13534;
            this.searchTextToolStripMenuItem.Text = Properties.Resources.RES13533;
            this.searchFieldsToolStripMenuItem.Text = Properties.Resources.RES13535;

            this.Text = Properties.Resources.RES12031;
            //  Context menu
            this.menuViews.Text = Properties.Resources.RES12053;
            this.menuTiles.Text = Properties.Resources.RES12054;
            this.menuDetails.Text = Properties.Resources.RES12056;
            this.menuCut.Text = Properties.Resources.RES12058;
            this.menuCopy.Text = Properties.Resources.RES12059;
            this.menuPaste.Text = Properties.Resources.RES12060;
            this.menuRename.Text = Properties.Resources.RES12061;
            this.menuRefresh.Text = Properties.Resources.RES12062;
            this.menuNewFolder.Text = Properties.Resources.RES12018;

            // Toolbar
            this.bnUpLevel.Text = Properties.Resources.RES12035;

            this.bnView.Text = Properties.Resources.RES12053;
            this.bnTools.Text = Properties.Resources.RES12038;
            this.bnNewFolder.Text = Properties.Resources.RES12018;
            this.bnSearch.Text = Properties.Resources.RES_QUICK_SEARCH;

            // ToolTips
            this.bnUpLevel.ToolTipText = Properties.Resources.RES12035;
            this.bnView.ToolTipText = Properties.Resources.RES12053;
            this.bnTools.ToolTipText = Properties.Resources.RES12038;
            this.bnNewFolder.ToolTipText = Properties.Resources.RES12018;
            this.bnSearch.ToolTipText = Properties.Resources.RES_QUICK_SEARCH;

            base.LoadLocalizedStrings();
        }

        /// <summary>
        /// contextMenu is attached to the viewer rather than placed in the form's control tree, so
        /// it is given the form's RightToLeft setting here.
        /// </summary>
        protected override void SetRightToLeftLayout()
        {
            base.SetRightToLeftLayout();
            this.contextMenu.RightToLeft = this.RightToLeft;
        }

        #region Operations

        /// <summary>
        /// Begins with the button enabled and clears the flag for each failing check: no current
        /// path, no authenticated connector or no create-document feature right, no folder or a
        /// record-series folder, an empty name, and finally a missing create right when the name is
        /// new.
        /// </summary>
        private void UpdateSaveButton()
        {
            bool enabled = true;

            // The order of the checks does not matter because every branch can only set the flag
            // to false.
            if (string.IsNullOrEmpty(CurrentPath))
            {
                enabled = false;
            }
            // The feature right is checked only after the null and authentication test, because
            // the else-if would otherwise call into a null connector.
            if (CurrentConnector == null || !CurrentConnector.Authenticated)
            {
                enabled = false;
            }
            else if (!CurrentConnector.HasFeatureRight(CommonFeatureRights.LFFeatureCreateDocumentEntry))
            {
                enabled = false;
            }

            // folderEntry is null for the repository-list node, the starred area and search
            // results. The else-if also disables saving when the browser's selected node is this
            // same folder and that folder is a record series.
            if (folderEntry == null)
            {
                enabled = false;
            }
            else if (foldBrsCtrl.SelectedEntryItem != null &&
                foldBrsCtrl.SelectedEntryItem.Id == folderEntry.Id &&
                foldBrsCtrl.SelectedEntryItem.IsRecordSeries)
            {
                // disable the button in almost all places within a RecordSeries;
                enabled = false;
            }

            // The raw text is checked before FileName is read, because the getter may add an
            // extension to an empty string.
            if (string.IsNullOrEmpty(comboFileName.Text))
            {
                enabled = false;
            }
            if (enabled)
            {
                // FileName can differ from the typed text by an added or removed extension, so
                // clashes are checked against the final name.
                string newEntryName = FileName;
                if (string.IsNullOrEmpty(newEntryName))
                {
                    enabled = false;
                }
                else
                {
                    // Name clashes are found by an invariant, case-insensitive comparison against
                    // the listed children, so "report.docx" clashes with "Report.docx".
                    CommonEntryItem sameNameItem = allChildItems.FirstOrDefault(item => newEntryName.Equals(item.DisplayName, StringComparison.InvariantCultureIgnoreCase));
                    // The folder's create-document right is needed only for a new name. When the
                    // name clashes, the button stays enabled and bnSave_Click decides between
                    // overwrite, rename or refusal.
                    if (sameNameItem == null)
                    {
                        if (!(folderEntry.HasRight(CommonEntryRights.LFEntryRightCreateDocument)))
                        {
                            enabled = false;
                        }
                    }
                }
            }

            bnSave.Enabled = enabled;
        }

        /// <summary>
        /// Fills the level list with a "none" string first, then only the levels whose ID does not
        /// exceed the folder's level, and selects the folder's own level. Example: levels 1, 2, 3
        /// with a folder at level 2 give [None, 1, 2] with index 2 selected. A folder at level 0
        /// leaves the combo disabled, so ClassificationLevel returns -1.
        /// </summary>
        void UpdateClassificationLevel()
        {
            // Returning here also avoids using CurrentConnector, which is null whenever the
            // location was reset with no folder.
            if (folderEntry == null)
            {
                lbClassLevel.Visible = false;
                comboClassLevel.Visible = false;
                return;
            }

            ICollection<CommonClassificationLevel> levels = CurrentConnector.GetClassificationLevels();
            bool visible = levels.Count > 0;
            bool enabled = true;
            // Without the classify privilege the row is hidden even when levels exist.
            if (!CurrentConnector.HasPrivilege(CommonPrivileges.LFPrivilegeClassifyDocument))
            {
                visible = false;
            }

            int currentLevel = folderEntry.ClassificationLevel;
            // A folder without a positive level keeps the combo disabled, though it may still be
            // visible.
            if (currentLevel <= 0)
            {
                enabled = false;
            }

            // The list is rebuilt on every location change, so the selection made in another
            // folder does not carry over.
            comboClassLevel.Items.Clear();
            comboClassLevel.Items.Add(Properties.Resources.NoneLevelName);
            int index = 0;
            foreach (CommonClassificationLevel level in levels)
            {
                // don't allow to pick a higher one
                if (level.ID <= currentLevel)
                {
                    comboClassLevel.Items.Add(level);
                    // the one we used to save LF doc
                    if (level.ID == currentLevel)
                    {
                        index = comboClassLevel.Items.Count - 1;
                    }
                }
            }

            lbClassLevel.Visible = visible;
            // Both are plain bools, so & gives the same result as &&: enabled only when also
            // visible.
            comboClassLevel.Enabled = enabled & visible;
            comboClassLevel.Visible = visible;
            comboClassLevel.SelectedIndex = index;
        }

        /// <summary>
        /// Fills the volume list with a placeholder string followed by the connector's writable
        /// volumes, and selects the connector's default volume. Example: default volume 5 with
        /// volumes [3, 5] gives [placeholder, 3, 5] with index 2 selected. If the default is not
        /// writable, the placeholder stays selected and Volume returns null.
        /// </summary>
        void UpdateVolumes()
        {
            // With no folder the row is only disabled; its visibility is left as it was, and Load
            // hides it at first.
            if (folderEntry == null)
            {
                lbVolume.Enabled = comboVolume.Enabled = false;
                return;
            }

            // The row becomes visible the first time a folder is reached, unless the connector
            // info asks to hide it. This method never hides it again.
            if (!CurrentConnector.GetConnectorInfo().HideVolumeSelection)
            {
                this.lbVolume.Visible = this.comboVolume.Visible = true;
            }
            lbVolume.Enabled = comboVolume.Enabled = true;
            int defaultVol = CurrentConnector.GetOptions().DefaultVolume;
            comboVolume.Items.Clear();
            comboVolume.Items.Add(Properties.Resources.RES12063);
            ICollection<CommonVolume> vSet = CurrentConnector.GetWritableVolumes();
            int index = 0; // the selected item index
            foreach (CommonVolume v in vSet)
            {
                comboVolume.Items.Add(v);
                if (v.Id == defaultVol)
                {
                    index = comboVolume.Items.Count - 1;
                }
            }

            comboVolume.SelectedIndex = index;
        }

        /// <summary>
        /// Moves a path to the top of the recent list, removing any equal entries first, and
        /// selects it. The SelectedIndexChanged handler is detached while the list changes, because
        /// that handler calls back into this method. Any exception is logged as a warning.
        /// </summary>
        private void AddRecentPath(ObnevioPath repoPath)
        {
            try
            {
                this.comboRecent.SelectedIndexChanged -= new System.EventHandler(this.comboRecent_SelectedIndexChanged);
                // repoPath.Repository must be a connector key. The stored entry uses the
                // repository's display name instead, which is the form
                // comboRecent_SelectedIndexChanged and BrowserToRecent map back to a key.
                ObnevioPath path = new ObnevioPath(connectors[repoPath.Repository].RepositoryAdapter.DisplayName, repoPath.Path);
                // The loop runs backwards so RemoveAt does not shift the items still to be
                // checked.
                for (int i = comboRecent.Items.Count - 1; i >= 0; i--)
                {
                    ObnevioPath p = comboRecent.Items[i] as ObnevioPath;
                    if (path.Equals(p))
                    {
                        comboRecent.Items.RemoveAt(i);
                    }
                }

                comboRecent.Items.Insert(0, path);
                comboRecent.SelectedIndex = 0;
                this.comboRecent.SelectedIndexChanged += new System.EventHandler(this.comboRecent_SelectedIndexChanged);
            }
            catch (Exception x)
            {
                EventLogger.LogWarning(x.ToString());
            }
        }

        private void LoadRecentFolders()
        {
            this.LoadRecentFolders(this.comboRecent);
        }

        private void SaveRecentFolders()
        {
            this.SaveRecentFolders(this.comboRecent);
        }

        private void LoadPositionInfo()
        {
            // Restores the window position, the column layout and the splitter position through
            // the base helper, under this dialog's own value names.
            this.LoadPositionInfo(PositionValueName, ColumnsValueName, this.foldViewerCtrl, this.viewSplitContainer);
        }

        private void SavePositionInfo()
        {
            this.SavePositionInfo(PositionValueName, ColumnsValueName, this.foldViewerCtrl, this.viewSplitContainer);
        }

        /// <summary>
        /// Base-class entry point that clears the current location to no connector and no folder.
        /// </summary>
        protected override void ChangeCurrentLocation()
        {
            this.ChangeCurrentLocation(null, null);
        }

        /// <summary>
        /// Changes viewer location.
        /// </summary>
        /// <param name="connector">The new connector</param>
        /// <param name="folder">The new folder. Pass null for root</param>
        private void ChangeCurrentLocation(IOPConnector connector, CommonEntry folder)
        {
            // A null folder (repository list, starred area or search results) marks the view as
            // search results, which makes RefreshFolder rerun the quick search instead of
            // reloading a folder.
            this.searchResultsNode = (folder == null);
            CurrentConnector = connector;
            folderEntry = folder;
            UpdateVolumes();
            UpdateClassificationLevel();

            if (CurrentConnector != null && !string.IsNullOrEmpty(CurrentPath))
            {
                // Only the combo's text changes here; the recent list itself is updated by
                // AddRecentPath when a path is chosen or saved to.
                this.comboRecent.Text = (new ObnevioPath(CurrentConnector.RepositoryAdapter.DisplayName, CurrentPath)).ToString();
            }
            this.bnNewFolder.Enabled = CurrentConnector != null && !string.IsNullOrEmpty(CurrentPath);
            this.menuNewFolder.Enabled = this.bnNewFolder.Enabled;
            // "\\" is a repository root, which has no parent to go up to.
            this.bnUpLevel.Enabled = CurrentConnector != null && !string.IsNullOrEmpty(CurrentPath) && CurrentPath != "\\";
            this.logOffToolStripMenuItem.Enabled = CurrentConnector != null && CurrentConnector.Authenticated;
            UpdateSaveButton();

            // Quick search needs an authenticated connector that holds the simple-search feature
            // right.
            bool enabled = CurrentConnector != null && CurrentConnector.Authenticated
                && CurrentConnector.HasFeatureRight(CommonFeatureRights.LFFeatureSimpleSearch);
            this.toolStripSearchTerm.Enabled = enabled;
            this.bnSearch.Enabled = enabled;

            if (CurrentConnector != null && CurrentConnector.Authenticated)
            {
                // Grouping and icon style come from the connector's options. Without an
                // authenticated connector the viewer is emptied instead.
                this.foldViewerCtrl.GroupedByEntryType = CurrentConnector.GetOptions().ColumnGroupedByFoldersAndDocuments;
                this.foldViewerCtrl.ShowObnevioIcons = !CurrentConnector.GetOptions().UseElectronicIcon;
                UpdateQuickSearchOptions(CurrentConnector);
            }
            else
            {
                this.foldViewerCtrl.FillContent(null);
            }
            CheckContextMenu();
        }

        /// <summary>
        /// Update quick search options using connector setting.
        /// </summary>
        /// <param name="connector">Used to update quick search options.</param>
        private void UpdateQuickSearchOptions(IOPConnector connector)
        {
            // Sets the four search-scope menu items from the connector's stored quick-search
            // settings through the base helper.
            UpdateQuickSearchOptions(connector,
                this.searchTextToolStripMenuItem,
                this.searchAnnotationsToolStripMenuItem,
                this.searchFieldsToolStripMenuItem,
                this.searchEntryNamesToolStripMenuItem);
        }

        private void comboBoxSaveType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The combo's index is used as FilterIndex, which only works while comboSaveType holds
            // exactly Filters in the same order, as Load adds them.
            this.FilterIndex = this.comboSaveType.SelectedIndex;
            this.FillContentViewer();
        }

        private void comboBoxFileName_TextUpdate(object sender, System.EventArgs e)
        {
            // Typing can clear the name or create or remove a clash, so the Save button is checked
            // again on each text change.
            this.UpdateSaveButton();
        }

        // Change to detail mode
        private void detailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.foldViewerCtrl.ChangeViewStyle(View.Details);
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            Utility.HelpUrl.ShowHelp(102);
        }

        private void comboBoxFileName_SelectedValueChanged(object sender, EventArgs e)
        {
            UpdateSaveButton();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // The Cancel button's DialogResult is Cancel, which closes the dialog. This handler
            // clears the current location first.
            this.ChangeCurrentLocation(null, null);
        }

        // Change to Tile view
        private void tileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.foldViewerCtrl.ChangeViewStyle(View.Tile);
        }

        /// <summary>
        /// Retrieves repositories from Obnevio Server.
        /// </summary>
        void SaveToLFNewDialog_Shown(object sender, EventArgs e)
        {
            // The worker starts only once the form is visible, so the dialog shows while
            // repositories load. The false argument reaches DoWork as e.Argument.
            this.workerRetrieveRepos.RunWorkerAsync(false);
        }

        /// <summary>
        /// Loads the chosen browser node into allChildItems and the viewer. An empty ConnectorID
        /// (the repository-list node) leaves connector and folder null, so the view is cleared. A
        /// starred node lists the user area with no folder. Any other node fetches the folder and
        /// its children and then refreshes that node's subfolders in the browser.
        /// </summary>
        private void foldBrsCtrl_FolderSelected(object sender, FolderBrowserEventArgs e)
        {
            try
            {
                IOPConnector connector = null;
                CommonEntry folder = null;
                ObnevioPath repoPath = null;

                // The previous folder's items are dropped before the new listing is added, so the
                // filter and clash checks never mix two folders.
                this.allChildItems.Clear();
                if (!string.IsNullOrEmpty(e.ConnectorID))
                {
                    connector = this.connectors[e.ConnectorID];
                    if (e.Starred)
                    {
                        this.allChildItems.AddRange(connector.GetUserAreaListing(UserAreaName, this.foldViewerCtrl.GetColumns()));
                    }
                    else
                    {
                        folder = connector.GetEntry(e.EntryId);
                        this.allChildItems.AddRange(connector.GetEntryListing(e.EntryId, this.foldViewerCtrl.GetColumns()));
                        // The browser path is keyed by connector ID, not by display name.
                        repoPath = new ObnevioPath(e.ConnectorID, folder.Path);
                    }
                }

                // ChangeCurrentLocation must come before FillContentViewer and UpdateSubFolders so
                // the volume, level and button state match the new folder.
                ChangeCurrentLocation(connector, folder);
                this.FillContentViewer();

                if (repoPath != null)
                {
                    bool hasStarred = false;
                    // The Select is lazy, so each item is wrapped only when UpdateSubFolders
                    // enumerates it, still as an item of allChildItems.
                    IEnumerable<ObnevioEntryItem> entries = this.allChildItems.Select(item => new ObnevioEntryItem(repoPath.Repository, item.Id, item.DisplayName, item.Path,
                        item.Extension, item.Template, item.IsWeb, item.IsRoot, item.IsShortcut, item.IsFolder, item.IsRecordSeries, item.IsRecordFolder, item.TemplateColor, item.ClassificationLevel, item.VolumeName));
                    // Entry ID 1 is the one this class fetches when opening a repository's root.
                    // Only there does it check whether the user area has any entries, which
                    // decides whether a starred node is shown.
                    if (e.EntryId == 1)
                    {
                        hasStarred = connector.GetUserAreaListing(UserAreaName, new string[0]).Count > 0;
                    }

                    foldBrsCtrl.UpdateSubFolders(repoPath, entries, hasStarred);
                }
            }
            catch (Exception err)
            {
                // Any failure in the connector calls is reported in an error box and the view is
                // left as far as it got.
                LFMessageBoxUtil.ShowException(Properties.Resources.ERROR_CAPTAIN, err);
            }
        }

        /// <summary>
        /// Like FolderSelected, but used when the browser needs a node's children. Errors are shown
        /// in a message box, except BogusException, which is ignored silently. The browser and
        /// viewer are then updated with whatever was loaded, which may be an empty list.
        /// </summary>
        private void foldBrsCtrl_ItemsRequired(object sender, FolderBrowserEventArgs e)
        {
            // e.ConnectorID == null for "\" node
            if (e.ConnectorID == null) { return; }

            IOPConnector connector = this.connectors[e.ConnectorID];
            CommonEntry folder = null;
            this.allChildItems.Clear();
            // The starred node lists the user area and resets the location with no folder, so the
            // dialog is in search-results mode and saving is disabled.
            if (e.Starred)
            {
                try
                {
                    this.allChildItems.AddRange(connector.GetUserAreaListing(UserAreaName, this.foldViewerCtrl.GetColumns()));
                }
                catch (Exception err)
                {
                    if (!(err is BogusException))
                    {
                        MessageBoxUtil.ShowMessage(err.Message, Properties.Resources.RES13502);
                    }
                }

                ChangeCurrentLocation(connector, null);
                this.FillContentViewer();
                return;
            }

            // hasStarred stays false unless the repository root (entry ID 1) is being expanded and
            // its user area is not empty.
            bool hasStarred = false;
            IEnumerable<ObnevioEntryItem> entries;
            try
            {
                folder = connector.GetEntry(e.EntryId);
                allChildItems.AddRange(connector.GetEntryListing(e.EntryId, foldViewerCtrl.GetColumns()));

                if (e.EntryId == 1)
                {
                    hasStarred = connector.GetUserAreaListing(UserAreaName, new string[0]).Count > 0;
                }
            }
            catch (Exception err)
            {
                if (!(err is BogusException))
                {
                    MessageBoxUtil.ShowMessage(err.Message, Properties.Resources.RES13502);
                }
            }

            // Unlike FolderSelected, the path comes from the event instead of the fetched folder,
            // so the browser can still be updated when GetEntry failed.
            ObnevioPath repoPath = new ObnevioPath(e.ConnectorID, e.EntryPath);
            entries = allChildItems.Select(item => new ObnevioEntryItem(repoPath.Repository, item.Id, item.DisplayName, item.Path,
                item.Extension, item.Template, item.IsWeb, item.IsRoot, item.IsShortcut, item.IsFolder, item.IsRecordSeries, item.IsRecordFolder, item.TemplateColor, item.ClassificationLevel, item.VolumeName));

            this.foldBrsCtrl.UpdateSubFolders(repoPath, entries, hasStarred);

            // If GetEntry threw, folder is still null here and the location becomes a
            // search-results view for this connector.
            ChangeCurrentLocation(connector, folder);

            this.FillContentViewer();
        }

        private void foldBrsCtrl_SelectionChanged(object sender, FolderBrowserEventArgs e)
        {
            // The record-series check in UpdateSaveButton depends on the browser's selected node,
            // so a change of selection re-evaluates it.
            UpdateSaveButton();
        }

        private void bnNewFolder_Click(object sender, System.EventArgs e)
        {
            // New-folder creation is handled by the base helper, which is given both the viewer
            // and the browser.
            AddNewFolder(this.foldViewerCtrl, this.foldBrsCtrl);
        }

        /// <summary>
        /// Navigates to the recent path the user picked. Recent entries hold a display name, which
        /// is mapped back to a connector key by matching RepositoryAdapter.DisplayName. If the
        /// browser cannot find the node, the stale entry is removed from the list; otherwise it
        /// moves to the top.
        /// </summary>
        private void comboRecent_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // -1 happens when the list selection is cleared, which includes the removal branch
                // below re-raising this event.
                if (this.comboRecent.SelectedIndex < 0)
                {
                    return;
                }

                ObnevioPath recentPath = this.comboRecent.Items[this.comboRecent.SelectedIndex] as ObnevioPath;

                foreach (IOPConnector connector in this.connectors.Values)
                {
                    // if repository exists
                    if (connector.RepositoryAdapter.DisplayName == recentPath.Repository)
                    {
                        // If no connector's display name matches, the path keeps its stored
                        // repository name and SelectFolder is given that instead.
                        recentPath = new ObnevioPath(connector.RepositoryAdapter.Name, recentPath.Path);
                        break;
                    }
                }

                if (recentPath != null)
                {
                    this.foldBrsCtrl.SelectFolder(recentPath);
                    if (!this.foldBrsCtrl.NodeExisted)
                    {
                        // Setting SelectedIndex to -1 raises this handler again, which returns at
                        // the guard above.
                        this.comboRecent.Items.RemoveAt(this.comboRecent.SelectedIndex);
                        this.comboRecent.SelectedIndex = -1;
                    }
                    else
                    {
                        // AddRecentPath detaches this handler while it reorders the list, so this
                        // does not recurse.
                        this.AddRecentPath(recentPath);
                    }
                }
            }
            catch (Exception err)
            {
                LFMessageBoxUtil.ShowException(Properties.Resources.ERROR_CAPTAIN, err);
            }
        }

        /// <summary>
        /// Save the LF document to the repository when the button clicked.
        /// </summary>
        private void bnSave_Click(object sender, EventArgs e)
        {
            // The checks below all use the final name from FileName, with the extension already
            // added or removed.
            string newEntryName = FileName;
            // "." and ".." are rejected as names, and so is any name containing a backslash or
            // "../". Example: "a\\b" is refused, while "a/b" passes these two checks.
            if (newEntryName == "." || newEntryName == "..")
            {
                MessageBoxUtil.ShowError(Properties.Resources.RES13560, Properties.Resources.ERROR_CAPTAIN);
                return;
            }
            if (newEntryName.Contains("\\") || newEntryName.Contains("../"))
            {
                MessageBoxUtil.ShowError(Properties.Resources.RES13560, Properties.Resources.ERROR_CAPTAIN);
                return;
            }

            // check volumn is there
            bool found = true;
            // The placeholder item gives a null Volume, in which case the current folder's volume
            // is used instead.
            string volumeName = this.Volume;
            if ((string.IsNullOrEmpty(volumeName)) && (this.folderEntry.Volume != null))
            {
                volumeName = this.folderEntry.Volume.Name;
            }

            if (string.IsNullOrEmpty(volumeName))
            {
                found = false;
            }
            else
            {
                bool exist = false;
                // The chosen volume must match one of the listed writable volumes, compared
                // case-insensitively. Example: with the placeholder selected, a folder volume
                // "DEFAULT" matches a listed "Default".
                foreach (Object item in this.comboVolume.Items)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    if (item is CommonVolume)
                    {
                        if (string.Compare(((CommonVolume)item).Name, volumeName, true) == 0)
                        {
                            exist = true;
                            break;
                        }
                    }
                }

                if (!exist)
                {
                    found = false;
                }
            }

            // If no volume can be resolved, or it is not among the writable ones, the save stops
            // and the dialog stays open.
            if (!found)
            {
                MessageBoxUtil.ShowMessage(Properties.Resources.Error_Volume_Not_Found, Properties.Resources.ERROR_CAPTAIN);
                return;
            }

            // needConfirm turns false only when a NameConflict handler accepts overwriting, and
            // then the metadata step runs only for a Obnevio document. With no handler attached,
            // an allowed clash is not asked about here.
            bool needConfirm = true;
            // Uses the same invariant, case-insensitive match as UpdateSaveButton.
            CommonEntryItem nameConflictChild = allChildItems.FirstOrDefault(item => newEntryName.Equals(item.DisplayName, StringComparison.InvariantCultureIgnoreCase));
            if (nameConflictChild != null)
            {
                // A clash that cannot be overwritten (overwrite not allowed, a folder, or a
                // shortcut) shows a warning, puts a candidate name in the box and returns. The
                // user must press Save again.
                if (!AllowOverwrite || !nameConflictChild.IsDocument || nameConflictChild.IsShortcut)
                {
                    MessageBoxUtil.ShowWarning(String.Format(Properties.Resources.ERR13037, newEntryName), Properties.Resources.WARNING_CAPTAIN);
                    this.comboFileName.Text = this.GetCandidateName(newEntryName);
                    return;
                }

                // With no NameConflict subscriber, an allowed clash goes straight on to the
                // metadata step with needConfirm still true.
                if (NameConflict != null)
                {
                    NameConflictEventArgs ne = new NameConflictEventArgs();
                    ne.Connector = this.CurrentConnector;
                    ne.Name = newEntryName;
                    ne.EntryId = nameConflictChild.Id;
                    NameConflict(this, ne);

                    // A cancelling handler leaves the dialog open with nothing changed.
                    if (ne.Cancel)
                    {
                        return;
                    }

                    if (ne.AutoRename)
                    {
                        // The box now holds the candidate name and the save carries on, so callers
                        // that read FileName afterwards get the renamed value.
                        this.comboFileName.Text = this.GetCandidateName(newEntryName);
                    }
                    else
                    {
                        needConfirm = false;
                    }
                }
            }

            // The metadata step runs whenever no overwrite was accepted, and always for an Obnevio
            // document.
            if (needConfirm || this.IsObnevioDoc)
            {
                if (ShowMetadata != null)
                {
                    CommonMetadataValue value = null;
                    // Stored metadata is offered back only when saving to the same connector the
                    // dialog was opened with; for any other repository the handler gets null.
                    if (this.CurrentConnector == this.InitConnector)
                    {
                        value = this.MetadataValue;
                    }
                    ShowMetadataEventArgs mdArgs = new ShowMetadataEventArgs();
                    mdArgs.Connector = this.CurrentConnector;
                    mdArgs.Cancel = false;
                    mdArgs.DocSig = this.DocSignature;
                    mdArgs.EntryIsVersioned = false;
                    mdArgs.Metadata = value;
                    mdArgs.ParentFolderPath = this.CurrentPath;
                    mdArgs.FilePath = this.FilePath;
                    mdArgs.IsObnevioDoc = this.IsObnevioDoc;

                    ShowMetadata(this, mdArgs);

                    // A cancelled metadata step aborts the save before anything is recorded in the
                    // recent list.
                    if (mdArgs.Cancel)
                    {
                        return;
                    }
                    // save it back for the next time coming
                    this.DocSignature = mdArgs.DocSig;
                    this.MetadataValue = mdArgs.Metadata;
                }
            }

            //add to recent
            this.AddRecentPath(new ObnevioPath(this.CurrentConnector.Name, this.CurrentPath));
            // Setting OK closes the modal dialog. FormClosing then keeps the current connector
            // connected so the caller can use it to save.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Prepares the dialog before it is shown: hides the volume row until a folder is reached,
        /// restores the recent list and layout, fills the type list, and opens InitConnector
        /// straight away if one was given.
        /// </summary>
        private void SaveToLFNewDialog_Load(object sender, EventArgs e)
        {
            lbVolume.Visible = comboVolume.Visible = false;
            // load data from recent
            this.LoadRecentFolders();
            this.LoadPositionInfo();

            if (!string.IsNullOrEmpty(this.FileName))
            {
                this.comboFileName.Text = this.FileName;
            }

            // Filters must be set before showing the dialog, because a null array would throw
            // here.
            foreach (FileTypeFilter f in this.Filters)
            {
                this.comboSaveType.Items.Add(f);
            }

            // Clamps FilterIndex into range: with 3 filters, 5 becomes 2 and -3 becomes 0. Setting
            // SelectedIndex then raises comboBoxSaveType_SelectedIndexChanged, which stores the
            // index again and fills the viewer.
            if (this.comboSaveType.Items.Count > 0)
            {
                // makesure FilterIndex in right range
                this.FilterIndex = Math.Min(Math.Max(0, this.FilterIndex), this.comboSaveType.Items.Count - 1);
                this.comboSaveType.SelectedIndex = this.FilterIndex;
            }
            else
            {
                this.FilterIndex = -1;
            }

            // Attaching and detaching repositories is offered only when the dialog loads the
            // application's connectors.
            this.bnTools.Enabled = this.LoadConnectors;

            if (this.InitConnector != null)
            {
                // The caller's connector is added under its own name before the worker finishes,
                // so the completion handler skips that name and does not wrap it in a second
                // proxy.
                connectors.Add(this.InitConnector.Name, this.InitConnector);

                List<ObnevioEntryItem> entries = new List<ObnevioEntryItem>();
                CommonEntryItem rootEntry = this.InitConnector.LazyRootFolder;
                entries.Add(new ObnevioEntryItem(this.InitConnector.Name, rootEntry.Id, rootEntry.DisplayName, rootEntry.Path,
                    rootEntry.Extension, rootEntry.Template, rootEntry.IsWeb, rootEntry.IsRoot, rootEntry.IsShortcut, rootEntry.IsFolder, rootEntry.IsRecordSeries, rootEntry.IsRecordFolder, rootEntry.TemplateColor, rootEntry.ClassificationLevel, rootEntry.VolumeName));
                // A null parent path puts the root as a top-level node in the browser.
                this.foldBrsCtrl.UpdateSubFolders(null, entries, false);

                // Navigating here sets browsered, so the later call after repositories load does
                // not move away from this location.
                BrowserToRecent();
            }
        }

        /// <summary>
        /// Runs on a pool thread. It asks the application to load repositories and then polls every
        /// 100 ms until loading finishes or FormClosing requests cancellation. When LoadConnectors
        /// is false it returns at once.
        /// </summary>
        private void workerRetrieveRepos_DoWork(object sender, DoWorkEventArgs e)
        {
            if (this.LoadConnectors)
            {
                bool isLocalCacheOnly = (bool)e.Argument;
                App app = App.Instance as App;
                app.LoadRepository(true);
                while (!app.RepositoryLoaded)
                {
                    // Setting e.Cancel makes the completion handler see Cancelled and return
                    // without touching the closing form.
                    if (this.workerRetrieveRepos.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread that started the worker. It merges connectors that are not yet
        /// known, then rebuilds the browser's top level from every entry in connectors and
        /// navigates to the starting folder.
        /// </summary>
        private void workerRetrieveRepos_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                return;
            }
            try
            {
                if (this.LoadConnectors)
                {
                    foreach (IOPConnector connector in (App.Instance as App).GetConnectors())
                    {
                        // Names already present, such as InitConnector added in Load, are kept as
                        // they are rather than replaced.
                        if (!connectors.ContainsKey(connector.Name))
                        {
                            ConnectorProxy proxy = new ConnectorProxy(connector);
                            connectors.Add(proxy.Name, proxy);
                        }
                    }
                }
                // The list covers all connectors, including any added in Load, so the browser's
                // top level shows every repository.
                List<ObnevioEntryItem> entries = new List<ObnevioEntryItem>();
                foreach (KeyValuePair<string, IOPConnector> pair in connectors)
                {
                    CommonEntryItem entry = pair.Value.LazyRootFolder;
                    entries.Add(new ObnevioEntryItem(pair.Key, entry.Id, entry.DisplayName, entry.Path,
                        entry.Extension, entry.Template, entry.IsWeb, entry.IsRoot, entry.IsShortcut, entry.IsFolder, entry.IsRecordSeries, entry.IsRecordFolder, entry.TemplateColor, entry.ClassificationLevel, entry.VolumeName));
                }
                try
                {
                    this.foldBrsCtrl.UpdateSubFolders(null, entries, false);
                    BrowserToRecent();
                }
                catch
                {
                }
            }
            catch (Exception err)
            {
                EventLogger.LogException(err);
                LFMessageBoxUtil.ShowException(err);
            }
        }

        /// <summary>
        /// Chooses and opens the starting folder, at most once. The order of preference is InitPath
        /// on InitConnector, then the first recent entry, then the root of the alphabetically first
        /// connector. If the browser does not reach the chosen path, it falls back to the folder
        /// InitConnector reports as opened. When overwriting is not allowed, the file name is
        /// replaced by a candidate name.
        /// </summary>
        private void BrowserToRecent()
        {
            if (this.browsered)
            {
                return;
            }

            // The flag is set before any work, so a failure here is not retried by the second
            // caller.
            this.browsered = true;
            ObnevioPath recentPath = null;
            try
            {
                if ((this.InitConnector != null) &&
                    (!string.IsNullOrEmpty(this.InitPath)))
                {
                    recentPath = new ObnevioPath(this.InitConnector.Name, this.InitPath);
                }
                else if (this.comboRecent.Items.Count > 0)
                {
                    // Recent items are ObnevioPath objects whose repository part is a display
                    // name.
                    recentPath = (ObnevioPath)this.comboRecent.Items[0];
                }

                // A recent entry's display name is mapped to a connector key. Example: a recent
                // "Repo A" whose connector key is "repoa" becomes ("repoa", same path).
                if ((recentPath != null) && (!this.connectors.ContainsKey(recentPath.Repository)))
                {
                    foreach (KeyValuePair<string, IOPConnector> pair in connectors)
                    {
                        if (string.Compare(pair.Value.RepositoryAdapter.DisplayName, recentPath.Repository) == 0)
                        {
                            recentPath = new ObnevioPath(pair.Key, recentPath.Path);
                            break;
                        }
                    }
                }

                // When nothing usable was found, the connector keys are sorted and the root of the
                // first is opened. With no connectors at all, recentPath stays as it was and
                // nothing is opened.
                if ((recentPath == null) || (!this.connectors.ContainsKey(recentPath.Repository)))
                {
                    List<string> keys = connectors.Keys.ToList();
                    if (keys.Count > 0)
                    {
                        keys.Sort();

                        // start with the first one
                        recentPath = new ObnevioPath(keys[0], "\\");
                    }
                }

                if ((recentPath != null) && (connectors.ContainsKey(recentPath.Repository)))
                {
                    ObnevioPath rootFolder = new ObnevioPath(recentPath.Repository, "\\");

                    // select the root node
                    this.foldBrsCtrl.Focus(rootFolder);
                    // The root entry (ID 1) is fetched before SelectFolder; the comment below
                    // relies on this call having authorized the connector.
                    connectors[recentPath.Repository].GetEntry(1);

                    // the connector must have been authorized
                    this.foldBrsCtrl.SelectFolder(recentPath);
                    // The browser did not land on the requested path, for example because a recent
                    // folder no longer exists, so the folder InitConnector reports as opened is
                    // tried instead.
                    if (!recentPath.Equals(this.foldBrsCtrl.SelectedFolder))
                    {
                        if (this.InitConnector != null && this.InitConnector.Authenticated)
                        {
                            int folderEntryId = this.InitConnector.GetConnectorInfo().OpenedFolderId;
                            if ((folderEntryId > 0) &&
                                connectors.ContainsKey(this.InitConnector.Name))
                            {
                                string folderPath = this.InitConnector.GetEntry(folderEntryId).Path;

                                ObnevioPath initPath = new ObnevioPath(this.InitConnector.Name, folderPath);
                                this.foldBrsCtrl.SelectFolder(initPath);
                                if (!this.AllowOverwrite)
                                {
                                    this.comboFileName.Text = this.GetCandidateName(this.FileName);
                                }
                            }
                        }
                    }
                }

                // This runs after every successful navigation, so with overwrite disallowed the
                // name never starts out equal to an existing entry.
                if (!this.AllowOverwrite)
                {
                    this.comboFileName.Text = this.GetCandidateName(this.FileName);
                }
            }
            catch (Exception ex)
            {
                // On failure, an authenticated InitConnector with an opened folder is tried once
                // more. BogusException, or any case without such a folder, goes straight to the
                // error box.
                if (!(ex is BogusException) && this.InitConnector != null && this.InitConnector.Authenticated &&
                    this.InitConnector.GetConnectorInfo().OpenedFolderId > 0 && connectors.ContainsKey(this.InitConnector.Name))
                {
                    try
                    {
                        string folderPath = this.InitConnector.GetEntry(this.InitConnector.GetConnectorInfo().OpenedFolderId).Path;
                        ObnevioPath initPath = new ObnevioPath(this.InitConnector.Name, folderPath);
                        this.foldBrsCtrl.SelectFolder(initPath);
                        if (!this.AllowOverwrite)
                        {
                            this.comboFileName.Text = this.GetCandidateName(this.FileName);
                        }
                    }
                    catch (Exception sfException)
                    {
                        LFMessageBoxUtil.ShowException(Properties.Resources.ERROR_CAPTAIN, sfException);
                    }
                }
                else
                {
                    LFMessageBoxUtil.ShowException(Properties.Resources.ERROR_CAPTAIN, ex);
                }
            }
        }

        /// <summary>
        /// Joins with a single backslash: ("\\Docs", "a") gives "\\Docs\\a", and ("\\", "a") gives
        /// "\\a".
        /// </summary>
        private static string CombinePath(string parent, string name)
        {
            if (parent.EndsWith("\\"))
            {
                return parent + name;
            }
            else
            {
                return parent + "\\" + name;
            }
        }

        /// <summary>
        /// Attaches a repository chosen in RepositoryDialogWrapper. An already authenticated
        /// connector with that name is reused. Otherwise a proxy is built from the dialog's
        /// connector or a new application connector, the root entry is fetched, and the repository
        /// is registered. The root is then added to the browser and selected.
        /// </summary>
        private void menuAttachRepo_Click(object sender, EventArgs e)
        {
            try
            {
                using (RepositoryDialogWrapper fm = new RepositoryDialogWrapper())
                {
                    bool ok = fm.ShowDialog();
                    if (!ok)
                    {
                        return;
                    }

                    IOPConnector connector = null;
                    // make sure the previous login is still working
                    if (connectors.ContainsKey(fm.Repository.Name) && (connectors[fm.Repository.Name].Authenticated))
                    {
                        connector = connectors[fm.Repository.Name];
                    }
                    else
                    {
                        if (fm.Connector != null)
                        {
                            connector = new ConnectorProxy(fm.Connector);
                        }
                        else
                        {
                            connector = new ConnectorProxy((App.Instance as App).CreateConnector(fm.Repository));
                        }

                        // The root is fetched before RegisterRepository, so a repository that
                        // cannot be reached throws into the catch and is neither registered nor
                        // added.
                        connector.GetEntry(1);
                        (App.Instance as App).RegisterRepository(connector.RepositoryAdapter, true);

                        // The indexer replaces any stale, unauthenticated connector stored under
                        // the same name.
                        connectors[connector.Name] = connector;
                    }

                    List<ObnevioEntryItem> entries = new List<ObnevioEntryItem>();
                    CommonEntryItem rootEntry = connector.LazyRootFolder;
                    entries.Add(new ObnevioEntryItem(connector.Name, rootEntry.Id, rootEntry.DisplayName, rootEntry.Path,
                        rootEntry.Extension, rootEntry.Template, rootEntry.IsWeb, rootEntry.IsRoot, rootEntry.IsShortcut, rootEntry.IsFolder, rootEntry.IsRecordSeries, rootEntry.IsRecordFolder, rootEntry.TemplateColor, rootEntry.ClassificationLevel, rootEntry.VolumeName));
                    this.foldBrsCtrl.UpdateSubFolders(null, entries, false);

                    // select the root node
                    ObnevioPath rootFolder = new ObnevioPath(connector.Name, "\\");
                    this.foldBrsCtrl.SelectFolder(rootFolder);
                }
            }
            catch (Exception err)
            {
                LFMessageBoxUtil.ShowException(Properties.Resources.ERROR_CAPTAIN, err);
            }
        }

        private void menuDetach_Click(object sender, EventArgs e)
        {
            // Detaching, after confirmation, is done by the base helper, which also gets the
            // browser and the recent list.
            this.DetachRepositoryAfterConfirmation(this.foldBrsCtrl, this.comboRecent);
        }

        /// <summary>
        /// Shows every folder, plus the entries whose extension ends with the selected filter's
        /// extension, compared case-insensitively. Example with "docx": "DOCX" is shown and an
        /// entry with no extension is hidden. With no filter the extension is "", which every
        /// non-empty extension ends with, so all entries with an extension are shown.
        /// </summary>
        protected override void FillContentViewer()
        {
            string extFilter = "";

            if (this.FilterIndex >= 0 && this.FilterIndex < this.Filters.Length)
            {
                extFilter = this.Filters[this.FilterIndex].Extension;
            }
            IEnumerable<CommonEntryItem> children = from r in allChildItems
                                                    where r.IsFolder || (!string.IsNullOrEmpty(r.Extension) && (r.Extension.EndsWith(extFilter, StringComparison.InvariantCultureIgnoreCase)))
                                                    select r;

            this.foldViewerCtrl.FillContent(children);
        }

        /// <summary>
        /// Any exception from GetEntry, not only a missing path, makes this return false.
        /// </summary>
        private bool IsEntryExisted(IOPConnector connector, string fullPath)
        {
            try
            {
                // note: GetEntry may throw exception
                CommonEntry entry = connector.GetEntry(fullPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the path names a folder. A document at the path, or any
        /// exception, gives false.
        /// </summary>
        private bool IsFolderExisted(IOPConnector connector, string fullPath)
        {
            try
            {
                CommonEntry entry = connector.GetEntry(fullPath);
                return (entry.EntryType == CommonEntryType.Folder);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Remembers the first selected item's name, which the after-edit handler needs to build
        /// the source path.
        /// </summary>
        private void foldViewerCtrl_ItemBeforeLableEdit(object sender, LabelEditEventArgs e)
        {
            if (foldViewerCtrl.SelectedItems.Length != 0)
            {
                origLabel = foldViewerCtrl.SelectedItems[0].DisplayName;
            }
        }

        /// <summary>
        /// Renames the entry once the in-place edit ends. An empty label, an unchanged label or a
        /// missing original name cancels the edit. If the new name is taken, a RenameDialog keeps
        /// proposing suggested names until the user enters a free one or cancels. The entry is then
        /// moved within the same folder under its new name.
        /// </summary>
        private void foldViewerCtrl_ItemAfterLableEdit(object sender, LabelEditEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Label) && (!string.IsNullOrEmpty(origLabel) && e.Label != origLabel))
            {
                if ((CurrentConnector != null) && (CurrentConnector.Authenticated))
                {
                    string fullPath = ProtocolUtil.CombineLFPath(CurrentPath, e.Label);
                    string origPath = ProtocolUtil.CombineLFPath(CurrentPath, origLabel);
                    string suggestedName = e.Label;
                    string newLabel = suggestedName;

                    if (IsEntryExisted(CurrentConnector, fullPath))
                    {
                        MessageBoxUtil.ShowError(Properties.Resources.ERR9002, Properties.Resources.ERROR_CAPTAIN);
                        // A label of "\\" is not used as the base for the suggestion; the original
                        // name is used instead.
                        suggestedName = (e.Label.Trim() != "\\") ? e.Label.Trim() : origLabel;
                        newLabel = CurrentConnector.GetSuggestedName(CurrentPath, suggestedName);

                        bool noConflict = true;
                        // The loop ends only when the chosen name is free or the dialog is
                        // cancelled.
                        while (noConflict)
                        {
                            using (RenameDialog rename = new RenameDialog(suggestedName, newLabel, false))
                            {
                                if (rename.ShowDialog() != DialogResult.OK)
                                {
                                    e.CancelEdit = true;
                                    return;
                                }

                                newLabel = rename.NewName;
                                fullPath = ProtocolUtil.CombineLFPath(CurrentPath, newLabel);
                                if (!IsEntryExisted(CurrentConnector, fullPath))
                                {
                                    noConflict = false;
                                }
                                else
                                {
                                    suggestedName = newLabel;
                                    newLabel = CurrentConnector.GetSuggestedName(CurrentPath, suggestedName);
                                }
                            }
                        }
                    }

                    try
                    {
                        CommonEntry entry = CurrentConnector.GetEntry(origPath);
                        string name = entry.Name;
                        // FailIfExists makes the server refuse a name that was taken after the
                        // check above; that failure is shown and the edit cancelled.
                        CurrentConnector.MoveEntryTo(origPath, CurrentPath, newLabel, CommonCreateEntryOptions.FailIfExists);
                        // The refresh is posted rather than called directly so it runs after the
                        // viewer has finished the edit.
                        foldViewerCtrl.BeginInvoke(new RefreshFolderDelegate(RefreshFolder));
                    }
                    catch (Exception err)
                    {
                        MessageBoxUtil.ShowError(err.Message, Properties.Resources.ERROR_CAPTAIN);
                        e.CancelEdit = true;
                    }
                }
            }
            else
            {
                e.CancelEdit = true;
            }

            // Cleared on every path except the early return after a cancelled RenameDialog.
            origLabel = null;
        }

        /// <summary>
        /// Double click folder to expand if folder can't be selected.
        /// </summary>
        private void foldViewerCtrl_ItemDoubleClicked(object sender, FolderViewerEventArgs e)
        {
            if (e.Item == null) { return; }
            if (this.CurrentConnector == null) { return; }

            if (e.Item.IsFolder)
            {
                // Navigating into the folder is left to the base helper.
                DoubleClickFolder(e, this.foldViewerCtrl, this.foldBrsCtrl);
            }
            else if (e.Item.IsDocument)
            {
                // Selecting the document has already copied its name into the file-name box.
                // PerformClick has no effect while the Save button is disabled.
                bnSave.PerformClick();
            }
        }

        #endregion

        private void menuLogoff_Click(object sender, EventArgs e)
        {
            // Logging off is done by the base helper, which gets the browser and this form.
            this.LogOff(this.foldBrsCtrl, this);
        }

        /// <summary>
        /// Go to the parent level.
        /// </summary>
        private void bnUpLevel_Click(object sender, EventArgs e)
        {
            try
            {
                ObnevioPath path = null;
                if (this.foldBrsCtrl.SelectedFolder != null)
                {
                    path = this.foldBrsCtrl.SelectedFolder;
                }
                else
                {
                    path = new ObnevioPath(this.CurrentConnector.Name, this.CurrentPath);
                }

                // GetParentPath decides what the parent of a root is; any exception from it or
                // from SelectFolder is shown in an error box.
                this.foldBrsCtrl.SelectFolder(path.GetParentPath());
            }
            catch (Exception ex)
            {
                LFMessageBoxUtil.ShowException(Properties.Resources.ERROR_CAPTAIN, ex);
            }
        }

        private void searchTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CheckQuickSearchMenus();
        }

        private void searchEntryNamesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CheckQuickSearchMenus();
        }

        private void searchFieldsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CheckQuickSearchMenus();
        }

        /// <summary>
        /// Keeps at least one search scope checked. If the user unchecks the last one, Text is
        /// checked again. Example: with only Fields checked, unchecking it leaves Text checked.
        /// </summary>
        private void CheckQuickSearchMenus()
        {
            if (this.searchAnnotationsToolStripMenuItem.Checked)
                return;
            if (this.searchEntryNamesToolStripMenuItem.Checked)
                return;
            if (this.searchFieldsToolStripMenuItem.Checked)
                return;
            if (this.searchTextToolStripMenuItem.Checked)
                return;
            this.searchTextToolStripMenuItem.Checked = true;
        }

        /// <summary>
        /// Enter saves the current scope choices and runs the search.
        /// </summary>
        private void toolStripSearchTerm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                //save quiek seach options
                this.SaveQuickSearchOptions();

                this.ShowSearchResult();
            }
        }

        /// <summary>
        /// Runs the quick search and shows the results. An empty query only moves focus back to the
        /// search box. On success, the recent combo's text shows the repository's display name
        /// followed by a fixed search-results label; on failure its selection is cleared.
        /// </summary>
        private void ShowSearchResult()
        {
            string qstr = GetQueryString();

            if (string.IsNullOrEmpty(qstr))
            {
                this.toolStripSearchTerm.Focus();
                return;
            }

            if (this.GetSearchResults(qstr))
            {
                this.comboRecent.Text = (new ObnevioPath(this.CurrentConnector.RepositoryAdapter.DisplayName,
                    "\\" + Properties.Resources.RES13559)).ToString();
            }
            else
            {
                this.comboRecent.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Replaces allChildItems with the search listing. Resetting the location with a null
        /// folder marks the view as search results, which disables saving there and makes
        /// RefreshFolder rerun this search.
        /// </summary>
        private bool GetSearchResults(string query)
        {
            try
            {
                allChildItems.Clear();
                allChildItems.AddRange(CurrentConnector.GetSearchListing(query, foldViewerCtrl.GetColumns()));
                ChangeCurrentLocation(CurrentConnector, null);
                FillContentViewer();
                return true;
            }
            catch (Exception ex)
            {
                LFMessageBoxUtil.ShowException(Properties.Resources.ERROR_CAPTAIN, ex);
            }
            return false;
        }

        /// <summary>
        /// Builds the query from the term and the checked scopes, joining the clauses with " | "
        /// and wrapping the whole in parentheses. Example: term abc with Text and Names checked
        /// gives ("abc" | {Lf:Name="*abc*", Type="DBFS"}). With no scope checked, which
        /// CheckQuickSearchMenus normally prevents, the raw text is returned.
        /// </summary>
        private string GetQueryString()
        {
            if (!this.searchAnnotationsToolStripMenuItem.Checked &&
                !this.searchFieldsToolStripMenuItem.Checked &&
                !this.searchEntryNamesToolStripMenuItem.Checked &&
                !this.searchTextToolStripMenuItem.Checked)
            {
                return this.toolStripSearchTerm.Text;
            }

            string qstr = this.toolStripSearchTerm.Text;
            if (string.IsNullOrEmpty(qstr)) { return ""; }

            StringBuilder sb = new StringBuilder();
            // The flag records whether a clause has been written already, so only clauses after
            // the first get a " | " separator.
            bool needQuota = false;

            if (this.searchTextToolStripMenuItem.Checked)
            {
                sb.Append("\"" + qstr + "\"");
                needQuota = true;
            }
            if (this.searchFieldsToolStripMenuItem.Checked)
            {
                if (needQuota) { sb.Append(" | "); }
                sb.Append("{[]:[]=\"*" + qstr + "*\"}");
                needQuota = true;
            }
            if (this.searchEntryNamesToolStripMenuItem.Checked)
            {
                if (needQuota) { sb.Append(" | "); }
                sb.Append("{Lf:Name=\"*" + qstr + "*\", Type=\"DBFS\"}");
                needQuota = true;
            }
            if (this.searchAnnotationsToolStripMenuItem.Checked)
            {
                if (needQuota) { sb.Append(" | "); }
                // The three annotation clauses are grouped in their own parentheses so they act as
                // one alternative.
                sb.Append("({Lf:Sticky=\"*" + qstr + "*\"} | "
                    + "{Lf:Callout=\"*" + qstr + "*\"} | "
                    + "{Lf:TextBox=\"*" + qstr + "*\"})");
            }
            sb.Insert(0, "(");
            sb.Append(")");
            return sb.ToString();
        }

        private void searchAnnotationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CheckQuickSearchMenus();
        }

        #region support for setting keyboard focus in Win8.1 and higher verison of Windows

        /// <summary>
        /// Records which control has keyboard focus when the mouse button is released, so MouseDown
        /// can give it focus back.
        /// </summary>
        private void viewSplitContainer_MouseUp(object sender, MouseEventArgs e)
        {
            // set keyboard focus when mouse button released off these controls;
            focused = getFocused(this.Controls);
        }

        /// <summary>
        /// Returns the control that is itself focused, descending into any child collection whose
        /// control contains focus. Returns null if none is found at this level.
        /// </summary>
        private Control getFocused(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control.Focused)
                {
                    return control;
                }

                if (control.ContainsFocus)
                {
                    return getFocused(control.Controls);
                }
            }

            return null;
        }

        private void viewSplitContainer_MouseDown(object sender, MouseEventArgs e)
        {
            // set keyboard focus back when mouse button pressed off these controls;
            // this is necessary for Windows 8.1 and higher; otherwise Windows supposedly resets keyboard focus to
            // the first control while mouse presses off the controls containing keyboard-focused control on earlier verison of Windows;
            if (focused != null)
            {
                // The control is cleared after one restore, so focus is given back only once per
                // recorded MouseUp.
                focused.Focus();

                focused = null;
            }
        }
        #endregion

        /// <summary>
        /// Click event handler of menu tools.
        /// </summary>
        private void sbnTools_Click(object sender, EventArgs e)
        {
            // for merged feature menu to have shown, or not;
            attachRepositoryToolStripMenuItem.PerformClick();
        }

        /// <summary>
        /// Click event handler of menu views.
        /// </summary>
        private void bnViews_ButtonClick(object sender, EventArgs e)
        {
            // Forwards to the Details menu item's click handler, which switches the viewer to
            // details view.
            detailsToolStripMenuItem.PerformClick();
        }

        /// <summary>
        /// Click event handler of the new folder button.
        /// </summary>
        private void menuNewFolder_Click(object sender, EventArgs e)
        {
            // Goes through the toolbar button so both entry points share bnNewFolder_Click; a
            // disabled button does not raise Click.
            this.bnNewFolder.PerformClick();
        }

        /// <summary>
        /// Click event handler of the refresh folder button.
        /// </summary>
        private void menuRefresh_Click(object sender, EventArgs e)
        {
            // Reloads the current folder, or reruns the current search when the view shows search
            // results.
            this.RefreshFolder();
        }

        /// <summary>
        /// In folder mode it fetches the folder again, reloads its children, refreshes that node in
        /// the browser and then resets the location and the viewer. Whenever the location has a
        /// null folder it reruns the quick search with the search box's current text.
        /// </summary>
        private void RefreshFolder()
        {
            try
            {
                // note: searchResultsNode is set to true in method ChangeCurrentLocation
                if (!this.searchResultsNode)
                {
                    // A folder-mode view without a folder has nothing to reload.
                    if (this.folderEntry == null) { return; }

                    // The folder is fetched again so its rights, volume and level reflect the
                    // server when the UI is rebuilt.
                    CommonEntry folder = this.CurrentConnector.GetEntry(this.folderEntry.Id);

                    this.allChildItems.Clear();
                    this.allChildItems.AddRange(this.CurrentConnector.GetEntryListing(this.folderEntry.Id, this.foldViewerCtrl.GetColumns()));
                    //step 1: refresh this.foldBrsCtrl
                    ObnevioPath path = new ObnevioPath(this.CurrentConnector.Name, this.folderEntry.Path);
                    IEnumerable<ObnevioEntryItem> entries = allChildItems.Select(item => new ObnevioEntryItem(this.CurrentConnector.Name, item.Id, item.DisplayName, item.Path,
                        item.Extension, item.Template, item.IsWeb, item.IsRoot, item.IsShortcut, item.IsFolder, item.IsRecordSeries, item.IsRecordFolder, item.TemplateColor, item.ClassificationLevel, item.VolumeName));
                    foldBrsCtrl.UpdateSubFolders(path, entries, false);
                    //step 2: refresh this.foldViewerCtrl
                    this.ChangeCurrentLocation(this.CurrentConnector, folder);
                    this.FillContentViewer();
                }
                else
                {
                    this.ShowSearchResult();
                }
            }
            catch (Exception err)
            {
                LFMessageBoxUtil.ShowException(Properties.Resources.ERROR_CAPTAIN, err);
            }
        }

        /// <summary>
        /// Change to Tile mode
        /// </summary>
        private void tilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.foldViewerCtrl.ChangeViewStyle(View.Tile);
        }

        /// <summary>
        /// Detach is offered only at a repository root and never for the caller's InitConnector.
        /// Log off is offered only for an authenticated connector that is not InitConnector.
        /// Example: while browsing the InitConnector repository, both items are disabled.
        /// </summary>
        private void sbnTools_DropDownOpening(object sender, EventArgs e)
        {
            // root cannot be removed
            ObnevioPath path = this.foldBrsCtrl.SelectedFolder;
            bool enableDetach = false;

            if (path != null && path.Path == "\\")
            {
                enableDetach = true;
            }

            if (this.CurrentConnector != null && this.CurrentConnector == this.InitConnector)
            {
                enableDetach = false;
            }

            detachRepositoryToolStripMenuItem.Enabled = enableDetach;

            bool enableLogout = false;
            if (this.CurrentConnector != null && this.CurrentConnector.Authenticated)
            {
                enableLogout = true;
            }
            // When both connectors are null they are equal, which also leaves Log off disabled.
            if (this.CurrentConnector == this.InitConnector)
            {
                enableLogout = false;
            }

            logOffToolStripMenuItem.Enabled = enableLogout;
        }

        private void sbnSearch_ButtonClick(object sender, EventArgs e)
        {
            // The scope choices are saved before the search runs, as they are for the Enter key.
            SaveQuickSearchOptions();
            this.ShowSearchResult();
        }

        private void SaveQuickSearchOptions()
        {
            SaveQuickSearchOptions(
                searchTextToolStripMenuItem,
                searchAnnotationsToolStripMenuItem,
                searchFieldsToolStripMenuItem,
                searchEntryNamesToolStripMenuItem);
        }

        /// <summary>
        /// A single selected document copies its display name into the file-name box, so Save then
        /// targets that existing entry. The context menu is rechecked on every selection change.
        /// </summary>
        private void foldViewerCtrl_SelectedItemsChanged(object sender, EventArgs e)
        {
            CommonEntryItem[] list = foldViewerCtrl.SelectedItems;
            if (list.Length == 1 && list[0].IsDocument)
            {
                this.comboFileName.Text = list[0].DisplayName;
                this.UpdateSaveButton();
            }
            CheckContextMenu();
        }

        private void toolStrip_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disconnects from all loaded connectors, when the plugin window is closed.
        /// </summary>
        private void SaveToLFNewDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.workerRetrieveRepos != null)
            {
                // CancelAsync only requests a stop; the DoWork loop notices it at its next 100 ms
                // poll.
                this.workerRetrieveRepos.CancelAsync();
            }
            foreach (KeyValuePair<string, IOPConnector> pair in this.connectors)
            {
                // the one passed on should not be closed
                if (this.InitConnector == null || string.Compare(pair.Key, this.InitConnector.Name, true) != 0)
                {
                    // if dialog result ok do not disconnect from current location;
                    if (this.DialogResult != DialogResult.OK ||
                        this.CurrentConnector == null ||
                        string.Compare(pair.Key, this.CurrentConnector.Name, true) != 0)
                    {
                        pair.Value.LogOut();
                        pair.Value.Dispose();
                    }
                }
            }
            this.SaveRecentFolders();
            this.SavePositionInfo();
        }

        /// <summary>
        /// Sets the context-menu items from the connection, the selection and the pending paste
        /// state. Cut needs a selected document, the move feature right and a real folder. Copy
        /// needs a selected document. Rename needs exactly one selected item. New folder needs a
        /// connection and a real folder.
        /// </summary>
        private void CheckContextMenu()
        {
            bool connected = CurrentConnector != null && CurrentConnector.Authenticated;

            bool oneSelected = this.foldViewerCtrl.SelectedItems.Length == 1;
            bool hasSelected = this.foldViewerCtrl.SelectedItems.Length > 0; // at least one entry selected                
            bool hasRightCopy = false;  // has right to copy at least one entry selected
            bool allowMove = false; // has right to move or cut at least one entry selected

            if (connected)
            {
                allowMove = CurrentConnector.HasFeatureRight(CommonFeatureRights.LFFeatureMoveFolderEntry);
            }
            // Currently we don't support copy\cut\paste a record for RM repository
            foreach (CommonEntryItem entry in foldViewerCtrl.SelectedItems)
            {
                // A selection of folders only leaves Cut and Copy disabled.
                if (entry.IsDocument)
                {
                    hasRightCopy = true;
                    break;
                }
            }
            bool isPasteOk = mvEntries.Count > 0 && mvPath != null && mvConnector != null && mvConnector.Equals(CurrentConnector);
            // A Cut pasted back into its own folder is allowed only into a single selected
            // subfolder. Example: after cutting a file in \\A and staying in \\A, Paste is
            // disabled until one subfolder such as \\A\\B is selected.
            if (moveType == MoveType.Cut && isPasteOk && mvPath == CurrentPath)
            {
                var entries = foldViewerCtrl.SelectedItems;
                if (entries != null && entries.Length == 1 && entries[0].IsFolder)
                {
                    isPasteOk = true;
                }
                else
                {
                    isPasteOk = false;
                }
            }
            // folderEntry is null for search results and the starred area, so pasting and creating
            // folders are blocked there.
            bool createOk = folderEntry != null && folderEntry.Id > 0;
            this.menuViews.Enabled = connected;
            this.menuRefresh.Enabled = connected;
            this.menuCut.Enabled = hasSelected && hasRightCopy && allowMove && createOk;
            this.menuCopy.Enabled = hasSelected && hasRightCopy;
            this.menuRename.Enabled = oneSelected;
            this.menuPaste.Enabled = isPasteOk && createOk;
            this.menuNewFolder.Enabled = connected && createOk;
        }

        /// <summary>
        /// Change to the detail mode.
        /// </summary>
        private void menuDetails_Click(object sender, EventArgs e)
        {
            this.foldViewerCtrl.ChangeViewStyle(View.Details);
        }

        /// <summary>
        /// Change to the tile mode.
        /// </summary>
        private void menuTiles_Click(object sender, EventArgs e)
        {
            this.foldViewerCtrl.ChangeViewStyle(View.Tile);
        }

        /// <summary>
        /// Replaces the pending entries with the current selection and remembers the folder and
        /// connector they came from.
        /// </summary>
        private void FillMoveEntries()
        {
            this.mvEntries.Clear();
            CommonEntryItem[] entries = this.foldViewerCtrl.SelectedItems;
            this.mvEntries.AddRange(entries);

            this.mvPath = this.CurrentPath;
            this.mvConnector = this.CurrentConnector;
        }

        /// <summary>
        /// Move the content to the path, asking for a new name if the entry exists
        /// </summary>        
        private bool MoveEntry(CommonEntryItem entry, IOPConnector connector, ref string fullPath)
        {
            try
            {
                string parentPath = ProtocolUtil.GetLFParentPath(fullPath);
                string suggestedName = entry.DisplayName;
                string newName = suggestedName;
                while (IsEntryExisted(connector, fullPath))
                {
                    newName = connector.GetSuggestedName(parentPath, suggestedName);
                    using (RenameDialog rename = new RenameDialog(suggestedName, newName, false))
                    {
                        if (rename.ShowDialog() != DialogResult.OK)
                        {
                            return false;
                        }
                        newName = rename.NewName;
                        suggestedName = newName;
                        fullPath = ProtocolUtil.CombineLFPath(parentPath, newName);
                    }
                }
                // FailIfExists makes the server refuse a name taken since the last check; that
                // error is shown and false returned.
                connector.MoveEntryTo(entry.Path, parentPath, newName, CommonCreateEntryOptions.FailIfExists);
                return true;
            }
            catch (Exception err)
            {
                LFMessageBoxUtil.ShowException(err);
                return false;
            }
        }

        /// <summary>
        /// Copy the content to the path, asking for a new name if the entry exists
        /// </summary>
        private bool CopyEntry(CommonEntryItem entry, IOPConnector connector, ref string fullPath)
        {
            try
            {
                if (entry.IsRecordSeries)
                {
                    MessageBoxUtil.ShowError(Properties.Resources.RES13550, Properties.Resources.ERROR_CAPTAIN);
                    return false;
                }
                string parentPath = ProtocolUtil.GetLFParentPath(fullPath);
                string srcPath = ProtocolUtil.GetLFParentPath(entry.Path);
                bool autonameIfFilenameAlreadyExists = connector.GetOptions().AutonameImportFiles;
                if (parentPath == srcPath)
                {
                    // quick hack to deal with problem existed in repository server
                    // If the destination and the source are the same, we always autoname.
                    autonameIfFilenameAlreadyExists = true;
                }

                string suggestedName = entry.DisplayName;
                string newName = suggestedName;
                // The first suggestion is made only after a clash; the loop keeps asking until the
                // chosen name is free.
                if (IsEntryExisted(connector, fullPath))
                {
                    newName = connector.GetSuggestedName(parentPath, suggestedName);
                    bool noConflict = true;
                    while (noConflict)
                    {
                        using (RenameDialog rename = new RenameDialog(suggestedName, newName, false))
                        {
                            if (rename.ShowDialog() != DialogResult.OK)
                            {
                                return false;
                            }
                            newName = rename.NewName;
                            fullPath = ProtocolUtil.CombineLFPath(parentPath, newName);
                            if (!IsEntryExisted(connector, fullPath))
                            {
                                noConflict = false;
                                continue;
                            }
                            suggestedName = newName;
                            newName = connector.GetSuggestedName(parentPath, suggestedName);
                        }
                    }

                }

                // Field values are always copied. The ACL is copied too when the connector's
                // CopyAcl option is set, and auto-naming is added when the option asks for it or
                // the copy stays in the same folder.
                CommonCreateEntryOptions options = connector.GetOptions().CopyAcl ? (CommonCreateEntryOptions.CopyAcl | CommonCreateEntryOptions.CopyFieldValues) : CommonCreateEntryOptions.CopyFieldValues;
                if (autonameIfFilenameAlreadyExists)
                {
                    options |= CommonCreateEntryOptions.AutonameIfExists;
                }
                connector.CopyEntry(entry.Path, parentPath, newName, options);
                return true;
            }
            catch (Exception err)
            {
                LFMessageBoxUtil.ShowException(err);
                return false;
            }
        }

        /// <summary>
        /// Event handler of menu Cut.
        /// </summary>
        private void menuCut_Click(object sender, EventArgs e)
        {
            FillMoveEntries();
            // A new Cut replaces any pending entries from an earlier Cut or Copy.
            this.moveType = MoveType.Cut;
        }

        /// <summary>
        /// Event handler of menu Copy.
        /// </summary>
        private void menuCopy_Click(object sender, EventArgs e)
        {
            FillMoveEntries();
            this.moveType = MoveType.Copy;
        }

        /// <summary>
        /// Event handler of the Paste menu.
        /// </summary>
        private void menuPaste_Click(object sender, EventArgs e)
        {
            if (this.moveType == MoveType.Copy)
            {
                string destParent = CurrentPath;

                bool needRefresh = true;
                CommonEntryItem[] folders = foldViewerCtrl.SelectedItems;
                if (folders != null && folders.Length == 1 && folders[0].IsFolder)
                {
                    // The copy goes into the selected subfolder, so the current listing is not
                    // refreshed afterwards.
                    destParent = ProtocolUtil.CombineLFPath(destParent, folders[0].DisplayName);
                    needRefresh = false;
                }

                foreach (CommonEntryItem entry in this.mvEntries)
                {
                    string sourceName = entry.DisplayName;
                    string destPath = ProtocolUtil.CombineLFPath(destParent, sourceName);
                    // Entries whose target path already names a folder are skipped rather than
                    // copied.
                    if (!IsFolderExisted(this.CurrentConnector, destPath))
                    {
                        if (!CopyEntry(entry, this.CurrentConnector, ref destPath))
                        {
                            return;
                        }
                    }
                }
                if (needRefresh)
                {
                    RefreshFolder();
                }
            }
            else
            {
                string destParent = CurrentPath;
                CommonEntryItem[] folders = foldViewerCtrl.SelectedItems;
                if (folders != null && folders.Length == 1 && folders[0].IsFolder)
                {
                    destParent = ProtocolUtil.CombineLFPath(destParent, folders[0].DisplayName);
                }

                foreach (CommonEntryItem entry in this.mvEntries)
                {
                    string destPath = ProtocolUtil.CombineLFPath(destParent, entry.DisplayName);
                    if (this.moveType == MoveType.Cut &&
                            !MoveEntry(entry, this.CurrentConnector, ref destPath))
                    {
                        return;
                    }
                }
                // A move always refreshes, because the moved entries may leave the current folder
                // or enter it.
                RefreshFolder();
            }

            this.mvEntries.Clear();
            this.mvPath = null;
            this.mvConnector = null;
        }

        /// <summary>
        /// Event handler of menu Rename.
        /// </summary>
        private void menuRename_Click(object sender, EventArgs e)
        {
            // Rename goes through the viewer's own menu handler, which starts the in-place edit
            // that the label-edit handlers finish.
            foldViewerCtrl.renameToolStripMenuItem_Click(sender, e);
        }

        void PathTipTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer is stopped first so the tip is hidden once per start.
                pathTipTimer.Stop();
                if (PathTip != null)
                {
                    PathTip.Hide(this.comboRecent);
                }
            }
            catch (Exception x)
            {
                EventLogger.LogException(x);
            }
        }

        private void comboRecent_MouseDown(object sender, MouseEventArgs e)
        {
            // The path tip is hidden as soon as the combo is clicked or the mouse leaves it.
            if (PathTip != null)
            {
                PathTip.Hide(this.comboRecent);
            }
        }

        private void comboRecent_MouseEnter(object sender, EventArgs e)
        {
            // Showing the tip on hover is left to the base helper, given the lazily created
            // tooltip.
            HandleMouseEnter(PathTip, this.comboRecent);
        }

        private void comboRecent_MouseLeave(object sender, EventArgs e)
        {
            if (PathTip != null)
            {
                PathTip.Hide(this.comboRecent);
            }
        }

        private void comboVolume_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Volume changes go through UpdateSaveButton like the other inputs, although none of
            // its current checks read the volume.
            this.UpdateSaveButton();
        }
    }
}
