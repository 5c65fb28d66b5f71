using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI.Tokens
{
    /// <summary>
    /// A token tree with a filter box: each top-level token is a category, its sub-tokens the
    /// tokens of the category; typing in the box keeps only the tokens whose text contains it.
    /// Delay-loaded categories ask for their tokens when first opened.
    /// </summary>
    public class FilteredTokenTreeView : RtlUserControl
    {
        private readonly TextBox uxFilter;
        private readonly TokenTreeView uxTree;
        /// <summary>
        /// Never null: SetTokens replaces a null list with an empty one.
        /// </summary>
        private List<ControlWithTokens.TokenListMenuItem> tokens = new List<ControlWithTokens.TokenListMenuItem>();

        public event EventHandler<EventArgs<ControlWithTokens.TokenListMenuItem>> TokenClicked;

        public event EventHandler<ControlWithTokens.ResolveDelayLoadedTokenEventArgs> ResolveDelayLoadedToken;

        /// <summary>
        /// Asks for the image of a token (UserData is its text).
        /// </summary>
        public event EventHandler<RequestEventArgs<Image, string>> GetImage;

        /// <summary>
        /// Asks for the text of the root node.
        /// </summary>
        public event EventHandler<RequestEventArgs<string>> GetRootNodeText;

        public FilteredTokenTreeView()
        {
            uxTree = new TokenTreeView();
            uxTree.Dock = DockStyle.Fill;
            // The tree has its own image list; SetImage adds images keyed by token text.
            uxTree.ImageList = new ImageList();
            uxTree.TokenClicked += new EventHandler<EventArgs<ControlWithTokens.TokenListMenuItem>>(Tree_TokenClicked);
            uxTree.BeforeExpand += new TreeViewCancelEventHandler(Tree_BeforeExpand);
            uxFilter = new TextBox();
            uxFilter.Dock = DockStyle.Top;
            uxFilter.TextChanged += new EventHandler(Filter_TextChanged);
            // The tree is added first so it fills the space below the top-docked filter box.
            Controls.Add(uxTree);
            Controls.Add(uxFilter);
        }

        /// <summary>
        /// The control that gets the focus after a token is clicked.
        /// </summary>
        public Control PostClickFocusTarget
        {
            get { return uxTree.PostClickFocusTarget; }
            set { uxTree.PostClickFocusTarget = value; }
        }

        public void SetTokens(List<ControlWithTokens.TokenListMenuItem> tokens)
        {
            this.tokens = tokens ?? new List<ControlWithTokens.TokenListMenuItem>();
            BuildTree();
        }

        /// <summary>
        /// Scrolls the tree so the top of the category is visible.
        /// </summary>
        public void EnsureVisible(string category)
        {
            // Depth-first search; the first node whose text matches exactly (case-sensitive) is
            // scrolled to, which may be a token rather than a category.
            foreach (TreeNode node in AllNodes(uxTree.Nodes))
            {
                if (node.Text == category)
                {
                    node.EnsureVisible();
                    return;
                }
            }
        }

        private void BuildTree()
        {
            string filter = uxFilter.Text;
            // The tree is rebuilt in full on every filter change; BeginUpdate holds painting until
            // EndUpdate, which the finally ensures even if a handler throws.
            uxTree.BeginUpdate();
            try
            {
                uxTree.Nodes.Clear();
                TreeNodeCollection nodes = uxTree.Nodes;
                RequestEventArgs<string> rootText = new RequestEventArgs<string>();
                if (GetRootNodeText != null)
                {
                    GetRootNodeText(this, rootText);
                }
                // A root node is added only when a handler handled the request with a non-empty
                // text; otherwise tokens sit at the top level.
                if (rootText.Handled && !string.IsNullOrEmpty(rootText.Value))
                {
                    nodes = uxTree.Nodes.Add(rootText.Value).Nodes;
                }
                AddNodes(nodes, tokens, filter);
                // While filtering, everything is expanded so matches are visible; otherwise only a
                // single top node (such as the root) is opened.
                if (!string.IsNullOrEmpty(filter))
                {
                    uxTree.ExpandAll();
                }
                else if (uxTree.Nodes.Count == 1)
                {
                    uxTree.Nodes[0].Expand();
                }
            }
            finally
            {
                uxTree.EndUpdate();
            }
        }

        /// <summary>
        /// Returns whether any node was added. A node is kept if its text contains the filter or
        /// any descendant is kept. Once a node matches, its children get a null filter and are all
        /// kept. Example, filter "date": category "Dates" shows all its tokens; category "Document"
        /// shows only its token "Created Date".
        /// </summary>
        private bool AddNodes(TreeNodeCollection nodes, List<ControlWithTokens.TokenListMenuItem> items, string filter)
        {
            bool any = false;
            foreach (ControlWithTokens.TokenListMenuItem item in items)
            {
                TreeNode node = new TreeNode(item.ToString());
                node.Tag = new Node(item);
                SetImage(node, item.ToString());
                bool keep = string.IsNullOrEmpty(filter) || node.Text.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
                // A node whose sub-tokens are known but none kept falls through without a
                // placeholder, since SubMenu is not null.
                if (item.SubMenu != null && AddNodes(node.Nodes, item.SubMenu, keep ? null : filter))
                {
                    keep = true;
                }
                else if (item.IsDelayLoaded && item.SubMenu == null)
                {
                    // An empty placeholder child gives an unresolved delay-loaded node its expand
                    // glyph; Tree_BeforeExpand replaces it. Such a node survives a filter only
                    // through its own text.
                    node.Nodes.Add(new TreeNode());
                }
                if (keep)
                {
                    nodes.Add(node);
                    any = true;
                }
            }
            return any;
        }

        private void SetImage(TreeNode node, string text)
        {
            if (GetImage == null)
            {
                return;
            }
            RequestEventArgs<Image, string> e = new RequestEventArgs<Image, string>(null, text);
            GetImage(this, e);
            if (e.Handled && e.Value != null)
            {
                uxTree.ImageList.Images.Add(text, e.Value);
                node.ImageKey = text;
                node.SelectedImageKey = text;
            }
        }

        private void Tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            Node node = e.Node.Tag as Node;
            // Only unresolved delay-loaded tokens are resolved; once SubMenu is set, later
            // expansions use the nodes already built.
            if (node == null || !node.Token.IsDelayLoaded || node.Token.SubMenu != null)
            {
                return;
            }
            ControlWithTokens.ResolveDelayLoadedTokenEventArgs args = new ControlWithTokens.ResolveDelayLoadedTokenEventArgs(node.Token);
            if (ResolveDelayLoadedToken != null)
            {
                ResolveDelayLoadedToken(this, args);
            }
            // The placeholder is removed even with no handler or a null result, so the node then
            // has no children.
            e.Node.Nodes.Clear();
            if (args.Value != null)
            {
                // Stored on the token so later rebuilds use it without asking again.
                node.Token.SubMenu = args.Value;
                // Resolved tokens are all shown, even while a filter is set.
                AddNodes(e.Node.Nodes, args.Value, null);
            }
        }

        private void Tree_TokenClicked(object sender, EventArgs<ControlWithTokens.TokenListMenuItem> e)
        {
            if (TokenClicked != null)
            {
                TokenClicked(this, e);
            }
        }

        private void Filter_TextChanged(object sender, EventArgs e)
        {
            BuildTree();
        }

        /// <summary>
        /// Pre-order: each node comes before its descendants.
        /// </summary>
        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// The tag of a token's tree node.
        /// </summary>
        public class Node
        {
            public Node(ControlWithTokens.TokenListMenuItem token)
            {
                Token = token;
            }

            public ControlWithTokens.TokenListMenuItem Token { get; private set; }
        }
    }
}
