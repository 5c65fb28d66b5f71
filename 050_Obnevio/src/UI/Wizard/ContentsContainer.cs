/*
 * Provides a read-only table-of-contents panel: a borderless tree view with one-pixel dark strips
 * along its top and right edges. Callers such as ContentsPage fill the node collection through
 * Items and mark the current entry through SelectedNode. Selection attempts from the mouse or
 * keyboard are cancelled, so only code can move the highlight.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

namespace Obnevio.UI.Wizard
{
    /// <summary>
    /// Internal control used by the <see cref="ContentsPage"/> class.
    /// </summary>
    [System.ComponentModel.Designer(typeof(ContentsContainerDesigner))]
    public class ContentsContainer : RtlUserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TreeView uxTableOfContents;
        /// <summary>
        /// Dark strip one pixel wide, docked to the right edge, that acts as the right border.
        /// </summary>
        private RtlPanel panel2;
        /// <summary>
        /// Dark strip one pixel high, docked to the top edge, that acts as the top border.
        /// </summary>
        private RtlPanel panel1;

        /// <summary>
        /// Creates a new instance of this control.
        /// </summary>
        public ContentsContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets a reference to the <see cref="TreeNodeCollection"/> for this tree view.
        /// </summary>
        [Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeNodeCollection Items
        {
            get
            {
                // Returns the tree view's live collection, so clearing or adding nodes here
                // changes the displayed tree directly.
                return uxTableOfContents.Nodes;
            }
        }

        /// <summary>
        /// Gets a refence to the tree view contained by this component.
        /// </summary>
        [Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeView TreeView
        {
            get
            {
                return uxTableOfContents;
            }
        }

        /// <summary>
        /// Gets or sets the currently selected <see cref="TreeNode"/>.
        /// </summary>
        [Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeNode SelectedNode
        {
            get
            {
                return uxTableOfContents.SelectedNode;
            }
            set
            {
                // Works even though BeforeSelect cancels user selection, because a selection set
                // from code arrives with action Unknown.
                uxTableOfContents.SelectedNode = value;
            }
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            // The tree view has its own BackColor and no border, so without this copy it would not
            // follow the container's color.
            uxTableOfContents.BackColor = this.BackColor;
            base.OnBackColorChanged(e);
        }

        private void uxTableOfContents_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // A click raises ByMouse and an arrow key raises ByKeyboard, and both are cancelled;
            // only Unknown, from code, passes.
            if (e.Action != TreeViewAction.Unknown)
                e.Cancel = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxTableOfContents = new System.Windows.Forms.TreeView();
            this.panel2 = new Obnevio.UI.RtlPanel();
            this.panel1 = new Obnevio.UI.RtlPanel();
            this.SuspendLayout();
            //
            // uxTableOfContents
            //
            this.uxTableOfContents.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            this.uxTableOfContents.BackColor = System.Drawing.SystemColors.Control;
            this.uxTableOfContents.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxTableOfContents.FullRowSelect = true;
            this.uxTableOfContents.HideSelection = false;
            this.uxTableOfContents.Indent = 19;
            this.uxTableOfContents.Location = new System.Drawing.Point(3, 3);
            this.uxTableOfContents.Name = "uxTableOfContents";
            this.uxTableOfContents.RightToLeftLayout = true;
            this.uxTableOfContents.ShowLines = false;
            this.uxTableOfContents.ShowNodeToolTips = true;
            this.uxTableOfContents.ShowPlusMinus = false;
            this.uxTableOfContents.ShowRootLines = false;
            this.uxTableOfContents.Size = new System.Drawing.Size(154, 381);
            this.uxTableOfContents.TabIndex = 0;
            this.uxTableOfContents.TabStop = false;
            this.uxTableOfContents.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.uxTableOfContents_BeforeSelect);
            //
            // panel2
            //
            this.panel2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(159, 0);
            this.panel2.Name = "panel2";
            this.panel2.RightToLeftLayout = false;
            this.panel2.Size = new System.Drawing.Size(1, 387);
            this.panel2.TabIndex = 2;
            //
            // panel1
            //
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.RightToLeftLayout = false;
            this.panel1.Size = new System.Drawing.Size(159, 1);
            this.panel1.TabIndex = 3;
            //
            // ContentsContainer
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.uxTableOfContents);
            this.DoubleBuffered = true;
            this.Name = "ContentsContainer";
            this.Size = new System.Drawing.Size(160, 387);
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Internal ParentControlDesigner class for the Contents container.
    /// </summary>
    public class ContentsContainerDesigner : ParentControlDesigner
    {
        protected override bool DrawGrid
        {
            get
            {
                // Turns off the design-surface grid for this container.
                return false;
            }
        }
    }
}
