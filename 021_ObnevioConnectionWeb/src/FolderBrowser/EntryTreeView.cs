using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using Obnevio.Connection.Web.WebAccess;

namespace Obnevio.Connection.Web.FolderBrowser
{
    public enum EntryType
    {
        Folder = 0,
        RecordFolder = 1,
        RecordSeriesFolder = 2,
        Document = 3
    }

    public class EntryTreeView : TreeView
    {
        #region Members

        // Instance variables
        private bool showDocuments;

        private bool autoDetectChildren = true;


        // constants used for WndProc that erases flickering
        public const int EraseBackground = 0x0014;

        // ImageList to store node folder icons
        private ImageList imageList = new ImageList();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs an EntryTreeView
        /// </summary>
        public EntryTreeView()
        {
            AddRootNode();
            IntializeImageList();
            DoubleBuffered = true;
            this.ItemHeight = 20;
        }

        /// <summary>
        /// Instantiates image list and adds icons for different entry types
        /// including folders, record folders, record series folders, shortcuts,
        /// and opened image for each one to be used when that node is expanded
        /// </summary>
        private void IntializeImageList()
        {
            #region Images

            // Each entry type has a closed and an opened key; both point at the same bitmap, so
            // expanding changes the key but not the picture.
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = new Size(16, 16);
            imageList.Images.Add(BrowsableTreeNode.FolderClosedKey, Resources.Folder16);
            imageList.Images.Add(BrowsableTreeNode.FolderOpenedKey, Resources.Folder16);
            imageList.Images.Add(BrowsableTreeNode.RecordClosedKey, Resources.RecordFolder16);
            imageList.Images.Add(BrowsableTreeNode.RecordOpenedKey, Resources.RecordFolder16);
            imageList.Images.Add(BrowsableTreeNode.RecordSeriesClosedKey, Resources.RecordSeries16);
            imageList.Images.Add(BrowsableTreeNode.RecordSeriesOpenedKey, Resources.RecordSeries16);
            imageList.Images.Add(BrowsableTreeNode.RecordSeriesShortcutClosedKey, Resources.RecordSeriesShort16);
            imageList.Images.Add(BrowsableTreeNode.RecordSeriesShortcutOpenedKey, Resources.RecordSeriesShort16);
            imageList.Images.Add(BrowsableTreeNode.RecordShortcutClosedKey, Resources.RecordFolderShort16);
            imageList.Images.Add(BrowsableTreeNode.RecordShortcutOpenedKey, Resources.RecordFolderShort16);
            imageList.Images.Add(BrowsableTreeNode.ShortcutClosedKey, Resources.FolderShort16);
            imageList.Images.Add(BrowsableTreeNode.ShortcutOpenedKey, Resources.FolderShort16);
            
            ImageList = imageList;

            #endregion
        }

        #endregion

        #region Instance Properties

        /// <summary>
        /// True if children should automatically be detected for
        /// any children nodes added
        /// </summary>
        [Browsable(false),
        DefaultValue(true)]
        public bool AutoDetectChildren
        {
            get { return autoDetectChildren; }
            set { autoDetectChildren = value; }
        }

        /// <summary>
        /// Set ShowDocuments = true to show all documents in the folders. Default
        /// will only show folders.
        /// </summary>
        [Browsable(false),
        DefaultValue(false)]
        public bool ShowDocuments
        {
            get { return showDocuments; }
            set { showDocuments = value; }
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Adds root node of Repository to tree when EntryTreeView is first instantiated,
        /// EntryId 1.        
        /// </summary>
        public void AddRootNode()
        {
            BrowsableTreeNode node = new BrowsableTreeNode();
            node.EntryType = EntryType.Folder;
            // The repository root is addressed by entry id 1.
            node.EntryId = 1;
            node.Text = WebManager.Repository;
            node.IsShortcut = false;
            // Children are enumerated before the node is added to the tree, so the root is already
            // filled when it first appears.
            EnumerateChildren(node);
            Nodes.Add(node);
            // Expand runs after the node is in Nodes; OnBeforeExpand then finds no placeholder and
            // does not reload.
            node.Expand();
        }

        /// <summary>
        /// Raises the BeforeExpand event - enumerates children upon expanding node
        /// </summary>
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            // A null here is dereferenced on the next line, so every node in this tree must be a
            // BrowsableTreeNode, including the root.
            BrowsableTreeNode treeNode = e.Node as BrowsableTreeNode;

            if (!treeNode.IsExpandable)
            {
                e.Cancel = true;
                return;
            }

            // check for placeholder node
            if (treeNode.Nodes.Count == 1 && treeNode.Nodes[0].Text == PlaceHolder.Text)
            {
                treeNode.Nodes.Clear();
                
                // Ugly hack that fixes a problem where removing/adding nodes cause the treeView to lose the selection
                TreeNode selectedNode = this.SelectedNode;
                
                EnumerateChildren(treeNode);
                treeNode.Expand();

                // Only the expanding node's own selection is put back; a selection elsewhere is
                // left to the control.
                if (selectedNode == treeNode)
                {
                    SelectedNode = selectedNode;
                }
            }

            base.OnBeforeExpand(e);
        }

