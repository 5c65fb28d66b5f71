/*
 * Shows a lazily loaded tree of repositories and folders, and asks its host for data through
 * events instead of loading anything itself. FolderBrowserControl_Load builds the icon list and
 * one top node. Expanding or selecting a node whose only child is the Zombie placeholder raises
 * ItemsRequired; the host answers by calling UpdateSubFolders or AddSubFolders, which add real
 * children, each with its own placeholder. Paths are matched against the tree by FindNode and
 * built back from nodes by GetLFPath. The interSelectFlag and dontRequireItemFlag fields let the
 * public methods change the selection without BeforeSelect raising FolderSelected or
 * ItemsRequired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.UI.Properties;
using Obnevio.Metadata.UI.Utility;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// Displays a folder browser UI control.
    /// </summary>
    public partial class FolderBrowserControl : UserControl
    {
        #region NESTED TYPES
        /// <summary>
        /// Bits that pick the icon variant; GetImageKey turns each set bit into a suffix on a base
        /// image key.
        /// </summary>
        [Flags]
        private enum ImageProperty
        {
            None = 0x0,
            Selected = 0x1,
            Mask = 0x2,
            Shortcut = 0x4,
        }

        /// <summary>
        /// Sort order for the tree. Starred nodes and non-TreeNode arguments go ahead of everything
        /// else; other nodes are compared by their text.
        /// </summary>
        private class FolderBrowserComparer : IComparer
        {
            public FolderBrowserComparer()
            {
            }
            #region IComparer Members

            public int Compare(object x, object y)
            {
                TreeNode nodeX = x as TreeNode;
                TreeNode nodeY = y as TreeNode;

                // When x is null or starred it sorts first, whatever y is, so this check comes
                // before the one on y.
                if (nodeX == null || nodeX.ImageKey == ImageStarred)
                {
                    return Int32.MinValue;
                }

                if (nodeY == null || nodeY.ImageKey == ImageStarred)
                {
                    return Int32.MaxValue;
                }

                // The two-argument String.Compare uses the current culture and is case-sensitive.
                return String.Compare(nodeX.Text, nodeY.Text);
            }

            #endregion
        }
        #endregion
        #region CONST
        private const string ImageLFKey = "LF";
        private const string ImageRepoKey = "Repo";
        private const string ImageWARepoKey = "WARepo";

        private const string ImageFolderKey = "Folder";
        private const string ImageRecordFolderKey = "RecordFolder";
        private const string ImageRecordSeriesKey = "RecordSeries";
        private static readonly Size ICON_SIZE = new Size(16, 16);

        /// <summary>
        /// Suffixes that GetImageKey appends in this fixed order: Open, then Mask, then Shortcut.
        /// </summary>
        private const string ImageSelectedSuffix = "Open";
        private const string ImageMaskSuffix = "Mask";
        private const string ImageShortcutSuffix = "Shortcut";

        /// <summary>
        /// Serves both as the image key of the single starred node under a repository and as the
        /// test for that node, since that node has no Tag.
        /// </summary>
        private const string ImageStarred = "Starred";
        #endregion
        #region FIELDS
        /// <summary>
        /// Only UpdateSubFolders reads this value; AddSubFolders leaves shortcuts out whatever it
        /// is set to.
        /// </summary>
        private bool showShortCut = false;
        /// <summary>
        /// True only while the public SelectFolder runs, so that the programmatic selections it
        /// makes don't raise FolderSelected from BeforeSelect.
        /// </summary>
        private bool interSelectFlag = false;
        /// <summary>
        /// While true, BeforeSelect raises no events at all. It is set by UpdateSubFolders,
        /// ResetFolders and Focus around steps that change or clear the selection.
        /// </summary>
        private bool dontRequireItemFlag = false;

        /// <summary>
        /// Separator used in path strings; FindNode and SelectFolder also use it to trim leading
        /// separators and to delimit each name.
        /// </summary>
        private static readonly char LfPathSeparator = '\\';

        /// <summary>
        /// Sentinel stored as the Tag of placeholder children. A node whose only child carries it
        /// has not been loaded yet, and still shows an expand glyph.
        /// </summary>
        private static readonly object Zombie = new object();
        /// <summary>
        /// Cached top-level node, filled on first use by the Root property.
        /// </summary>
        private TreeNode root = null;
        /// <summary>
        /// Set by the public SelectFolder, and only while FolderSelected has handlers: true when
        /// the requested path was found in the tree.
        /// </summary>
        private bool nodeExisted = false;
        #endregion
        #region EVENT
        /// <summary>
        /// Raised for a user selection of a node whose children are already loaded, and once by the
        /// public SelectFolder for the node it finds.
        /// </summary>
        public event EventHandler<FolderBrowserEventArgs> FolderSelected;
        /// <summary>
        /// Raised when a node must be filled; the handler is expected to answer with
        /// UpdateSubFolders or AddSubFolders for the same path.
        /// </summary>
        public event EventHandler<FolderBrowserEventArgs> ItemsRequired;
        /// <summary>
        /// Raised after every selection change, with empty arguments.
        /// </summary>
        public event EventHandler<FolderBrowserEventArgs> SelectionChanged;
        #endregion
        #region PROPERTIES

        /// <summary>
        /// In single-repository mode the top node is the repository itself; otherwise it is a list
        /// node whose children are the repositories. RootRepository must be set before Load, which
        /// reads it.
        /// </summary>
        private bool SingleRepoMode
        {
            get
            {
                return RootRepository != null;
            }
        }

        /// <summary>
        /// Walks up from the tree's TopNode to its topmost ancestor. The result is cached after the
        /// first non-null lookup and is not refreshed later.
        /// </summary>
        private TreeNode Root
        {
            get
            {
                if (root == null)
                {
                    root = GetParentNode(repoTreeView.TopNode);
                }

                return root;
            }
        }

        /// <summary>
        /// Gets if the node is already existed.
        /// </summary>
        [Browsable(false)]
        public bool NodeExisted
        {
            get { return nodeExisted; }
        }
        /// <summary>
        /// Gets or sets whether to show shortcut in folder list
        /// </summary>
        [Browsable(false)]
        public bool ShowShortCut
        {
            get
            {
                return showShortCut;
            }
            set
            {
                showShortCut = value;
            }
        }

        /// <summary>
        /// Indicates wether to show the starred entry.  The default value is false.
        /// </summary>
        [Browsable(false)]
        public bool DontShowStarredEntry { get; set; }

        /// <summary>
        /// The root repository to browser
        /// </summary>
        [Browsable(false)]
        public ObnevioPath RootRepository { get; set; }

        /// <summary>
        /// Gets the LF path of selected folder.
        /// </summary>
        [Browsable(false)]
        public ObnevioPath SelectedFolder
        {
            get
            {
                if (repoTreeView.SelectedNode != null)
                {
                    // The starred node is not a folder, so it has no path.
                    if (IsStarredKey(repoTreeView.SelectedNode.ImageKey))
                    {
                        return null;
                    }

                    return GetLFPath(repoTreeView.SelectedNode);
                }

                return null;
            }
        }


        /// <summary>
        /// Gets the entry item of selected folder.
        /// </summary>
        [Browsable(false)]
        public ObnevioEntryItem SelectedEntryItem
        {
            // Null for the top loading node and for the starred node, because neither carries an
            // entry item in its Tag.
            get
            {
                if (repoTreeView.SelectedNode != null)
                {
                    return repoTreeView.SelectedNode.Tag as ObnevioEntryItem;
                }

                return null;
            }
        }
        #endregion
        #region CONSTRUCTOR
        /// <summary>
        /// Constructor
        /// </summary>
        public FolderBrowserControl()
        {
            InitializeComponent();
            // Keeps the selected node highlighted while the tree doesn't have focus.
            repoTreeView.HideSelection = false;
        }
        #endregion
        #region UTIL
        /// <summary>
        /// True only when every bit of p2 is set in p1.
        /// </summary>
        private static bool HasProperty(ImageProperty p1, ImageProperty p2)
        {
            return (p1 & p2) == p2;
        }

        private static bool IsRepoKey(string imagekey)
        {
            return imagekey == ImageWARepoKey
                || imagekey == ImageRepoKey;
        }

        private static bool IsStarredKey(string imageKey)
        {
            return imageKey == ImageStarred;
        }

        /// <summary>
        /// Appends a suffix for each flag set. Example: ("Folder", Selected | Mask) gives
        /// "FolderOpenMask", and ("RecordSeries", None) gives "RecordSeries".
        /// </summary>
        private static string GetImageKey(string baseKey, ImageProperty imgProp)
        {
            StringBuilder sb = new StringBuilder(baseKey);
            if (HasProperty(imgProp, ImageProperty.Selected))
            {
                sb.Append(ImageSelectedSuffix);
            }

            if (HasProperty(imgProp, ImageProperty.Mask))
            {
                sb.Append(ImageMaskSuffix);
            }

            if (HasProperty(imgProp, ImageProperty.Shortcut))
            {
                sb.Append(ImageShortcutSuffix);
            }

            return sb.ToString();
        }


        /// <summary>
        /// Returns the topmost ancestor of node, or node itself when it has no parent.
        /// </summary>
        private TreeNode GetParentNode(TreeNode node)
        {
            if (node == null)
            {
                return null;
            }

            if (node.Parent == null)
            {
                return node;
            }

            return GetParentNode(node.Parent);
        }

        /// <summary>
        /// A trailing separator is added first so the last name is matched as a whole segment, just
        /// like the ones before it. In multi-repository mode the search starts at the repositories
        /// under the list node, because the list node's text is not part of any path.
        /// </summary>
        private TreeNode FindNode(ObnevioPath lfPath)
        {
            string refPath = lfPath.FullPath;

            if (!refPath.EndsWith(LfPathSeparator.ToString()))
            {
                refPath += LfPathSeparator.ToString();
            }

            // first look into root node
            if (SingleRepoMode)
            {
                // Here Root is the repository node, so the path's first segment must name it.
                return FindNode(refPath, Root);
            }
            else
            {
                if (Root != null)
                {
                    foreach (TreeNode childNode in Root.Nodes)
                    {
                        TreeNode node = FindNode(refPath, childNode);
                        if (node != null)
                        {
                            return node;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches one path segment per tree level. Example: with "Repo1\A\B\" at a repository node
        /// named Repo1, pathToFind is "Repo1\", the rest "A\B\" is passed to the children, child A
        /// leaves "B\", and child B leaves "", so B is returned. Any name mismatch returns null.
        /// </summary>
        private TreeNode FindNode(string lfPath, TreeNode node)
        {
            if (node == null || lfPath == null)
            {
                return null;
            }

            // The starred node is never part of a path and is skipped as a branch.
            if (IsStarredKey(node.ImageKey))
            {
                return null;
            }

            // Leading separators are removed so that a path may start with a separator or without
            // one.
            string refPath = lfPath.TrimStart(LfPathSeparator);
            if (String.IsNullOrEmpty(refPath))
            {
                return null;
            }

            string repName = null;
            // A repository node is matched by the RepoName of its entry and not by its display
            // text, which UpdateSubFolders may have renamed. Nodes without an entry, such as the
            // single-repository top node, fall back to their text.
            if (IsRepoKey(node.ImageKey))
            {
                ObnevioEntryItem entry = node.Tag as ObnevioEntryItem;
                if (entry != null)
                {
                    repName = entry.RepoName;
                }
            }

            if (String.IsNullOrEmpty(repName))
            {
                repName = node.Text;
            }

            string pathToFind = repName + LfPathSeparator.ToString();

            // The match ignores case and culture.
            if (!refPath.StartsWith(pathToFind, StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            string restPath = refPath.Substring(pathToFind.Length);

            if (String.IsNullOrEmpty(restPath))
            {
                // found
                return node;
            }

            // The first child whose branch matches the rest of the path wins.
            foreach (TreeNode childNode in node.Nodes)
            {
                TreeNode resultNode = FindNode(restPath, childNode);
                if (resultNode != null)
                {
                    return resultNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Works through the path like FindNode, but selects each matching node along the way.
        /// Selecting it raises BeforeSelect, which can ask the host to load that node's children
        /// before the next segment is matched. Every child is visited, and the ones that don't
        /// match return at the prefix check.
        /// </summary>
        private void SelectFolder(string lfPath, TreeNode node)
        {
            if (node == null || lfPath == null)
            {
                return;
            }

            if (IsStarredKey(node.ImageKey))
            {
                return;
            }

            string refPath = lfPath.TrimStart(LfPathSeparator);
            if (String.IsNullOrEmpty(refPath))
            {
                return;
            }

            string repName = null;
            if (IsRepoKey(node.ImageKey))
            {
                ObnevioEntryItem entry = node.Tag as ObnevioEntryItem;
                if (entry != null)
                {
                    repName = entry.RepoName;
                }
            }

            if (String.IsNullOrEmpty(repName))
            {
                repName = node.Text;
            }

            string pathToFind = repName + LfPathSeparator.ToString();

            if (!refPath.StartsWith(pathToFind, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            // Assigning SelectedNode raises BeforeSelect and AfterSelect. When the node is already
            // selected, nothing would fire, so expanding it raises BeforeExpand instead.
            if (repoTreeView.SelectedNode != node)
            {
                repoTreeView.SelectedNode = node;
            }
            else
            {
                // select force the node to sync data
                node.Expand();
            }

            string restPath = refPath.Substring(pathToFind.Length);

            if (String.IsNullOrEmpty(restPath))
            {
                // expand the node in case node not expanded yet.
                node.Expand();

                // found

                return;
            }

            // The recursion runs on the children present right after the selection or expand
            // above.
            foreach (TreeNode childNode in node.Nodes)
            {
                SelectFolder(restPath, childNode);
            }
        }

        /// <summary>
        /// Builds the path by walking up and putting each folder name in front until a repository
        /// node is reached. Example: for B under A under repository R, the text grows "\" → "\B\" →
        /// "\A\B\", and the result is ObnevioPath(R, "\A\B\"). A repository node itself gives (R,
        /// "\").
        /// </summary>
        private ObnevioPath GetLFPath(TreeNode node)
        {
            if (node == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();

            sb.Insert(0, "\\");

            TreeNode tempNode = node;
            while (tempNode != null)
            {
                // The repository comes from the entry's RepoName when the node has one, otherwise
                // from the node text, as FindNode does.
                if (IsRepoKey(tempNode.ImageKey))
                {
                    ObnevioEntryItem entry = tempNode.Tag as ObnevioEntryItem;
                    if (entry != null)
                    {
                        return new ObnevioPath(entry.RepoName, sb.ToString());
                    }
                    else
                    {
                        return new ObnevioPath(tempNode.Text, sb.ToString());
                    }
                }

                sb.Insert(0, tempNode.Text);
                sb.Insert(0, "\\");

                tempNode = tempNode.Parent;
            }

            return new ObnevioPath(null, sb.ToString()); // if we get here there's a problem
        }

        /// <summary>
        /// Works out the image key for an entry and adds any missing image to the list, so it can
        /// only run after Load has set the ImageList. Repositories get a fixed key; other entries
        /// get a base key built from type, selection and mask, then shortcut and colour extras.
        /// </summary>
        private string GetImageKeyFromEntry(ObnevioEntryItem entry, bool selected)
        {
            // is repo?
            if (entry.IsRoot)
            {
                if (entry.IsWeb)
                {
                    return ImageWARepoKey; // we assume it's not a restricted repository
                }
                else
                {
                    // local
                    return ImageRepoKey; // we assume it's not a restricted repository
                }
            }

            //determine base image key
            string baseKey = null;
            // Record series is checked before record folder, so an entry flagged as both gets the
            // record series icon.
            if (entry.IsRecordSeries)
            {
                baseKey = ImageRecordSeriesKey;
            }
            else if (entry.IsRecordFolder)
            {
                baseKey = ImageRecordFolderKey;
            }
            else
            {
                baseKey = ImageFolderKey;
            }

            // A non-zero TemplateColor means the entry's icon is drawn in that colour.
            bool hasMask = entry.TemplateColor != 0;

            //determine opened key and mask key
            ImageProperty imgProp = selected ? ImageProperty.Selected : ImageProperty.None;
            if (hasMask)
            {
                imgProp |= ImageProperty.Mask;
            }

            // baseKey now always names one of the twelve folder icons that Load preloads.
            baseKey = GetImageKey(baseKey, imgProp);

            //determine shortcut key.
            if (entry.IsShortcut) imgProp = ImageProperty.Shortcut;

            // For a shortcut, imgProp is replaced by Shortcut alone, so the key becomes baseKey +
            // "Shortcut". Otherwise the Selected and Mask bits are applied again. Example: a
            // selected, unmasked folder has baseKey "FolderOpen" and key "FolderOpenOpen".
            string key = GetImageKey(baseKey, imgProp);

            ImageList list = repoTreeView.ImageList;

            //append template color to the key string.
            if (hasMask)
            {
                // The colour value in decimal makes the key unique for each colour, so each
                // recoloured icon is built once and then reused.
                string subKey = Convert.ToString(entry.TemplateColor);

                key += subKey;
            }

            // Missing keys are built from the preloaded base image and cached in the list under
            // the new key.
            if (!list.Images.ContainsKey(key))
            {
                Image image = list.Images[baseKey];

                if (hasMask)
                {
                    //if mask then use color from mask.
                    Color maskColor = ColorTranslator.FromWin32(entry.TemplateColor);

                    // TemplateColor is read as a Win32 COLORREF value.
                    image = IconsUtil.DrawIconColor(image, maskColor);
                }

                if (entry.IsShortcut)
                {
                    // Adds the shortcut overlay on top of the base or recoloured image.
                    image = IconsUtil.GetOverlayIcon(image, Resources.Shortcut, false).ToBitmap();
                }

                list.Images.Add(key, image);
            }

            return key;
        }

        #endregion
        #region UI EVENT
        /// <summary>
        /// Runs once when the control loads. It builds the image list and puts one top node into a
        /// cleared tree; that node stays as Root and is filled later by UpdateSubFolders with a
        /// null path.
        /// </summary>
        private void FolderBrowserControl_Load(object sender, EventArgs e)
        {
            // 32-bit colour keeps the icons' alpha channel; every image is scaled to 16x16.
            ImageList iconList = new ImageList();
            iconList.ColorDepth = ColorDepth.Depth32Bit;
            iconList.ImageSize = ICON_SIZE;

            Icon icoLF = new Icon(Resources.LF, ICON_SIZE);
            Icon icoRepo = new Icon(Resources.Repository, ICON_SIZE);
            Icon icoWARepo = new Icon(Resources.WARepository, ICON_SIZE);


            Icon icoFolder = new Icon(Resources.Folder, ICON_SIZE);
            Icon icoFolderMask = new Icon(Resources.FolderMask, ICON_SIZE);
            Icon icoFolderOpen = new Icon(Resources.OpenFolder, ICON_SIZE);
            Icon icoFolderOpenMask = new Icon(Resources.OpenFolderMask, ICON_SIZE);

            Icon icoRecordFolder = new Icon(Resources.RecordFolder, ICON_SIZE);
            Icon icoRecordFolderMask = new Icon(Resources.RecordFolderMask, ICON_SIZE);
            Icon icoRecordFolderOpen = new Icon(Resources.RecordFolderOpen, ICON_SIZE);
            Icon icoRecordFolderOpenMask = new Icon(Resources.RecordFolderOpenMask, ICON_SIZE);

            Icon icoRecordSeries = new Icon(Resources.RecordSeries, ICON_SIZE);
            Icon icoRecordSeriesMask = new Icon(Resources.RecordSeriesMask, ICON_SIZE);
            Icon icoRecordSeriesOpen = new Icon(Resources.RecordSeriesOpen, ICON_SIZE);
            Icon icoRecordSeriesOpenMask = new Icon(Resources.RecordSeriesOpenMask, ICON_SIZE);

            Icon icoStarred = new Icon(Resources.Starred_Small, ICON_SIZE);


            // Sixteen images are preloaded: four fixed keys, plus base, Mask, Open and OpenMask
            // variants of the three folder kinds. Shortcut and colour variants are added on demand
            // by GetImageKeyFromEntry.
            iconList.Images.Add(ImageLFKey, icoLF);

            iconList.Images.Add(ImageRepoKey, icoRepo);
            iconList.Images.Add(ImageStarred, icoStarred);

            iconList.Images.Add(ImageWARepoKey, icoWARepo);

            iconList.Images.Add(ImageFolderKey, icoFolder);
            iconList.Images.Add(
                GetImageKey(ImageFolderKey, ImageProperty.Mask),
                icoFolderMask);
            iconList.Images.Add(
                GetImageKey(ImageFolderKey, ImageProperty.Selected),
                icoFolderOpen);
            iconList.Images.Add(
                GetImageKey(ImageFolderKey, ImageProperty.Selected | ImageProperty.Mask),
                icoFolderOpenMask);

            iconList.Images.Add(ImageRecordFolderKey, icoRecordFolder);
            iconList.Images.Add(
                GetImageKey(ImageRecordFolderKey, ImageProperty.Mask),
                icoRecordFolderMask);
            iconList.Images.Add(
                GetImageKey(ImageRecordFolderKey, ImageProperty.Selected),
                icoRecordFolderOpen);
            iconList.Images.Add(
                GetImageKey(ImageRecordFolderKey, ImageProperty.Selected | ImageProperty.Mask),
                icoRecordFolderOpenMask);

            iconList.Images.Add(ImageRecordSeriesKey, icoRecordSeries);
            iconList.Images.Add(
                GetImageKey(ImageRecordSeriesKey, ImageProperty.Mask),
                icoRecordSeriesMask);
            iconList.Images.Add(
                GetImageKey(ImageRecordSeriesKey, ImageProperty.Selected),
                icoRecordSeriesOpen);
            iconList.Images.Add(
                GetImageKey(ImageRecordSeriesKey, ImageProperty.Selected | ImageProperty.Mask),
                icoRecordSeriesOpenMask);

            repoTreeView.ImageList = iconList;
            repoTreeView.Nodes.Clear();

            // populate repository list

            TreeNode loadingNode = new TreeNode();
            // The single-repository top node has no Tag, so FindNode and GetLFPath use its text as
            // the repository name.
            if (SingleRepoMode)
            {
                loadingNode.Text = RootRepository.Repository;
                loadingNode.ImageKey = ImageRepoKey;
                loadingNode.SelectedImageKey = ImageRepoKey;
            }
            else
            {
                loadingNode.Text = Resources.LoadRepList;
                loadingNode.ImageKey = ImageLFKey;
                loadingNode.SelectedImageKey = ImageLFKey;
            }

            repoTreeView.Nodes.Add(loadingNode);

            // Assigning a sorter sorts the tree now and keeps it sorted as nodes are added.
            this.repoTreeView.TreeViewNodeSorter = new FolderBrowserComparer();
        }

        /// <summary>
        /// Asks the host for children only when the node has none or only the Zombie placeholder.
        /// Nodes without an entry item, such as the starred node and the top node, never raise
        /// ItemsRequired here.
        /// </summary>
        private void repoTreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // More than one child means the node is loaded, since a placeholder is only ever the
            // sole child.
            if (e.Node.Nodes.Count > 1)
                return;

            if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag != Zombie)
            {
                // Sync is requesting data.
                return;
            }

            try
            {
                if (ItemsRequired != null)
                {
                    ObnevioEntryItem entry = e.Node.Tag as ObnevioEntryItem;
                    if (entry != null)
                    {
                        ObnevioPath fullPath = GetLFPath(e.Node);

                        FolderBrowserEventArgs args = new FolderBrowserEventArgs();
                        args.EntryPath = fullPath.Path;
                        args.ConnectorID = fullPath.Repository;
                        args.EntryId = entry.Id;
                        args.Starred = IsStarredKey(e.Node.ImageKey);
                        ItemsRequired(this, args);
                    }
                }
            }
            catch (Exception)
            {
                // An exception from the host's handler cancels the expand, so the node stays
                // collapsed with its placeholder and can be tried again.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Raises FolderSelected for a node that is already loaded, or ItemsRequired for one that
        /// is not. The event arguments carry the path from GetLFPath, the repository as
        /// ConnectorID, and the entry id.
        /// </summary>
        private void repoTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            try
            {
                if (e.Node == null)
                    return;

                // Lets the public methods change the selection without any event being raised.
                if (dontRequireItemFlag)
                    return;

                ObnevioEntryItem entry = e.Node.Tag as ObnevioEntryItem;

                ObnevioPath fullPath = GetLFPath(e.Node);
                FolderBrowserEventArgs args = new FolderBrowserEventArgs();
                args.EntryPath = fullPath.Path;
                args.ConnectorID = fullPath.Repository;
                // -1 marks a node without an entry item, such as the starred node.
                args.EntryId = entry == null ? -1 : entry.Id;
                args.Starred = IsStarredKey(e.Node.ImageKey);

                // A node with no children at all, like the starred node, also takes the
                // ItemsRequired branch.
                if (e.Node.Nodes.Count > 1 ||
                    e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag != Zombie)
                {
                    // Children are already loaded, consider it an event of selection changed.
                    // But when code triggers it, e.g., select folder, do NOT trigger the event.
                    if (!interSelectFlag && FolderSelected != null)
                    {
                        FolderSelected(this, args);
                    }
                }
                else
                {
                    // Children not loaded, meant we are to load it from server.
                    if (ItemsRequired != null)
                    {
                        ItemsRequired(this, args);
                    }
                }
            }
            catch (Exception)
            {
                // we have to protect UI events from from letting exceptions go.
                ;
            }
        }

        /// <summary>
        /// Raised for every selection, programmatic ones included; the arguments carry no data.
        /// </summary>
        private void repoTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (SelectionChanged != null)
            {
                FolderBrowserEventArgs args = new FolderBrowserEventArgs();
                SelectionChanged(this, args);
            }
        }
        #endregion
        #region PUBLIC METHOD
        /// <summary>
        /// Updates sub folders of the specified node.
        /// </summary>
        public void UpdateSubFolders(ObnevioPath lfPath,
            IEnumerable<ObnevioEntryItem> subfolders,
            bool showStarredEntry)
        {
            //have to update repo list first, if repo was loaded.
            if (Root != null && Root.ImageKey == ImageLFKey)
            {
                Root.Text = Resources.LoadedRepList;
            }

            // A null path means the top node, used to fill the repository list. A path that isn't
            // in the tree yet gives no node, and the call does nothing.
            TreeNode node = (lfPath != null) ? FindNode(lfPath) : Root;
            if (node == null)
            {
                // not loaded, no need to update
                return;
            }

            // Clearing children may change the selection; the flag keeps BeforeSelect from
            // requesting items during that step.
            dontRequireItemFlag = true;
            bool nameMayExist = false;
            // With a path, the children, placeholder included, are replaced. For the top node the
            // existing children are kept and new items are checked against them by name.
            if (lfPath != null)
            {
                node.Nodes.Clear();
            }
            else
            {
                nameMayExist = true;
            }

            // Adds at most one starred node, and only under a repository node and when both the
            // argument and the property allow it.
            if (showStarredEntry && !DontShowStarredEntry && IsRepoKey(node.ImageKey))
            {
                //add sign star node under the repository.
                bool found = false;
                foreach (TreeNode existingNode in node.Nodes)
                {
                    if (IsStarredKey(existingNode.ImageKey))
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    TreeNode signNode = new TreeNode(Resources.EntryBrowserView_Starred);
                    signNode.ImageKey = ImageStarred;
                    signNode.SelectedImageKey = ImageStarred;
                    signNode.Tag = null;
                    node.Nodes.Add(signNode);
                }
            }

            dontRequireItemFlag = false;

            // Only folder-like entries and repositories become nodes; other entries are ignored.
            foreach (ObnevioEntryItem item in subfolders)
            {
                if (item.IsFolder || item.IsRecordFolder || item.IsRecordSeries || item.IsRoot)
                {
                    if (ShowShortCut || (!item.IsShortcut))
                    {
                        if(nameMayExist) 
                        {
                            bool existed = false;

                            foreach (TreeNode existingNode in node.Nodes)
                            {
                                if (IsStarredKey(existingNode.ImageKey))
                                    continue;

                                // At repository-list level, a node shown by its RepoName is
                                // renamed to the entry's display Name when the two differ. It then
                                // matches below and is not added twice.
                                if (item.IsRoot && node == Root && 
                                    existingNode.Text == item.RepoName && 
                                    String.Compare(item.Name, item.RepoName) != 0)
                                {
                                    existingNode.Text = item.Name;
                                }

                                if (existingNode.Text == item.Name)
                                {
                                    existed = true;
                                    break;
                                }
                            }

                            if (existed)
                                continue;
                        }

                        // Each new node gets a Zombie child so it shows an expand glyph and its
                        // contents are requested on first expand or select.
                        TreeNode treeNode =
                            new TreeNode(item.Name);
                        treeNode.ImageKey = GetImageKeyFromEntry(item, false);
                        treeNode.SelectedImageKey = GetImageKeyFromEntry(item, true);
                        treeNode.Tag = item;
                        treeNode.Nodes.Add(new TreeNode { ImageKey = ImageFolderKey, SelectedImageKey = ImageFolderKey, Tag = Zombie });
                        node.Nodes.Add(treeNode);
                    }
                }
            }

            // Expanding raises BeforeExpand, which returns at once when real children are present.
            if (!node.IsExpanded)
            {
                node.Expand();
            }
        }

        /// <summary>
        /// Adds sub folders to the specified node without checking if the name exists or not.
        /// Call this method when the data is retrieved on demand.
        /// </summary>
        public void AddSubFolders(ObnevioPath lfPath, IEnumerable<ObnevioEntryItem> subfolders, bool showStarredEntry)
        {
            //have to update repo list first, if repo was loaded.
            if (Root != null && Root.ImageKey == ImageLFKey)
            {
                Root.Text = Resources.LoadedRepList;
            }

            // Unlike UpdateSubFolders, existing children, a Zombie placeholder included, are kept
            // and nothing is checked for duplicates. Shortcuts are always left out whatever
            // ShowShortCut is set to, and no selection flag is set.
            TreeNode node = (lfPath != null) ? FindNode(lfPath) : Root;
            if (node == null)
            {
                // not loaded, no need to update
                return;
            }

            if (showStarredEntry && !DontShowStarredEntry && IsRepoKey(node.ImageKey))
            {
                //add sign star node under the repository.
                bool found = false;
                foreach (TreeNode existingNode in node.Nodes)
                {
                    if (IsStarredKey(existingNode.ImageKey))
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    TreeNode signNode = new TreeNode(Resources.EntryBrowserView_Starred);
                    signNode.ImageKey = ImageStarred;
                    signNode.SelectedImageKey = ImageStarred;
                    signNode.Tag = null;
                    node.Nodes.Add(signNode);
                }
            }

            foreach (ObnevioEntryItem item in subfolders)
            {
                // The shortcut test comes first here, independent of ShowShortCut.
                if (!item.IsShortcut)
                {
                    if (item.IsFolder || item.IsRecordFolder || item.IsRecordSeries || item.IsRoot )
                    {
                        TreeNode treeNode =
                            new TreeNode(item.Name);
                        treeNode.ImageKey = GetImageKeyFromEntry(item, false);
                        treeNode.SelectedImageKey = GetImageKeyFromEntry(item, true);
                        treeNode.Tag = item;
                        treeNode.Nodes.Add(new TreeNode { ImageKey = ImageFolderKey, SelectedImageKey = ImageFolderKey, Tag = Zombie });
                        node.Nodes.Add(treeNode);
                    }
                }
            }

            if (!node.IsExpanded)
            {
                node.Expand();
            }
        }

        /// <summary>
        /// Selects the folder of the specified path.
        /// </summary>
        public void SelectFolder(ObnevioPath lfPath)
        {
            // Selects each node along the path, then raises FolderSelected once for the node found
            // at the end and scrolls it into view. The finally block clears interSelectFlag even
            // when a handler throws.
            try
            {
                // Keeps BeforeSelect from raising FolderSelected for each intermediate node;
                // ItemsRequired can still be raised to load them.
                interSelectFlag = true;

                if (lfPath != null)
                {
                    string one = lfPath.FullPath;
                    if (!one.EndsWith(LfPathSeparator.ToString()))
                    {
                        one += LfPathSeparator.ToString();
                    }
                    // The separator is appended for the same reason as in FindNode.
                    if (SingleRepoMode)
                    {
                        SelectFolder(one, Root);
                    }
                    else if (Root != null)
                    {
                        foreach (TreeNode childNode in Root.Nodes)
                        {
                            SelectFolder(one, childNode);
                        }
                    }
                }

                // nodeExisted is reset and found again only when FolderSelected has handlers;
                // without them it keeps its earlier value.
                if (FolderSelected != null)
                {
                    nodeExisted = false;

                    // Searched again after the walk above, since selecting nodes may have loaded
                    // new children.
                    TreeNode existingNode = (lfPath != null) ? FindNode(lfPath) : null;

                    if (existingNode != null)
                    {
                        ObnevioEntryItem entry = existingNode.Tag as ObnevioEntryItem;
                        if (entry != null)
                        {
                            FolderBrowserEventArgs folderArgs = new FolderBrowserEventArgs();
                            folderArgs.ConnectorID = lfPath.Repository;
                            folderArgs.EntryPath = lfPath.Path;
                            folderArgs.EntryId = entry.Id;
                            folderArgs.Starred = IsStarredKey(existingNode.ImageKey);
                            FolderSelected(this, folderArgs);
                        }

                        existingNode.EnsureVisible();
                        nodeExisted = true;
                    }
                }
            }
            finally
            {
                interSelectFlag = false;
            }
        }


        /// <summary>
        /// Resets folders of the specified path.
        /// </summary>
        public void ResetFolders(ObnevioPath lfPath)
        {
            // lfPath must not be null, because FindNode reads its FullPath. The flag keeps the
            // clear from raising events through BeforeSelect.
            dontRequireItemFlag = true;
            TreeNode node = FindNode(lfPath);
            if (node != null)
            {
                // The node goes back to the unloaded state: a single Zombie child, so the next
                // expand or select asks the host again.
                node.Nodes.Clear();
                node.Nodes.Add(new TreeNode
                {
                    ImageKey = ImageFolderKey,
                    SelectedImageKey = ImageFolderKey,
                    Tag = Zombie
                });
                node.Collapse();
            }

            dontRequireItemFlag = false;
        }

        /// <summary>
        /// Removes the folder of the specified path.
        /// </summary>
        public void RemoveFolders(ObnevioPath lfPath)
        {
            TreeNode folderNode = FindNode(lfPath);
            if (folderNode != null)
            {
                TreeNode parent = folderNode.Parent;
                // When the removed folder is the parent's only child, a placeholder is added first
                // so the parent keeps its expand glyph and reloads on the next expand. This is not
                // done when the removed node is a repository.
                if (parent != null && parent.Nodes.Count == 1 &&
                      !IsRepoKey(folderNode.ImageKey))
                {
                    parent.Nodes.Add(new TreeNode
                    {
                        ImageKey = ImageFolderKey,
                        SelectedImageKey = ImageFolderKey,
                        Tag = Zombie
                    });
                }

                if (parent != null)
                {
                    // The parent is selected before removal, which may raise BeforeSelect and its
                    // events for the parent. A node without a parent is never removed.
                    repoTreeView.SelectedNode = parent;
                    folderNode.Remove();
                }

            }
        }

        /// <summary>
        /// Focus to the node of the specified path.
        /// This will not generate folder selected events.  
        /// </summary>
        public void Focus(ObnevioPath lfPath)
        {
            // Selects the node with dontRequireItemFlag set, so BeforeSelect raises nothing;
            // AfterSelect still raises SelectionChanged. A path not in the tree changes nothing.
            try
            {
                dontRequireItemFlag = true;
                TreeNode selectNode = FindNode(lfPath);
                if (selectNode != null)
                {
                    // Moves keyboard focus to the tree after selecting, so the selected node gets
                    // the focus highlight.
                    repoTreeView.SelectedNode = selectNode;
                    repoTreeView.Focus();
                }
            }
            finally
            {
                dontRequireItemFlag = false;
            }
        }


        #endregion
    }
}
