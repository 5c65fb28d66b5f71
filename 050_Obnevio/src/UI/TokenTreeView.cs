/*
 * A tree view that lists tokens: a left click on a node's label raises TokenClicked with that
 * node's token and then posts a focus change to a weakly held target control, while nodes without
 * a token just toggle expansion. Node selection is always cancelled, the cursor turns into a hand
 * over nodes found in a snapshot taken on mouse enter, and background erasing is suppressed.
 */
using System;
using System.Windows.Forms;
using Obnevio.Windows.Forms;
using Obnevio.UI.Tokens;
using System.Collections.Generic;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    public class TokenTreeView : TreeView
    {
        public event EventHandler<EventArgs<ControlWithTokens.TokenListMenuItem>> TokenClicked;


        /// <summary>
        /// Weak, so this view doesn't keep the focus target alive; the getter returns null once it
        /// has been collected.
        /// </summary>
        System.WeakReference postClickFocusTarget;
        List<TreeNode> allNodes;


        public TokenTreeView()
        {
        }


        public Control PostClickFocusTarget
        {
            get
            {
                if (postClickFocusTarget != null && postClickFocusTarget.IsAlive)
                {
                    return postClickFocusTarget.Target as Control;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                postClickFocusTarget = new System.WeakReference(value);
            }
        }


        protected virtual void OnTokenClicked(EventArgs<ControlWithTokens.TokenListMenuItem> e)
        {
            if (TokenClicked != null)
            {
                TokenClicked(this, e);
            }
        }


        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            // Every selection is cancelled so nodes never show as selected; the base still raises
            // BeforeSelect, and a handler could reset Cancel.
            e.Cancel = true;
            base.OnBeforeSelect(e);
        }


        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Only clicks on the node's own bounds count, not its indent area.
                if (e.Node.Bounds.Contains(e.Location))
                {
                    var token = GetTokenFromNode(e.Node);

                    if (token != null)
                    {
                        OnTokenClicked(new EventArgs<ControlWithTokens.TokenListMenuItem>(token));
                        // Posted so focus moves only after the current mouse message has finished
                        // processing.
                        this.BeginInvoke(new VoidDelegate(GiveFocusToPostClickFocusTarget));
                    }
                    else
                    {
                        if (e.Node.IsExpanded) { e.Node.Collapse(); }
                        else { e.Node.Expand(); }
                    }
                }
            }
        }


        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            allNodes = GetAllNodes();
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Checks the snapshot from the last mouse enter; nodes added since then aren't checked
            // until the pointer enters again.
            foreach (TreeNode node in this.allNodes)
            {
                if (node.Bounds.Contains(e.Location))
                {
                    this.Cursor = Cursors.Hand;
                    return;
                }
            }

            this.Cursor = Cursors.Default;
        }


        [System.Diagnostics.DebuggerStepThrough]
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM.ERASEBKGND)
            {
                // The background isn't erased separately before painting.
                m.Msg = 0x00; //disable default msg processing
                return;
            }

            base.WndProc(ref m);
        }


        private List<TreeNode> GetAllNodes()
        {
            var allNodes = new List<TreeNode>();
            Queue<TreeNode> breadthFirstTraversalNodeQueue = new Queue<TreeNode>();

            // Traversal starts from the first root node only, so the list holds it and its
            // descendants, collapsed ones included, but no other top-level node.
            if (this.Nodes.Count > 0)
            {
                breadthFirstTraversalNodeQueue.Enqueue(this.Nodes[0]);
            }

            while (breadthFirstTraversalNodeQueue.Count > 0)
            {
                TreeNode node = breadthFirstTraversalNodeQueue.Dequeue();
                allNodes.Add(node);

                if (node.Nodes.Count > 0)
                {
                    foreach (TreeNode child in node.Nodes)
                    {
                        breadthFirstTraversalNodeQueue.Enqueue(child);
                    }
                }
            }

            return allNodes;
        }


        private void GiveFocusToPostClickFocusTarget()
        {
            if (this.PostClickFocusTarget != null)
            {
                this.PostClickFocusTarget.Focus();
            }
        }


        private ControlWithTokens.TokenListMenuItem GetTokenFromNode(TreeNode node)
        {
            ControlWithTokens.TokenListMenuItem token = null;

            // The token is either the Tag itself or wrapped in a FilteredTokenTreeView.Node.
            if (node.Tag is ControlWithTokens.TokenListMenuItem)
            {
                token = (ControlWithTokens.TokenListMenuItem)node.Tag;
            }
            else if (node.Tag is FilteredTokenTreeView.Node)
            {
                token = ((FilteredTokenTreeView.Node)node.Tag).Token;
            }

            // A token whose Value is null or empty counts as no token, so such a node toggles
            // expansion when clicked.
            if (token != null && !String.IsNullOrEmpty((string)token.Value)) { return token; }
            else { return null; }
        }


        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Indent = 8;
            this.ResumeLayout(false);
        }
    }
}
