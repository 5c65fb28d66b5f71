using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.Project;

namespace Obnevio.UI
{
    /// <summary>
    /// The body of the options dialog: a tree of the option pages, grouped by their option
    /// group, beside the page shown. Apply and cancel go to every page.
    /// </summary>
    public class OptionsContainer : RtlUserControl
    {
        private readonly NoisyList<OptionsPageBase> pages = new NoisyList<OptionsPageBase>();
        private readonly TreeView optionTreeView;
        private readonly Panel pagePanel;
        private OptionsPageBase currentPage;
        private bool onlyExpandCurrentPageGroup;
        private bool updatingTree;

        public OptionsContainer()
        {
            pagePanel = new Panel();
            pagePanel.Dock = DockStyle.Fill;
            pagePanel.Padding = new Padding(6, 0, 0, 0);
            optionTreeView = new TreeView();
            optionTreeView.Dock = DockStyle.Left;
            optionTreeView.Width = 180;
            optionTreeView.HideSelection = false;
            optionTreeView.ShowLines = false;
            optionTreeView.AfterSelect += new TreeViewEventHandler(OptionTreeView_AfterSelect);
            // The fill panel is added first so the tree, docked left and added later, is laid out
            // first and the panel takes the rest.
            Controls.Add(pagePanel);
            Controls.Add(optionTreeView);
            // Any change to Pages rebuilds the whole tree.
            pages.ContentsChanged += new NoisyList<OptionsPageBase>.ContentsChangedEventHandler(Pages_ContentsChanged);
        }

        /// <summary>
        /// The option pages, in the order they are listed within their groups.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NoisyList<OptionsPageBase> Pages
        {
            get { return pages; }
        }

        /// <summary>
        /// The tree that lists the pages.
        /// </summary>
        [Browsable(false)]
        public TreeView OptionTreeView
        {
            get { return optionTreeView; }
        }

        /// <summary>
        /// Services handed to the pages.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IServiceProvider Provider { get; set; }

        /// <summary>
        /// Whether only the group of the shown page is expanded in the tree.
        /// </summary>
        [DefaultValue(false)]
        public bool OnlyExpandCurrentPageGroup
        {
            get { return onlyExpandCurrentPageGroup; }
            set
            {
                onlyExpandCurrentPageGroup = value;
                UpdateExpansion();
            }
        }

        /// <summary>
        /// The page shown; the page left is told before it hides, the new one before it shows.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OptionsPageBase CurrentPage
        {
            get { return currentPage; }
            set
            {
                // Choosing the page already shown raises no events.
                if (currentPage == value)
                {
                    return;
                }
                if (currentPage != null)
                {
                    currentPage.RaiseBeforeHide();
                    currentPage.Visible = false;
                }
                currentPage = value;
                if (currentPage != null)
                {
                    // The parent form is set before BeforeShow so its handlers can use it; it is
                    // null while the control is on no form.
                    currentPage.OptionsPageParent = FindForm();
                    currentPage.RaiseBeforeShow();
                    // A page joins the panel the first time it is shown; after that only its
                    // Visible changes.
                    if (!pagePanel.Controls.Contains(currentPage))
                    {
                        currentPage.Dock = DockStyle.Fill;
                        pagePanel.Controls.Add(currentPage);
                    }
                    currentPage.Visible = true;
                    currentPage.BringToFront();
                }
                // SelectNode sets updatingTree, so the tree's AfterSelect does not set CurrentPage
                // again.
                SelectNode(currentPage);
                UpdateExpansion();
            }
        }

        /// <summary>
        /// Applies the changes of every page.
        /// </summary>
        public void ApplyChanges()
        {
            // Every page is told, including pages never shown.
            foreach (OptionsPageBase page in pages)
            {
                page.RaiseOnApply();
            }
        }

        /// <summary>
        /// Drops the changes of every page.
        /// </summary>
        public void CancelChanges()
        {
            foreach (OptionsPageBase page in pages)
            {
                page.RaiseOnCancel();
            }
        }

        /// <summary>
        /// Shows the help of the page shown.
        /// </summary>
        public void ShowHelp(bool fromButton)
        {
            Control target = currentPage != null ? (Control)currentPage : this;
            DordaRio.ShowHelp(target, true, fromButton ? HelpEventSource.Button : HelpEventSource.F1);
        }

        private void Pages_ContentsChanged(object sender, EventArgs e)
        {
            // A shown page that was removed from Pages is hidden before the tree is rebuilt.
            if (currentPage != null && !pages.Contains(currentPage))
            {
                CurrentPage = null;
            }
            RebuildTree();
        }

        private void RebuildTree()
        {
            // Clearing and refilling the nodes can change the selection; the flag keeps
            // AfterSelect from switching pages meanwhile.
            updatingTree = true;
            optionTreeView.BeginUpdate();
            try
            {
                optionTreeView.Nodes.Clear();
                foreach (OptionsPageBase page in pages)
                {
                    TreeNodeCollection nodes = optionTreeView.Nodes;
                    if (page.Group != null)
                    {
                        // Pages are grouped by the group's Name, or its Text when Name is null;
                        // groups are listed in the order of their first page.
                        string groupKey = page.Group.Name ?? page.Group.Text;
                        // The string indexer returns null when no node has that key.
                        TreeNode groupNode = nodes[groupKey];
                        if (groupNode == null)
                        {
                            groupNode = nodes.Add(groupKey, page.Group.Text);
                        }
                        nodes = groupNode.Nodes;
                    }
                    // Nodes are found by Tag, not by key, so two pages with the same Key still
                    // each get their node.
                    TreeNode node = nodes.Add(page.Key, page.Title);
                    node.Tag = page;
                }
                // Everything is expanded here; UpdateExpansion then collapses the other groups
                // when only the current group should stay open.
                optionTreeView.ExpandAll();
            }
            finally
            {
                optionTreeView.EndUpdate();
                updatingTree = false;
            }
            SelectNode(currentPage);
            UpdateExpansion();
        }

        private void SelectNode(OptionsPageBase page)
        {
            TreeNode node = FindNode(optionTreeView.Nodes, page);
            if (node != null && optionTreeView.SelectedNode != node)
            {
                updatingTree = true;
                optionTreeView.SelectedNode = node;
                updatingTree = false;
            }
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, OptionsPageBase page)
        {
            foreach (TreeNode node in nodes)
            {
                // A null page matches no node, so clearing CurrentPage leaves the tree selection
                // as it was.
                if (page != null && node.Tag == page)
                {
                    return node;
                }
                TreeNode child = FindNode(node.Nodes, page);
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }

        private void UpdateExpansion()
        {
            if (!onlyExpandCurrentPageGroup)
            {
                return;
            }
            TreeNode current = FindNode(optionTreeView.Nodes, currentPage);
            // Only top-level nodes are visited; when the shown page has no group, every group
            // collapses.
            foreach (TreeNode node in optionTreeView.Nodes)
            {
                if (current != null && current.Parent == node)
                {
                    node.Expand();
                }
                else
                {
                    node.Collapse();
                }
            }
        }

        private void OptionTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (updatingTree || e.Node == null)
            {
                return;
            }
            OptionsPageBase page = e.Node.Tag as OptionsPageBase;
            // Selecting a group node shows the first page in it.
            if (page == null && e.Node.Nodes.Count > 0)
            {
                page = e.Node.Nodes[0].Tag as OptionsPageBase;
            }
            if (page != null)
            {
                CurrentPage = page;
            }
        }
    }
}
