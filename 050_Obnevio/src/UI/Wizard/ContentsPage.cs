using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Obnevio.UI.Wizard
{
    /// <summary>
    /// The base class for pages in a <see cref="Wizard"/>
    /// that can display a table of contents.
    /// </summary>
    [System.ComponentModel.Designer(typeof(ContentsPageDesigner))]
    public class ContentsPage : WizardPage
    {
        private bool visibleInContents = false;
        private string contentTitle = String.Empty;
        private string contentDescription = String.Empty;
        private string contentsStateImageKey = String.Empty;

        #region Designer Fields

        private System.ComponentModel.IContainer components = null;
        private ContentsContainer uxTableOfContents;
        private ContentHeader uxHeader;

        #endregion

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        public ContentsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the title for this page.
        /// </summary>
        [System.ComponentModel.Category("Table Of Contents")]
        [System.ComponentModel.Localizable(true)]
        public string Title
        {
            // The title is held by the header control, and ContentTitle falls back to it.
            get { return this.uxHeader.Title; }
            set { this.uxHeader.Title = value; }
        }

        /// <summary>
        /// Gets or sets the title for this page as it should be displayed in the table of contents.
        /// </summary>
        /// <remarks>
        /// If this string property is null or empty, the normal title is displayed.
        /// </remarks>
        [System.ComponentModel.Category("Table Of Contents")]
        [System.ComponentModel.Localizable(true)]
        public string ContentTitle
        {
            get
            {
                // A null or empty stored value falls back to the header title. For example,
                // setting ContentTitle to "" makes the entry show Title again.
                if (string.IsNullOrEmpty(this.contentTitle))
                    return this.Title;
                else
                    return this.contentTitle;
            }
            set
            {
                this.contentTitle = value;
            }
        }

        /// <summary>
        /// Gets or sets the description for this page.
        /// </summary>
        [System.ComponentModel.Category("Table Of Contents")]
        [System.ComponentModel.Localizable(true)]
        public string ContentDescription
        {
            get
            {
                return this.contentDescription;
            }
            set
            {
                this.contentDescription = value;
            }
        }

        /// <summary>
        /// Gets or sets the description for this page.
        /// </summary>
        [System.ComponentModel.Category("Table Of Contents")]
        [System.ComponentModel.Localizable(true)]
        public string Description
        {
            get { return uxHeader.Description; }
            set { uxHeader.Description = value; }
        }

        /// <summary>
        /// Gets or sets whether the title of the page should be visible in the table of contents.
        /// </summary>
        [System.ComponentModel.Category("Table Of Contents")]
        [System.ComponentModel.Localizable(true)]
        public bool VisibleInContents
        {
            get
            {
                return visibleInContents;
            }
            set
            {
                visibleInContents = value;
            }
        }

        /// <summary>
        /// Gets a reference to the <see cref="ContentsContainer"/> for this page.
        /// </summary>
        [Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContentsContainer TOC
        {
            get { return this.uxTableOfContents; }
        }

        /// <summary>
        /// Shared by every page and created only once.
        /// </summary>
        private static Font selectedFont;

        public static Font GetSelectedFont(TreeView treeview)
        {
            // The font is built from the first tree view passed in. Later calls return the same
            // instance whatever tree view they are given.
            if (selectedFont == null)
            {
                selectedFont = new Font(treeview.Font, FontStyle.Italic);
            }
            return selectedFont;
        }

        /// <summary>
        /// Lists the pages in wizard.Pages order. Pages that are not ContentsPage, or whose
        /// VisibleInContents is false, are skipped. If the current page is skipped, no entry is
        /// italic.
        /// </summary>
        public void RebuildContents(Wizard wizard)
        {
            // Clearing first keeps repeated rebuilds from producing duplicate entries.
            uxTableOfContents.Items.Clear();
            foreach (WizardPage p in wizard.Pages)
            {
                if (p is ContentsPage)
                {
                    ContentsPage cp = (ContentsPage)p;
                    if (cp.VisibleInContents)
                    {
                        TreeNode node = new TreeNode();
                        // Each entry uses its page's Name as its node key.
                        node.Name = cp.Name;
                        node.Text = cp.ContentTitle;

                        // Empty or whitespace-only descriptions produce no tooltip.
                        if (!string.IsNullOrWhiteSpace(cp.ContentDescription))
                        {
                            node.ToolTipText = cp.ContentDescription;
                        }

                        // The current page is marked with the italic font before the node is
                        // added.
                        if (wizard.Page == p)
                        {
                            node.NodeFont = GetSelectedFont(this.uxTableOfContents.TreeView);
                        }
                        this.uxTableOfContents.Items.Add(node);

                        // The node is selected only after it has been added to the tree, because
                        // selection needs a node that belongs to that tree.
                        if (wizard.Page == p)
                        {
                            this.uxTableOfContents.SelectedNode = node;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilt on show as well as on activation, so the italic marker always follows
        /// wizard.Page.
        /// </summary>
        protected override void OnPageShown(Wizard wizard, bool fromNext)
        {
            RebuildContents(wizard);
            base.OnPageShown(wizard, fromNext);
        }

        protected internal override void OnActivated(Wizard wizard)
        {
            RebuildContents(wizard);
            base.OnActivated(wizard);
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
            this.uxTableOfContents = new Obnevio.UI.Wizard.ContentsContainer();
            this.uxHeader = new Obnevio.UI.Wizard.ContentHeader();
            this.SuspendLayout();
            //
            // uxTableOfContents
            //
            this.uxTableOfContents.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.uxTableOfContents.BackColor = System.Drawing.SystemColors.Control;
            this.uxTableOfContents.Location = new System.Drawing.Point(0, 63);
            this.uxTableOfContents.Name = "uxTableOfContents";
            this.uxTableOfContents.Size = new System.Drawing.Size(163, 334);
            this.uxTableOfContents.TabIndex = 0;
            //
            // uxHeader
            //
            this.uxHeader.BackColor = System.Drawing.SystemColors.Window;
            this.uxHeader.CausesValidation = false;
            this.uxHeader.Description = "label1";
            this.uxHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.uxHeader.Location = new System.Drawing.Point(0, 0);
            this.uxHeader.Name = "uxHeader";
            this.uxHeader.Size = new System.Drawing.Size(600, 64);
            this.uxHeader.TabIndex = 1;
            this.uxHeader.TabStop = false;
            this.uxHeader.Title = "Title";
            //
            // ContentsPage
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxTableOfContents);
            this.Controls.Add(this.uxHeader);
            this.Name = "ContentsPage";
            this.Size = new System.Drawing.Size(600, 400);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