        /// <summary>
        /// Raises the AfterExpand event - sets image on node        
        /// </summary>
        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            // The base handler runs first so the node's expanded state is current when SetImage
            // picks the open or closed icon.
            base.OnAfterExpand(e);
            (e.Node as BrowsableTreeNode).SetImage();
        }

        /// <summary>
        /// Raises the AfterCollapse event - sets image on node
        /// </summary>
        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            (e.Node as BrowsableTreeNode).SetImage();
        }

        /// <summary>
        /// Called from OnBeforeExpand, adds children of entry to node
        /// </summary>
        /// <param name="entryNode"></param>
        private void EnumerateChildren(BrowsableTreeNode entryNode)
        {
            ScanningEntryListingResult result = null;

            // One client per listing call, disposed straight after, so each expand opens its own
            // connection.
            using (IWebAccessService client = WebAccessServiceBase.Create())
            {
                result = client.RetrieveEntryListing(entryNode.EntryId);
            }

            // A null or unsuccessful result adds nothing and raises no error, leaving the node
            // without children.
            if (result != null && result.Success)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // BeginUpdate is paired with EndUpdate in the finally block so painting
                    // resumes even when a COMException is caught.
                    BeginUpdate();

                    for (int i = 0; i < result.Results.Length; i++)
                    {
                        ScanningEntryListing item = result.Results[i];
                        ScanningEntryListingFlags flags = item.Flags;

                        BrowsableTreeNode tn = new BrowsableTreeNode();
                        tn.Text = item.Name;
                        tn.EntryId = item.EntryId;

                        // Entries without the Folder flag are skipped, so ShowDocuments has no
                        // effect here and documents never appear.
                        if ((flags & ScanningEntryListingFlags.Folder) == ScanningEntryListingFlags.Folder)
                        {
                            // RecordSeries is tested before RecordFolder, so an entry carrying
                            // both flags becomes a RecordSeriesFolder.
                            if ((flags & ScanningEntryListingFlags.RecordSeries) == ScanningEntryListingFlags.RecordSeries)
                            {
                                tn.EntryType = EntryType.RecordSeriesFolder;
                            }
                            else if ((flags & ScanningEntryListingFlags.RecordFolder) == ScanningEntryListingFlags.RecordFolder)
                            {
                                tn.EntryType = EntryType.RecordFolder;
                            }
                            else
                            {
                                tn.EntryType = EntryType.Folder;
                            }

                            tn.IsShortcut = ((flags & ScanningEntryListingFlags.Shortcut) == ScanningEntryListingFlags.Shortcut);

                            // A placeholder child makes the expand arrow appear without fetching
                            // grandchildren; OnBeforeExpand swaps it for the real listing.
                            if ((flags & ScanningEntryListingFlags.HasChildren) == ScanningEntryListingFlags.HasChildren)
                            {
                                tn.Nodes.Add(ClonePlaceholder());
                            }

                            entryNode.Nodes.Add(tn);
                        }
                    }
                }
                catch (COMException e)
                {
                    BatchProcessor.BPManager.ShowErrorBox(e.Message);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Creates a new placeholder node
        /// </summary>        
        private static TreeNode ClonePlaceholder()
        {
            return new TreeNode(PlaceHolder.Text);
        }

        /// <summary>
        /// Filter callback proc that erases flickering when expanding TreeView
        /// </summary>
        [DebuggerStepThrough]
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // Swallowing the erase-background message stops the control clearing itself before
            // each repaint, which removes flicker on expand.
            if (m.Msg == EraseBackground)
            {
                // Rewriting the message to zero turns it into a no-op for the base handler instead
                // of dropping the call.
                m.Msg = 0x0000; //override default
            }

            base.WndProc(ref m);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Private members

        // Placeholder node
        static TreeNode PlaceHolder = new TreeNode(Resources.PlaceholderText);

        #endregion
    }
}
