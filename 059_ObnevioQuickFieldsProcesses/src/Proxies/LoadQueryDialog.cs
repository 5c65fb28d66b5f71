/*
 * Modal dialog for choosing one of a set of named saved queries, previewing its text and deleting
 * entries before confirming. The caller assigns SavedQueries before showing it, and the dialog
 * works on its own copy. After the dialog closes, the caller reads SavedQueries for the entries
 * that remain and SelectedQuery for the chosen text. Selecting a list item fills the read-only
 * preview and enables Delete. The OK button, Enter or a left double-click on an item closes the
 * dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [Obnevio.ComponentModel.HelpTopic(Keyword="SELDEVEX Search Entries")]
    public class LoadQueryDialog : Form
    {
        #region Constructors

        /// <summary>
        /// Registers the form here and unregisters it in Dispose(true), so each instance must be
        /// disposed for the registration to be removed.
        /// </summary>
        public LoadQueryDialog()
        {
            InitializeComponent();
            Project.DordaRio.RegisterControl(this);
        }

        #endregion Constructors

        #region Properties

        public Dictionary<string, string> SavedQueries
        {
            get { return savedQueries; }
            set
            {
                // Copies the dictionary so deletions made in this dialog change the copy, not the
                // caller's instance; the list box holds the keys in the dictionary's enumeration
                // order.
                savedQueries = new Dictionary<string, string>(value);
                foreach (KeyValuePair<string, string> pair in value)
                    this.uxSavedQueries.Items.Add(pair.Key);
            }
        }
        /// <summary>
        /// Stays null until SavedQueries is set; SelectedQuery only reads it when an item is
        /// selected, which requires the setter to have filled the list.
        /// </summary>
        private Dictionary<string, string> savedQueries = null;

        public string SelectedQuery
        {
            get
            {
                // With no selection the result is an empty string, which also clears the preview.
                if (this.uxSavedQueries.SelectedIndex < 0)
                    return string.Empty;

                // The list items are the dictionary keys, so the selected text is the lookup key,
                // e.g. selecting "Monthly" returns savedQueries["Monthly"].
                return SavedQueries[this.uxSavedQueries.SelectedItem as string];
            }
        }
        
        #endregion Properties

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // Matches the RegisterControl call in the constructor.
                Project.DordaRio.UnregisterControl(this);
            }
            base.Dispose(disposing);
        }

        #region Event Handlers

        private void HandleSavedQueries_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Delete is enabled only while an item is selected, which keeps HandleDelete_Click
            // from running with a null key.
            this.uxDelete.Enabled = this.uxSavedQueries.SelectedIndex >= 0;
            this.uxPreview.Text = this.SelectedQuery;
        }

        private void HandleDelete_Click(object sender, System.EventArgs e)
        {
            // The index is read before removal so the selection can move to a neighbour: with 3
            // items, deleting index 2 selects the new last item at index 1, and deleting index 0
            // selects index 0, the former second item.
            int index = this.uxSavedQueries.SelectedIndex;
            string key = this.uxSavedQueries.SelectedItem as string;
            // Removes the entry from the copy that the SavedQueries getter returns, so the caller
            // sees the deletion after the dialog closes.
            SavedQueries.Remove(key);
            this.uxSavedQueries.Items.Remove(key);

            if (this.uxSavedQueries.Items.Count > 0)
            {
                if (index >= this.uxSavedQueries.Items.Count)
                    this.uxSavedQueries.SelectedIndex = this.uxSavedQueries.Items.Count - 1;
                else
                    this.uxSavedQueries.SelectedIndex = index;
            }
        }

        private void HandleSavedQueries_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Right-button double-clicks are ignored, and a double-click on empty space does not
            // close the dialog.
            if (this.uxSavedQueries.SelectedItem != null
                && e.Button == MouseButtons.Left)
                this.DialogResult = DialogResult.OK;
        }

        private void HandleHelp_Click(object sender, EventArgs e)
        {
            Project.DordaRio.ShowHelp(this);
        }

        #endregion Event Handlers

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadQueryDialog));
            this.uxSavedQueries = new System.Windows.Forms.ListBox();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxDelete = new System.Windows.Forms.Button();
            this.uxPreview = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxContainer = new System.Windows.Forms.SplitContainer();
            this.uxHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.uxContainer)).BeginInit();
            this.uxContainer.Panel1.SuspendLayout();
            this.uxContainer.Panel2.SuspendLayout();
            this.uxContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxSavedQueries
            // 
            resources.ApplyResources(this.uxSavedQueries, "uxSavedQueries");
            this.uxSavedQueries.FormattingEnabled = true;
            this.uxSavedQueries.Name = "uxSavedQueries";
            this.uxSavedQueries.SelectedIndexChanged += new System.EventHandler(this.HandleSavedQueries_SelectedIndexChanged);
            this.uxSavedQueries.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.HandleSavedQueries_MouseDoubleClick);
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxDelete
            // 
            resources.ApplyResources(this.uxDelete, "uxDelete");
            this.uxDelete.Name = "uxDelete";
            this.uxDelete.UseVisualStyleBackColor = true;
            this.uxDelete.Click += new System.EventHandler(this.HandleDelete_Click);
            // 
            // uxPreview
            // 
            resources.ApplyResources(this.uxPreview, "uxPreview");
            this.uxPreview.Name = "uxPreview";
            this.uxPreview.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxContainer
            // 
            resources.ApplyResources(this.uxContainer, "uxContainer");
            this.uxContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.uxContainer.Name = "uxContainer";
            // 
            // uxContainer.Panel1
            // 
            this.uxContainer.Panel1.Controls.Add(this.label1);
            this.uxContainer.Panel1.Controls.Add(this.uxSavedQueries);
            this.uxContainer.Panel1.Controls.Add(this.uxDelete);
            // 
            // uxContainer.Panel2
            // 
            this.uxContainer.Panel2.Controls.Add(this.uxPreview);
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelp_Click);
            // 
            // LoadQueryDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxContainer);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoadQueryDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.uxContainer.Panel1.ResumeLayout(false);
            this.uxContainer.Panel1.PerformLayout();
            this.uxContainer.Panel2.ResumeLayout(false);
            this.uxContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxContainer)).EndInit();
            this.uxContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListBox uxSavedQueries;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxDelete;
        private System.Windows.Forms.TextBox uxPreview;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.SplitContainer uxContainer;
        private System.Windows.Forms.Button uxHelp;
    }
}
