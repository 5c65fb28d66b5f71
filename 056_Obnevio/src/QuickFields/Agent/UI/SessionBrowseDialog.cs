/*
 * Runs a browse dialog in which a user picks a session on an agent server by walking the server's
 * browse tree. Every listing comes from IAgentClient.OpenBrowseStream. Each AgentItemBrowseInfo is
 * held in a Wrapper that adds an image key and a parent link. Every navigation path goes through
 * SetCurrentFolder, which loads children, records history, rebuilds the folder combo and refills
 * the list. The settingFolder flag stops the folder combo's change event from re-entering
 * SetCurrentFolder while it runs. Open either raises OpenButtonClicked or closes with OK, and the
 * chosen session's parent folder is kept in a static field so the next dialog starts there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Obnevio.QuickFields.Agent.Nodes;
using System.Security.Cryptography;
using Microsoft.ManagementConsole;
using Obnevio.UI;
using Obnevio.QuickFields.Agent.Server;
using Obnevio.QuickFields.Agent.Console;

namespace Obnevio.QuickFields.Agent.UI
{
    public partial class SessionBrowseDialog : Form
    {
        /// <summary>
        /// Shared by every instance in the process. OnClosed stores the parent folder name of a
        /// session chosen with OK, and OnLoad tries to reopen it. It stays null until the first OK
        /// close.
        /// </summary>
        private static string previousPath;

        /// <summary>
        /// Must be a ServiceBaseNode whose SnapIn is an AgentSnapIn, because the constructor,
        /// OnLoad and LoadRootItem cast it to those types to get the RTL setting and the server
        /// name.
        /// </summary>
        private ScopeNode parentNode;
        private IAgentClient client;
        /// <summary>
        /// Wrapper for the browse result of the empty path. It heads the folder combo, tags the
        /// single special-view item and is the fallback whenever a folder can't be opened.
        /// </summary>
        private Wrapper rootItem;
        /// <summary>
        /// Navigation history. SetCurrentFolder pushes each folder it shows unless that same
        /// Wrapper object is already on top. Back pops two entries so that the earlier folder is
        /// pushed again.
        /// </summary>
        private Stack<Wrapper> folderStack = new Stack<Wrapper>();
        /// <summary>
        /// True while SetCurrentFolder runs, so the SelectedIndexChanged it triggers on the folder
        /// combo is ignored instead of starting a second navigation.
        /// </summary>
        private bool settingFolder = false;
        /// <summary>
        /// Column widths keyed by column Name. They are carried across the column rebuild in
        /// SetVisibleContentColumns so that a width the user set survives a folder change.
        /// </summary>
        private Dictionary<string, int> columnSizes = new Dictionary<string, int>();
        /// <summary>
        /// When null or empty, ShowHelp uses its built-in topic.
        /// </summary>
        private string helpTopic = null;

        /// <summary>
        /// Fills the two image lists by key once InitializeComponent has created them. Each small
        /// image gets a plain key and an _RTL key. In a right-to-left snap-in the _RTL entry is a
        /// horizontally mirrored copy; otherwise both keys get the unmirrored bitmap.
        /// HandleDrawFolderItem asks for the _RTL key, while the list views use the plain keys from
        /// Wrapper.ImageKey.
        /// </summary>
        internal SessionBrowseDialog(IAgentClient client, ScopeNode parentNode)
        {
            InitializeComponent();
            this.client = client;
            this.parentNode = parentNode;
            // Read from the snap-in once, so the mirrored icons are fixed here and are not rebuilt
            // if RightToLeft changes later.
            bool isRTL = ((AgentSnapIn)parentNode.SnapIn).RightToLeft == RightToLeft.Yes;

            // The bitmap outlives the using block because ToBitmap creates a separate image.
            // Dispose disposes it along with the toolbar images set below.
            using (Icon dialogIcon = new Icon(Resources.BrowseSessionDialogIcon, 32, 32))
            {
                Bitmap bmp = dialogIcon.ToBitmap();
                uxDialogIcon.Image = bmp;
            }

            using (Icon icon = new Icon(Resources.Folder_Back, 16, 16))
            {
                Bitmap bmp = icon.ToBitmap();
                uxSmallImageList.Images.Add("Folder", bmp);
                if (isRTL)
                {
                    // A fresh bitmap is made before flipping, so the unmirrored one already added
                    // under the plain key is left as it is.
                    bmp = icon.ToBitmap();
                    bmp.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
                uxSmallImageList.Images.Add("Folder_RTL", bmp);
            }
            using (Icon icon = new Icon(Resources.Folder_Back, 32, 32))
            {
                Bitmap bmp = icon.ToBitmap();
                uxLargeImageList.Images.Add("Folder", bmp);
            }


            using (Icon icon = new Icon(Resources.SessionReference, 16, 16))
            {
                Bitmap bmp = icon.ToBitmap();
                uxSmallImageList.Images.Add("Session", bmp);
                if (isRTL)
                {
                    bmp = icon.ToBitmap();
                    bmp.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
                uxSmallImageList.Images.Add("Session_RTL", bmp);
            }

            using (Icon icon = new Icon(Resources.computer, 16, 16))
            {
                Bitmap bmp = icon.ToBitmap();
                uxSmallImageList.Images.Add("Computer", bmp);
                if (isRTL)
                {
                    bmp = icon.ToBitmap();
                    bmp.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
                uxSmallImageList.Images.Add("Computer_RTL", bmp);
            }

            using (Icon icon = new Icon(Resources.computer, 32, 32))
            {
                Bitmap bmp = icon.ToBitmap();
                uxLargeImageList.Images.Add("Computer", bmp);
            }


            using (Icon icon = new Icon(Resources.Hard_Drive, 16, 16))
            {
                Bitmap bmp = icon.ToBitmap();
                uxSmallImageList.Images.Add("Drive", bmp);
                if (isRTL)
                {
                    bmp = icon.ToBitmap();
                    bmp.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
                uxSmallImageList.Images.Add("Drive_RTL", bmp);
            }

            using (Icon icon = new Icon(Resources.Hard_Drive, 32, 32))
            {
                Bitmap bmp = icon.ToBitmap();
                uxLargeImageList.Images.Add("Drive", bmp);
            }

            using (Icon icon = new Icon(Resources.SessionReference, 32, 32))
            {
                icon.ToBitmap();
                // The large session image is added from the resource itself, not from the sized
                // icon created in this block.
                uxLargeImageList.Images.Add("Session", Resources.SessionReference);
            }

            // Dispose disposes these images and sets them to null.
            uxGoBack.Image = Resources.NavBack;
            uxGoUp.Image = Resources.GoToParentFolderHS;
            uxRefresh.Image = Resources.RefreshDocViewHS;

            using (Icon icon = new Icon(Resources.ChangeView, 16, 16))
            {
                uxChangeView.Image = icon.ToBitmap();
            }

            // Swaps in the nested Renderer, which paints a plain background, no border and a dot
            // for checked view entries.
            uxToolstrip.Renderer = new Renderer();
        }

        /// <summary>
        /// Raised when the 'Open' or 'Select' button is clicked.
        /// </summary>
        public event EventHandler OpenButtonClicked;
        /// <summary>
        /// Full path of the selected session.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                // Uses the combo's selected Wrapper, or else the first item whose label starts
                // with the typed text, since FindString matches prefixes without regard to case.
                // The path joins the parent folder's name with the item's name. For example,
                // parent C:\Data and item a give C:\Data\a, and Path.Combine returns the item name
                // unchanged if it is itself rooted. Returns null when nothing matches.
                Wrapper wrappedItem = (Wrapper)uxFileNameCombo.SelectedItem;
                if (wrappedItem == null)
                {
                    int index = uxFileNameCombo.FindString(uxFileNameCombo.Text);
                    if (index != -1)
                    {
                        wrappedItem = (Wrapper)uxFileNameCombo.Items[index];
                    }
                }

                if (wrappedItem != null)
                {
                    return Path.Combine(wrappedItem.Parent.WrappedData.name, wrappedItem.WrappedData.name);
                }

                return null;
            }
        }
        public Panel ContentPanel
        {
            // The panel holds every control except the instructions label and the dialog icon.
            get { return uxContentPanel; }
        }
        /// <summary>
        /// Text meant to instruct a user on how to use this dialog.
        /// </summary>
        public string InstructionText
        {
            get { return uxInstructions.Text; }
            set { uxInstructions.Text = value; }
        }

        /// <summary>
        /// Replaces the picture with a 32x32 bitmap made from the given icon, or from the default
        /// dialog icon when null. The previous image is disposed only after the new one is in
        /// place, so the PictureBox never holds a disposed image.
        /// </summary>
        public void SetDialogIcon(Icon dialogIcon)
        {
            Image oldIcon = uxDialogIcon.Image;

            if (dialogIcon == null)
            {
                using (Icon icon = new Icon(Resources.BrowseSessionDialogIcon, 32, 32))
                {
                    Bitmap bmp = icon.ToBitmap();
                    uxDialogIcon.Image = bmp;
                }
            }
            else
            {
                using (Icon icon = new Icon(dialogIcon, 32, 32))
                {
                    Bitmap bmp = icon.ToBitmap();
                    uxDialogIcon.Image = bmp;
                }
            }

            if (oldIcon != null)
            {
                oldIcon.Dispose();
            }
        }

        public string HelpTopic
        {
            get { return helpTopic; }
            set { helpTopic = value; }
        }

        /// <summary>
        /// Opens the help topic through DordaRio.ShowHelp, falling back to the fixed
        /// session-reference page when HelpTopic is null or empty.
        /// </summary>
        internal void ShowHelp()
        {

            if (!string.IsNullOrEmpty(helpTopic))
            {
                DordaRio.ShowHelp(this, HelpNavigator.Topic, helpTopic);
            }
            else
            {
                DordaRio.ShowHelp(this, HelpNavigator.Topic, "Adding a Session Reference.htm");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // The root is fetched with the empty path before base.OnLoad, so Load event handlers
            // already see rootItem, but the combo and special view are filled only after them.
            AgentItemBrowseInfo rootInfo = client.OpenBrowseStream(string.Empty);
            rootItem = new Wrapper(rootInfo);

            if (rootInfo.type == AgentItemBrowseType.MyComputer)
            {
                // A MyComputer root is shown under the server's name instead of the label the
                // server returned.
                rootInfo.label = ((ServiceBaseNode)this.parentNode).ServerName;
            }

            base.OnLoad(e);
            this.LoadRootItem();

            // A stored previousPath is reopened through OpenFolder, which navigates only when the
            // server reports a Folder. An empty history stack afterwards, or any exception, falls
            // back to the root.
            if (string.IsNullOrEmpty(previousPath))
            {
                this.SetCurrentFolder(rootItem);
            }
            else
            {
                try
                {
                    OpenFolder(previousPath);
                    if (folderStack.Count == 0)
                    {
                        this.SetCurrentFolder(rootItem);
                    }
                }
                catch
                {
                    this.SetCurrentFolder(rootItem);
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Only an OK close updates previousPath. The session is found the same way as in
            // SelectedPath: the selection first, then a prefix match on the typed text. Its parent
            // folder's name is stored, not the session's own path.
            if (this.DialogResult == DialogResult.OK)
            {
                Wrapper wrappedItem = this.uxFileNameCombo.SelectedItem as Wrapper;
                if (wrappedItem == null)
                {
                    int index = uxFileNameCombo.FindString(uxFileNameCombo.Text);
                    if (index != -1)
                    {
                        wrappedItem = this.uxFileNameCombo.Items[index] as Wrapper;
                    }
                }

                if (wrappedItem != null)
                {
                    previousPath = wrappedItem.Parent.WrappedData.name;
                }
            }
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            // Keeps the toolbar anchored to the leading edge: left in left-to-right layout, right
            // in right-to-left.
            uxToolstrip.Anchor = AnchorStyles.Top | (this.RightToLeft == RightToLeft.No ? AnchorStyles.Left : AnchorStyles.Right);
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            this.ShowHelp();
            // Handled is set before the base call, so the base sees the request as already
            // answered.
            hevent.Handled = true;
            base.OnHelpRequested(hevent);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Each shortcut that is acted on returns true so the base never sees it, and a
            // disabled toolbar button lets its key fall through. F5 refreshes. Ctrl+Backspace and
            // the browser Back key go back. Alt+Home jumps to the root. F9, F10 and F11 choose
            // Details, Icons and List view. F8 and F7 drop down the folder and file name combos,
            // and F6 focuses the special view.
            if (keyData == Keys.F5 || keyData == Keys.BrowserRefresh)
            {
                if (uxRefresh.Enabled)
                {
                    this.uxRefresh.PerformClick();
                    return true;
                }
            }
            // Backspace goes up a folder only while the contents list has focus, so it still
            // deletes text in the file name combo.
            if (uxGoUp.Enabled && keyData == Keys.Back)
            {
                if (uxContentsView.ContainsFocus)
                {
                    this.uxGoUp.PerformClick();
                    return true;
                }
            }
            if (uxGoBack.Enabled)
            {
                if (keyData == Keys.BrowserBack || keyData == (Keys.Back | Keys.Control))
                {
                    this.uxGoBack.PerformClick();
                    return true;
                }
            }
            if (keyData == Keys.BrowserHome || keyData == (Keys.Alt | Keys.Home))
            {
                this.SetCurrentFolder(rootItem);
                return true;
            }
            if (keyData == Keys.F9)
            {
                this.uxDetails.PerformClick();
                return true;
            }
            if (keyData == Keys.F10)
            {
                this.uxIcons.PerformClick();
                return true;
            }
            if (keyData == Keys.F11)
            {
                this.uxList.PerformClick();
                return true;
            }
            if (keyData == Keys.F8)
            {
                this.uxFolderNameCombo.Select();
                this.uxFolderNameCombo.DroppedDown = true;
                return true;
            }
            if (keyData == Keys.F7)
            {
                this.uxFileNameCombo.Select();
                this.uxFileNameCombo.DroppedDown = true;
                return true;
            }
            if (keyData == Keys.F6)
            {
                this.uxSpecialView.Select();
                return true;
            }

            // Space opens the focused combo's list but is not consumed, so it still reaches the
            // base handling.
            if (keyData == Keys.Space)
            {
                if (uxFileNameCombo.Focused)
                {
                    uxFileNameCombo.DroppedDown = true;
                }
                else if (uxFolderNameCombo.Focused)
                {
                    uxFolderNameCombo.DroppedDown = true;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Fills the folder combo with the root followed by one entry per root child. Each child is
        /// parented to the root, so it draws one indent level in. The special view gets a single
        /// item labelled with the server name and tagged with rootItem, so activating it returns to
        /// the root.
        /// </summary>
        private void LoadRootItem()
        {
            this.uxFolderNameCombo.Items.Clear();
            this.uxFolderNameCombo.Items.Add(rootItem);

            if (rootItem.WrappedData.children != null)
            {
                foreach (AgentItemBrowseInfo dataItem in rootItem.WrappedData.children)
                {
                    Wrapper wrappedItem = new Wrapper(rootItem, dataItem);
                    this.uxFolderNameCombo.Items.Add(wrappedItem);
                }
            }

            ListViewItem item = new ListViewItem();
            item.Text = ((ServiceBaseNode)parentNode).ServerName;
            item.ImageKey = "Computer";
            item.Tag = rootItem;
            this.uxSpecialView.Items.Add(item);
        }

        private void SetCurrentFolder(Wrapper folder)
        {
            // The flag is raised before anything else so the combo update below doesn't re-enter
            // this method; the finally block always lowers it and refreshes toolbar state, even
            // when a server call throws.
            this.settingFolder = true;

            if (folder == null)
            {
                folder = rootItem;
            }
            try
            {
                // Folders and logical drives load their children from the server on the first
                // visit only. Later visits reuse the cached list until Refresh replaces it; other
                // types are shown with whatever children they already carry.
                switch (folder.WrappedData.type)
                {
                    case AgentItemBrowseType.Folder:
                    case AgentItemBrowseType.LogicalDrive:
                        if (folder.WrappedData.children == null)
                        {
                            // If the server returns null, children stays null and the folder lists
                            // nothing.
                            AgentItemBrowseInfo wrappedData = client.OpenBrowseStream(folder.WrappedData.name);
                            if (wrappedData != null)
                            {
                                folder.WrappedData.children = wrappedData.children;
                            }
                        }
                        break;
                }

                // Compares object references, so a new Wrapper for the folder already on top, such
                // as one built by OpenFolder, is still pushed.
                if (folderStack.Count == 0 || folderStack.Peek() != folder)
                {
                    folderStack.Push(folder);
                }

                // Setting SelectedIndex raises SelectedIndexChanged, which settingFolder silences.
                // A return of -1 leaves no selection, which disables Up and Refresh in UpdateUI.
                uxFolderNameCombo.SelectedIndex = SynchronizeFolderCombo(folder);

                uxContentsView.Items.Clear();
                uxFileNameCombo.Items.Clear();

                // Columns are rebuilt before items are added so the sub-items written by
                // SetContentViewItems line up with them.
                this.SetVisibleContentColumns(folder.WrappedData.type);

                SetContentViewItems(folder);
            }
            finally
            {
                this.settingFolder = false;
                this.UpdateUI();
            }
        }

        /// <summary>
        /// Adds one list item per child, each wrapped with folder as its parent. Sub-items follow
        /// the column order from SetVisibleContentColumns: Type, then Size (blank for folders).
        /// Modified and created dates in local time follow only when the listing folder is a folder
        /// or drive, the same case that adds the date columns.
        /// </summary>
        private void SetContentViewItems(Wrapper folder)
        {

            if (folder.WrappedData.children != null)
            {
                foreach (AgentItemBrowseInfo dataItem in folder.WrappedData.children)
                {
                    ListViewItem item = new ListViewItem();

                    Wrapper wrappedItem = new Wrapper(folder, dataItem);
                    item.ImageKey = wrappedItem.ImageKey;
                    item.Tag = wrappedItem;
                    item.Name = dataItem.name;
                    item.Text = dataItem.label;

                    string typeString = StringConvert.GetAgentItemBrowseTypeString(dataItem.type);
                    string sizeString = string.Empty;
                    if (dataItem.type != AgentItemBrowseType.Folder)
                    {
                        sizeString = StringConvert.GetSizeString(dataItem.size);
                    }

                    item.SubItems.Add(typeString);
                    item.SubItems.Add(sizeString);

                    switch (folder.WrappedData.type)
                    {
                        case AgentItemBrowseType.LogicalDrive:
                        case AgentItemBrowseType.Folder:
                            item.SubItems.Add(dataItem.modifiedDate.ToLocalTime().ToString(CultureInfo.CurrentCulture));
                            item.SubItems.Add(dataItem.createDate.ToLocalTime().ToString(CultureInfo.CurrentCulture));
                            break;
                    }

                    // Only Session and RecentSession children also go into the file name combo,
                    // which is the list that Open, SelectedPath and OnClosed look up.
                    switch (wrappedItem.WrappedData.type)
                    {
                        case AgentItemBrowseType.Session:
                        case AgentItemBrowseType.RecentSession:
                            uxFileNameCombo.Items.Add(wrappedItem);
                            break;
                    }

                    this.uxContentsView.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Rebuilds the folder combo around folder and returns its index. Folder entries are
        /// removed first in both branches, walking backward so indices stay valid, which leaves the
        /// root and drive entries from LoadRootItem. For a multi-part path, one Folder entry per
        /// intermediate level is inserted after the drive whose name starts with the first part,
        /// and folder itself comes last.
        /// </summary>
        private int SynchronizeFolderCombo(Wrapper folder)
        {
            char[] separator = { '\\' };
            // Empty parts are dropped, so a doubled or trailing backslash adds no level. A name
            // such as C:\ gives the single part C: and takes the lookup path further down.
            string[] folderNames = folder.WrappedData.name.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            if (folderNames.Length > 1)
            {
                String root = folderNames[0];

                int numDrives = -1;
                Wrapper logicalDrive = null;

                // Because the walk goes backward, the matching drive kept last is the one with the
                // lowest index.
                for (int i = uxFolderNameCombo.Items.Count - 1; i >= 0; i--)
                {
                    Wrapper wrap = (Wrapper)uxFolderNameCombo.Items[i];
                    switch (wrap.WrappedData.type)
                    {
                        case AgentItemBrowseType.Folder:
                            uxFolderNameCombo.Items.RemoveAt(i);
                            break;
                        case AgentItemBrowseType.LogicalDrive:
                            if (wrap.WrappedData.name.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                            {
                                numDrives = i;
                                logicalDrive = wrap;
                            }
                            break;
                    }
                }

                if (logicalDrive != null)
                {
                    numDrives = uxFolderNameCombo.Items.IndexOf(logicalDrive);
                }

                // With no matching drive, inserts start right after the root at index 1, and the
                // first inserted level has no parent.
                if (numDrives == -1)
                {
                    numDrives = 0;
                }

                // Example: for C:\Data\Sessions with the C: drive at index 2, the parts are C:,
                // Data and Sessions. This loop inserts C:\Data (label Data, parent the drive) at
                // index 3, and folder then goes in at index 4, which is returned.
                for (int i = 1; i < folderNames.Length - 1; i++)
                {
                    String name = string.Join("\\", folderNames, 0, i + 1);
                    AgentItemBrowseInfo wrappedData = new AgentItemBrowseInfo();
                    wrappedData.label = folderNames[i];
                    wrappedData.name = name;
                    wrappedData.type = AgentItemBrowseType.Folder;
                    Wrapper wrappedItem = new Wrapper(logicalDrive, wrappedData);
                    logicalDrive = wrappedItem;

                    uxFolderNameCombo.Items.Insert(++numDrives, wrappedItem);
                }

                // A folder built without a parent, as by OpenFolder or a typed path, takes the
                // last inserted level as its parent, so Up and the draw indent work for it.
                if (folder.Parent == null && logicalDrive != null)
                {
                    folder.Parent = logicalDrive;
                }

                uxFolderNameCombo.Items.Insert(++numDrives, folder);

                return numDrives;
            }


            // Single-part names drop the Folder entries, then look folder up by reference and then
            // by exact name. This lets a new Wrapper for a drive or the root still select the
            // existing entry; the result is -1 when neither matches.
            for (int i = uxFolderNameCombo.Items.Count - 1; i >= 0; i--)
            {
                if (((Wrapper)uxFolderNameCombo.Items[i]).WrappedData.type == AgentItemBrowseType.Folder)
                {
                    uxFolderNameCombo.Items.RemoveAt(i);
                }
            }

            int indexOfFolder = uxFolderNameCombo.Items.IndexOf(folder);

            if (indexOfFolder == -1)
            {
                for (int i = 0; i < uxFolderNameCombo.Items.Count; i++)
                {
                    if (((Wrapper)uxFolderNameCombo.Items[i]).WrappedData.name == folder.WrappedData.name)
                    {
                        return i;
                    }
                }
            }

            return indexOfFolder;
        }

        /// <summary>
        /// Folders and drives get five columns, MyComputer gets Name, Type and Size, and any other
        /// type leaves the view with no columns. The column Name strings are also the keys Comparer
        /// switches on, so renaming one stops that column from sorting. Widths start at the
        /// defaults given here and are overwritten by any width remembered under the same name.
        /// </summary>
        private void SetVisibleContentColumns(AgentItemBrowseType itemType)
        {
            // before clearing columns, saving current column widths
            for (int i = 0; i < uxContentsView.Columns.Count; i++)
            {
                this.columnSizes[uxContentsView.Columns[i].Name] = uxContentsView.Columns[i].Width;
            }

            uxContentsView.Columns.Clear();

            switch (itemType)
            {
                case AgentItemBrowseType.Folder:
                case AgentItemBrowseType.LogicalDrive:
                    uxContentsView.Columns.Add("Name", Resources.ColumnName_Name, 175);
                    uxContentsView.Columns.Add("Type", Resources.ColumnName_Type, 75);
                    uxContentsView.Columns.Add("Size", Resources.ColumnName_Size, 75);
                    uxContentsView.Columns.Add("ModDate", Resources.ColumnName_ModifiedDate, 125);
                    uxContentsView.Columns.Add("CreateDate", Resources.ColumnName_CreateDate, 125);
                    break;
                case AgentItemBrowseType.MyComputer:
                    uxContentsView.Columns.Add("Name", Resources.ColumnName_Name, 175);
                    uxContentsView.Columns.Add("Type", Resources.ColumnName_Type, 75);
                    uxContentsView.Columns.Add("Size", Resources.ColumnName_Size, 75);
                    break;
            }

            // setting columns based on previous column widths
            for (int i = 0; i < uxContentsView.Columns.Count; i++)
            {
                int width;
                if (this.columnSizes.TryGetValue(this.uxContentsView.Columns[i].Name, out width))
                {
                    uxContentsView.Columns[i].Width = width;
                }
            }
        }

        /// <summary>
        /// Sessions click Open programmatically, so the same logic as a button press decides what
        /// happens. Any other item becomes the current folder. The sender is not used, which lets
        /// HandleOpenClicked call this directly.
        /// </summary>
        private void HandleItemActivated(object sender, EventArgs e)
        {
            if (uxContentsView.SelectedItems.Count > 0)
            {
                ListViewItem item = uxContentsView.SelectedItems[0];
                Wrapper wrappedItem = (Wrapper)item.Tag;

                switch (wrappedItem.WrappedData.type)
                {
                    case AgentItemBrowseType.Session:
                    case AgentItemBrowseType.RecentSession:
                        uxFileNameCombo.SelectedItem = wrappedItem.WrappedData.label;
                        uxOpen.PerformClick();
                        break;
                    default:
                        this.SetCurrentFolder(wrappedItem);
                        break;
                }
            }
        }

        private void HandleFolderNameSelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while SetCurrentFolder is updating the combo; otherwise a pick made by the
            // user navigates to that folder.
            if (this.settingFolder)
            {
                return;
            }

            Wrapper folder = (Wrapper)uxFolderNameCombo.SelectedItem;
            SetCurrentFolder(folder);
        }

        /// <summary>
        /// Owner-draws each folder combo entry as an icon plus its label, indented 4 pixels for
        /// each link in the Parent chain. In right-to-left layout it uses the mirrored _RTL image
        /// when one exists, falls back to the plain key, and mirrors the placement.
        /// </summary>
        private void HandleDrawFolderItem(object sender, DrawItemEventArgs e)
        {
            Wrapper wrappedItem = null;
            if (e.Index == -1)
            {
                // this get called when you select an item from the Folder Browse dropdown
                wrappedItem = (Wrapper)uxFolderNameCombo.SelectedItem;
            }
            else
            {
                wrappedItem = (Wrapper)uxFolderNameCombo.Items[e.Index];
            }

            if (wrappedItem != null)
            {
                e.DrawBackground();

                String imageKey = wrappedItem.ImageKey;
                if (this.RightToLeft == RightToLeft.Yes)
                    imageKey += "_RTL";

                Image icon = uxSmallImageList.Images[imageKey];
                if (icon == null)
                {
                    icon = uxSmallImageList.Images[wrappedItem.ImageKey];
                }

                // The level counts Parent links. The root is 0, a drive listed under it is 1, and
                // each folder level inserted by SynchronizeFolderCombo adds one more.
                int level = 0;
                Wrapper p = wrappedItem;
                while (p.Parent != null)
                {
                    p = p.Parent;
                    level++;
                }

                Rectangle r = Rectangle.Empty;
                Rectangle r2 = Rectangle.Empty;

                TextFormatFlags textFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
                // Example with bounds X 0 and width 200 at level 1: the icon is drawn at x 180 and
                // the right-aligned text fills 0 to 180. When X is not 0, the indent is ignored,
                // the icon position comes from X alone, and the text rectangle loses another 18
                // pixels.
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    textFlags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                    int nImageWidth = 4 * level + 16;
                    int textWidthReduction = 0;

                    if (e.Bounds.X != 0)
                    {
                        nImageWidth = 16 - e.Bounds.X;
                        textWidthReduction = e.Bounds.X;
                    }

                    r = new Rectangle(e.Bounds.Width - nImageWidth, e.Bounds.Y, e.Bounds.Width + textWidthReduction, e.Bounds.Height);
                    if (e.Bounds.X != 0)
                        nImageWidth += 18;
                    r2 = new Rectangle(e.Bounds.X, e.Bounds.Location.Y, e.Bounds.Width - nImageWidth, e.Bounds.Height);
                }
                else
                {
                    // Example at level 2 with bounds X 0: the icon is drawn at x 8, and the text
                    // starts 18 pixels later at x 26.
                    int nImageX = e.Bounds.X + 4 * level;
                    r = new Rectangle(nImageX, e.Bounds.Y, e.Bounds.Width - nImageX, e.Bounds.Height);
                    nImageX += 18;
                    r2 = new Rectangle(nImageX, e.Bounds.Location.Y, e.Bounds.Width - nImageX, e.Bounds.Height);
                }
                if (icon != null)
                {
                    e.Graphics.DrawImage(icon, r.Location);
                }
                TextRenderer.DrawText(e.Graphics, wrappedItem.ToString(), e.Font, r2, e.ForeColor, e.BackColor, textFlags);

                if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
                {
                    e.DrawFocusRectangle();
                }
            }
        }

        private void HandleGoBackClicked(object sender, EventArgs e)
        {
            // Pops the current folder and then the one before it, and SetCurrentFolder pushes that
            // earlier folder back. Example: [root, A, B] becomes [root] and then [root, A],
            // showing A. This needs at least two entries, which matches when UpdateUI enables
            // Back.
            if (folderStack.Count > 1)
            {
                Wrapper folder = folderStack.Pop();
                folder = folderStack.Pop();
                SetCurrentFolder(folder);
            }
        }

        private void HandleGoUpClicked(object sender, EventArgs e)
        {
            // Moves to the selected folder's Parent, or to the root when it has none; with nothing
            // selected it does nothing.
            Wrapper folder = (Wrapper)uxFolderNameCombo.SelectedItem;
            if (folder != null)
            {
                Wrapper parent = folder.Parent;
                if (parent == null)
                {
                    this.SetCurrentFolder(rootItem);
                }
                else
                {
                    this.SetCurrentFolder(parent);
                }
            }
        }

        private void HandleRefreshClicked(object sender, EventArgs e)
        {
            // Always fetches the listing again and replaces the cached children, which become null
            // when the server returns nothing, before redisplaying. This relies on a folder being
            // selected, which UpdateUI requires before it enables Refresh.
            Wrapper folder = (Wrapper)uxFolderNameCombo.SelectedItem;
            AgentItemBrowseInfo info = client.OpenBrowseStream(folder.WrappedData.name);
            folder.WrappedData.children = info != null ? info.children : null;
            this.SetCurrentFolder(folder);
        }

        private void HandleOpenClicked(object sender, EventArgs e)
        {
            // Decides what Open means from focus and state, in this order: a folder or drive
            // selected in the focused contents list is entered; a focused special view navigates
            // to its item; a session selected in the file name combo is accepted; text that
            // exactly matches a session label is selected and accepted; and any other text is sent
            // to the server as a path. Accepting raises OpenButtonClicked when it has subscribers,
            // who then decide whether to close, and otherwise closes with OK.
            if (uxContentsView.Focused && uxContentsView.SelectedItems.Count > 0)
            {
                ListViewItem item = uxContentsView.SelectedItems[0];
                Wrapper wrappedItem = item.Tag as Wrapper;
                if (wrappedItem != null)
                {
                    switch (wrappedItem.WrappedData.type)
                    {

                        case AgentItemBrowseType.LogicalDrive:
                        case AgentItemBrowseType.Folder:
                            this.HandleItemActivated(this.uxSpecialView, EventArgs.Empty);
                            return;
                    }
                }
            }
            if (this.uxSpecialView.Focused)
            {
                this.HandleSpecialItemActivated(this.uxSpecialView, EventArgs.Empty);
            }
            else if (this.uxFileNameCombo.SelectedIndex >= 0)
            {
                if (this.OpenButtonClicked != null)
                {
                    this.OpenButtonClicked(this, EventArgs.Empty);
                }
                else
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            else
            {
                // FindStringExact matches a whole label without regard to case, unlike the prefix
                // match used by SelectedPath and OnClosed.
                int index = this.uxFileNameCombo.FindStringExact(this.uxFileNameCombo.Text);
                if (index != -1)
                {
                    this.uxFileNameCombo.SelectedIndex = index;

                    if (this.OpenButtonClicked != null)
                    {
                        this.OpenButtonClicked(this, EventArgs.Empty);
                        return;

                    }
                    else
                    {
                        this.DialogResult = DialogResult.OK;
                        this.Close();
                    }
                }
                else
                {
                    // Non-empty text that matches no session label is treated as a path typed by
                    // the user.
                    if (!string.IsNullOrEmpty(uxFileNameCombo.Text))
                    {
                        try
                        {
                            string fileText = this.uxFileNameCombo.Text;

                            // this section is a short-circuit used to verify that the text specifies a path and that it won't return an exception
                            // when being put into the file constructor(DirectoryInfo or FileInfo)
                            if (!String.IsNullOrEmpty(Path.GetExtension(fileText)))
                            {
                                FileInfo file = new FileInfo(uxFileNameCombo.Text);
                            }
                            else
                            {
                                DirectoryInfo directory = new DirectoryInfo(uxFileNameCombo.Text);
                            }

                            // A leading backslash whose last backslash is at index 0 or 1, such as
                            // \x or \\server, stops here without contacting the server or showing
                            // an error.
                            if (fileText.StartsWith("\\"))
                            {
                                int lastSlashIndex = fileText.LastIndexOf('\\');
                                if (lastSlashIndex < 2)
                                {
                                    return;
                                }

                                int slashIndex = fileText.LastIndexOf('\\');
                                if (slashIndex < 2 && slashIndex == fileText.Length - 1)
                                {
                                    return;
                                }
                            }

                            // The server's answer chooses the outcome. Null clears the text. A
                            // Session opens its parent folder, is added to the file name combo and
                            // selected there, and is accepted. Anything else is shown as a folder.
                            AgentItemBrowseInfo info = client.OpenBrowseStream(uxFileNameCombo.Text);
                            if (info == null)
                            {
                                uxFileNameCombo.Text = string.Empty;
                            }
                            else if (info != null && info.type == AgentItemBrowseType.Session)
                            {
                                // Path.GetDirectoryName gives the parent, for example C:\Data for
                                // C:\Data\a. The session Wrapper is added after SetCurrentFolder
                                // has cleared and refilled the combo, so it stays there.
                                string directoryName = Path.GetDirectoryName(uxFileNameCombo.Text);
                                Wrapper folder = new Wrapper(client.OpenBrowseStream(directoryName));

                                SetCurrentFolder(folder);

                                Wrapper wrappedItem = new Wrapper(folder, info);
                                this.uxFileNameCombo.SelectedIndex = uxFileNameCombo.Items.Add(wrappedItem);

                                if (this.OpenButtonClicked != null)
                                {
                                    this.OpenButtonClicked(this, EventArgs.Empty);
                                }
                                else
                                {
                                    this.DialogResult = DialogResult.OK;
                                    this.Close();
                                }
                            }
                            else
                            {
                                Wrapper wrappedItem = new Wrapper(info);
                                this.SetCurrentFolder(wrappedItem);
                            }
                        }
                        catch (Exception err)
                        {
                            // Any exception from path parsing or from the server calls in this
                            // branch is shown in a ShortErrorDialog, and the dialog stays open.
                            using (ShortErrorDialog dialog = new ShortErrorDialog())
                            {
                                dialog.Error = err;
                                dialog.ShowDialog(this);
                            }
                        }
                    }

                }
            }
        }

        private void OpenFolder(string path)
        {
            // Navigates only when the server reports a Folder. Empty paths, null results and other
            // types leave everything as it was, which OnLoad detects through an empty history
            // stack.
            if (!string.IsNullOrEmpty(path))
            {
                AgentItemBrowseInfo info = client.OpenBrowseStream(path);
                if (info != null && info.type == AgentItemBrowseType.Folder)
                {
                    Wrapper wrapItem = new Wrapper(info);
                    SetCurrentFolder(wrapItem);
                }
            }
        }

        private void HandleIconsItemClicked(object sender, EventArgs e)
        {
            // Switches to large icons, then clears and re-adds the same items in their current
            // order so the view places them again under the new view.
            this.uxContentsView.View = View.LargeIcon;

            List<ListViewItem> items = new List<ListViewItem>();
            foreach (ListViewItem item in uxContentsView.Items)
            {
                items.Add(item);
            }

            uxContentsView.Items.Clear();
            uxContentsView.Items.AddRange(items.ToArray());
        }

        private void HandleListItemClicked(object sender, EventArgs e)
        {
            this.uxContentsView.View = View.List;
        }

        private void HandleDetailsItemClicked(object sender, EventArgs e)
        {
            this.uxContentsView.View = View.Details;
        }

        private void HandleItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Mirrors the list selection into the file name combo. A session selects its Wrapper
            // there, which is the same object SetContentViewItems added. Anything else, or no
            // selection, clears the combo's selection so Open does not accept a stale session.
            if (uxContentsView.SelectedItems.Count > 0)
            {
                ListViewItem item = uxContentsView.SelectedItems[0];
                Wrapper wrappedItem = (Wrapper)item.Tag;

                switch (wrappedItem.WrappedData.type)
                {
                    case AgentItemBrowseType.Session:
                    case AgentItemBrowseType.RecentSession:
                        uxFileNameCombo.SelectedItem = wrappedItem;
                        break;
                    default:
                        uxFileNameCombo.SelectedItem = null;
                        break;
                }
            }
            else
            {
                uxFileNameCombo.SelectedItem = null;
            }
        }

        private void HandleSpecialItemActivated(object sender, EventArgs e)
        {
            // Navigates to the Wrapper tagged on the selected special-view item. Because the
            // designer sets one-click activation and hover selection, a single click is enough.
            if (uxSpecialView.SelectedItems.Count > 0)
            {
                ListViewItem item = uxSpecialView.SelectedItems[0];
                Wrapper folder = (Wrapper)item.Tag;
                SetCurrentFolder(folder);
            }
        }

        private void UpdateUI()
        {
            // Back needs a second history entry, Up needs a selected folder other than the
            // rootItem object itself, and Refresh needs any selected folder.
            bool hasFolder = this.uxFolderNameCombo.SelectedItem != null;

            this.uxGoBack.Enabled = folderStack.Count > 1;
            this.uxGoUp.Enabled = hasFolder && this.uxFolderNameCombo.SelectedItem != rootItem;
            this.uxRefresh.Enabled = hasFolder;
        }

        private void HandleColumnClicked(object sender, ColumnClickEventArgs e)
        {
            // Every header click flips the direction whichever column was clicked, so switching to
            // a new column may start in descending order. The comparer is built with the column's
            // Name, which matches the names set in SetVisibleContentColumns.
            this.uxContentsView.Sorting = this.uxContentsView.Sorting == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            this.uxContentsView.ListViewItemSorter = new Comparer(this.uxContentsView.Columns[e.Column].Name, this.uxContentsView.Sorting);
        }

        private void HandleChangeViewDropDownOpening(object sender, EventArgs e)
        {
            // Checks the entry that matches the current view each time the menu opens, so a view
            // changed through F9, F10 or F11 is shown correctly.
            this.uxIcons.Checked = this.uxContentsView.View == View.LargeIcon;
            this.uxList.Checked = this.uxContentsView.View == View.List;
            this.uxDetails.Checked = this.uxContentsView.View == View.Details;
        }

        private void HandleChangeViewDropDownClosed(object sender, EventArgs e)
        {
            // sometimes this menu stays highlighted after being closed, so we force the form to redraw to make sure
            // it gets corrected right away
            this.Invalidate();
        }

        private void HandleHelpClicked(object sender, EventArgs e)
        {
            this.ShowHelp();
        }

        /// <summary>
        /// DoubleBuffered is protected on Control, so a subclass is needed to turn it on for the
        /// two list views.
        /// </summary>
        class ListViewWrapper : ListView
        {
            public ListViewWrapper()
            {
                this.DoubleBuffered = true;
            }
        }

        /// <summary>
        /// Pairs a browse result with an image key chosen from its type and with an optional
        /// Parent. The Parent drives Up, the folder combo indent and SelectedPath. Types not listed
        /// in the switch leave ImageKey null.
        /// </summary>
        class Wrapper
        {
            public Wrapper(AgentItemBrowseInfo dataToWrap)
            {
                this.WrappedData = dataToWrap;
                switch (dataToWrap.type)
                {
                    case AgentItemBrowseType.LogicalDrive:
                        this.ImageKey = "Drive";
                        break;
                    case AgentItemBrowseType.MyComputer:
                        this.ImageKey = "Computer";
                        break;
                    case AgentItemBrowseType.RecentSessions:
                    case AgentItemBrowseType.Folder:
                        this.ImageKey = "Folder";
                        break;
                    case AgentItemBrowseType.Session:
                    case AgentItemBrowseType.RecentSession:
                        this.ImageKey = "Session";
                        break;
                }
            }

            public Wrapper(Wrapper parent, AgentItemBrowseInfo dataToWrap)
                : this(dataToWrap)
            {
                this.Parent = parent;
                // Stays false when Parent is assigned later, as SynchronizeFolderCombo does, so it
                // only records whether this constructor received a parent.
                this.ParentWasSet = parent != null;
            }

            public AgentItemBrowseInfo WrappedData { get; set; }
            public string ImageKey { get; set; }
            public Wrapper Parent { get; set; }
            public bool ParentWasSet { get; set; }

            /// <summary>
            /// This text is what the combos display and what HandleDrawFolderItem draws.
            /// </summary>
            public override string ToString()
            {
                if (this.WrappedData != null)
                {
                    return this.WrappedData.label;
                }
                return base.ToString();
            }
        }

        /// <summary>
        /// Sorts list items by the browse data behind each item's Wrapper tag rather than by the
        /// displayed text, so sizes and dates compare by their stored values, not their formatted
        /// strings. Descending multiplies the result by -1, and an unknown column name treats every
        /// pair as equal.
        /// </summary>
        class Comparer : IComparer
        {
            private string column;
            private SortOrder sortOrder;

            public Comparer(string column, SortOrder sortOrder)
            {
                this.column = column;
                this.sortOrder = sortOrder;
            }

            public int Compare(object x, object y)
            {
                ListViewItem viewItemX = (ListViewItem)x;
                ListViewItem viewItemY = (ListViewItem)y;

                Wrapper a = (Wrapper)viewItemX.Tag;
                Wrapper b = (Wrapper)viewItemY.Tag;

                return (this.sortOrder == SortOrder.Descending ? -1 : 1) * this.InnerCompare(a, b);
            }

            private int InnerCompare(Wrapper leftItem, Wrapper rightItem)
            {
                switch (column)
                {
                    case "Name":
                        // string.Compare compares labels using the current culture's rules.
                        return string.Compare(leftItem.WrappedData.label, rightItem.WrappedData.label);
                    case "Type":
                        return leftItem.WrappedData.type.CompareTo(rightItem.WrappedData.type);
                    case "Size":
                        return leftItem.WrappedData.size.CompareTo(rightItem.WrappedData.size);
                    case "ModDate":
                        return leftItem.WrappedData.modifiedDate.CompareTo(rightItem.WrappedData.modifiedDate);
                    case "CreateDate":
                        return leftItem.WrappedData.createDate.CompareTo(rightItem.WrappedData.createDate);
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// System-style toolbar renderer that fills the strip itself with the control color and
        /// draws no border, while drop-down menus keep the base painting.
        /// </summary>
        class Renderer : ToolStripSystemRenderer
        {
            public Renderer() { }
            protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
            {
                if (e.ToolStrip is ToolStripDropDownMenu)
                {
                    base.OnRenderToolStripBackground(e);
                }
                else
                {
                    e.Graphics.FillRectangle(SystemBrushes.Control, e.AffectedBounds);
                }
            }

            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
                // don't want to render the border
            }

            /// <summary>
            /// Checked entries in drop-down menus show a filled circle glyph centred in the image
            /// area. It is drawn in highlight text color while the entry is selected, and other
            /// checks use the base drawing.
            /// </summary>
            protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
            {
                if (e.ToolStrip is ToolStripDropDownMenu)
                {
                    using (Font font = new Font(e.ToolStrip.Font.FontFamily, 9.75F))
                    {
                        TextRenderer.DrawText(e.Graphics, "\u25CF", font, e.ImageRectangle, e.Item.Selected ? SystemColors.HighlightText : SystemColors.ControlText,
                            TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                    }
                }
                else
                {
                    base.OnRenderItemCheck(e);
                }
            }
        }
    }
}
