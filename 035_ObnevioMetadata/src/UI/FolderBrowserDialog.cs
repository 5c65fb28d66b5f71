using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.Metadata.ComponentModel;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// Provides a user interface for browsing and selecting folders.
    /// </summary>
    public partial class FolderBrowserDialog : FormWithLocalizer
    {
        /// <summary>
        /// Represents a method to provide callers a way to fetch subentries of a folder by its ID.
        /// </summary>
        /// <param name="folderId">The ID of the folder.</param>
        /// <returns>Subentries of the folder with <paramref name="folderId"/>.</returns>
        public delegate IEnumerable<ObnevioEntryItem> GetSubEntries(int folderId);

        /// <summary>
        /// Event triggered when subentries of a repository or a folder is about to be fetched.
        /// </summary>
        public event GetSubEntries GetSubEntriesHandler;

        /// <summary>
        /// Gets the ObnevioPath of the selected folder. 
        /// </summary>
        public ObnevioPath SelectedFolder
        {
            get
            {
                return this.uxFolderBrowser.SelectedFolder;
            }
        }

        /// <summary>
        /// The caller's lfPath becomes the browser's root. Short-cut display overrides the
        /// designer's false, and the starred entry is hidden.
        /// </summary>
        public FolderBrowserDialog(ObnevioPath lfPath)
        {
            InitializeComponent();

            this.uxFolderBrowser.ShowShortCut = true;
            this.uxFolderBrowser.DontShowStarredEntry = true;
            this.uxFolderBrowser.RootRepository = lfPath;
            // Every folder expansion and the first load are answered through GetSubEntriesHandler.
            // Without a subscriber the tree stays empty.
            this.uxFolderBrowser.ItemsRequired += uxFolderBrowser_ItemsRequired;
            this.uxFolderBrowser.Load += uxFolderBrowser_Load;
            this.uxFolderBrowser.SelectionChanged += uxFolderBrowser_SelectionChanged;
        }

        private void uxFolderBrowser_SelectionChanged(object sender, FolderBrowserEventArgs e)
        {
            // With no entry item, only the repository root ("\") can be accepted. A record series
            // can never be picked as the destination.
            if (this.uxFolderBrowser.SelectedEntryItem == null)
                this.uxOK.Enabled = (SelectedFolder != null && SelectedFolder.Path == @"\");
            else
                this.uxOK.Enabled = !this.uxFolderBrowser.SelectedEntryItem.IsRecordSeries;
        }

        private void uxFolderBrowser_Load(object sender, EventArgs e)
        {
            if (this.GetSubEntriesHandler != null)
            {
                // Entry ID 1 is the folder whose children fill the top level.
                int rootFolderId = 1;
                // With several subscribers, only the last one's result is used, because the
                // delegate returns a value.
                IEnumerable<ObnevioEntryItem> subEntryItems = this.GetSubEntriesHandler.Invoke(rootFolderId);

                // A null ancestor path places these items at the top level of the tree.
                this.uxFolderBrowser.UpdateSubFolders(null, subEntryItems, false);
                this.uxFolderBrowser.SelectFolder(this.uxFolderBrowser.RootRepository);
            }
        }

        private void uxFolderBrowser_ItemsRequired(object sender, FolderBrowserEventArgs e)
        {
            if (this.GetSubEntriesHandler != null)
            {
                // e.EntryId is the folder being expanded. Its children are attached under the path
                // rebuilt from the connector and entry path.
                IEnumerable<ObnevioEntryItem> subEntryItems = this.GetSubEntriesHandler.Invoke(e.EntryId);
                ObnevioPath ancestorPath = new ObnevioPath(e.ConnectorID, e.EntryPath);

                this.uxFolderBrowser.UpdateSubFolders(ancestorPath, subEntryItems, false);
            }
        }
    }
}
