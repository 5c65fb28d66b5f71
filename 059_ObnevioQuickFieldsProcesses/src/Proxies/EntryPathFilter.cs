using Obnevio.UI;
using System;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Represents the folder filter of a SELDEVEX setup: the repository folder to retrieve entries
    /// from, optionally with its subfolders.
    /// </summary>
    public class EntryPathFilter : FilterBaseControl, ILFCEFilterControl
    {
        private const string RootPath = "\\";

        /// <summary>
        /// Constructs a new instance of the <see cref="EntryPathFilter"/> control.
        /// </summary>
        public EntryPathFilter()
        {
            InitializeComponent();
            FilterName = Resources.SELDEVEX_FilterByPath;
        }

        /// <inheritdoc />
        public override bool IsConfigured => !string.IsNullOrEmpty(EntryPath);

        private string EntryPath
        {
            // An unselected filter reports no path, whatever text is still in the box.
            get => IsSelected ? uxPath.Text : string.Empty;
            set
            {
                IsSelected = !string.IsNullOrEmpty(value);
                uxPath.Text = value;
            }
        }

        /// <inheritdoc />
        public override void GetValue(SELDEVEXFilter value)
        {
            value.UsePathFilter = IsConfigured;
            value.Path = EntryPath;
            value.IncludeSubfolders = uxIncludeSubfolders.Checked;
        }

        /// <inheritdoc />
        public override void SetValue(SELDEVEXFilter value)
        {
            EntryPath = value.UsePathFilter ? value.Path : string.Empty;
            uxIncludeSubfolders.Checked = value.IncludeSubfolders;
        }

        /// <summary>
        /// Suggestions are appended to the path list.
        /// </summary>
        internal void SetEntryPathSuggestions(string[] suggestedEntryPaths)
        {
            foreach (string suggestion in suggestedEntryPaths)
            {
                uxPath.Items.Add(suggestion);
            }
        }

        /// <summary>
        /// The SELDEVEX parent dialog's connection has changed: the browse button needs one.
        /// </summary>
        public void OnConnectionChanged()
        {
            uxBrowse.Enabled = IsSelected && ParentDialog != null;
            ValidatePath();
        }

        /// <summary>
        /// Another filter changed: the root folder alone is accepted only with other criteria.
        /// </summary>
        internal void NotifyFiltersChanged()
        {
            ValidatePath();
        }

        /// <inheritdoc />
        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            uxPath.Enabled = IsSelected;
            uxIncludeSubfolders.Enabled = IsSelected;
            uxBrowse.Enabled = IsSelected && ParentDialog != null;
            Height = IsSelected ? uxIncludeSubfolders.Bottom : CollapsedHeight;
            ValidatePath();
        }

        private void HandlePath_TextChanged(object sender, EventArgs e)
        {
            ValidatePath();
            OnValueChanged();
        }

        private void HandleIncludeSubfolders_CheckedChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        private void HandleBrowse_Click(object sender, EventArgs e)
        {
            SELDEVEXSetupDialog dialog = ParentDialog;
            if (dialog == null)
                return;

            // An empty result means the browser was cancelled, and the current path is kept.
            string selectedPath = dialog.ShowLFFolderBrowser(uxPath.Text, null);
            if (!string.IsNullOrEmpty(selectedPath))
                uxPath.Text = selectedPath;
        }

        private void ValidatePath()
        {
            string errorMessage = string.Empty;
            if (IsSelected)
            {
                SELDEVEXSimpleFilterControl filters = Parent as SELDEVEXSimpleFilterControl;
                if (string.IsNullOrEmpty(uxPath.Text))
                {
                    errorMessage = Resources.SELDEVEX_Filter_PathIsEmpty;
                }
                else if (uxPath.Text == RootPath && filters != null && filters.HasOnlyPathCriteria)
                {
                    errorMessage = Resources.SELDEVEX_Filter_PathIsRoot;
                }
            }

            uxValidation.ErrorMessage = errorMessage;
            IsValid = string.IsNullOrEmpty(errorMessage);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntryPathFilter));
            this.uxPath = new System.Windows.Forms.ComboBox();
            this.uxBrowse = new System.Windows.Forms.Button();
            this.uxValidation = new Obnevio.UI.ValidationButton();
            this.uxIncludeSubfolders = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // uxPath
            // 
            resources.ApplyResources(this.uxPath, "uxPath");
            this.uxPath.Name = "uxPath";
            this.uxPath.TextChanged += new System.EventHandler(this.HandlePath_TextChanged);
            // 
            // uxBrowse
            // 
            resources.ApplyResources(this.uxBrowse, "uxBrowse");
            this.uxBrowse.Name = "uxBrowse";
            this.uxBrowse.UseVisualStyleBackColor = true;
            this.uxBrowse.Click += new System.EventHandler(this.HandleBrowse_Click);
            // 
            // uxValidation
            // 
            resources.ApplyResources(this.uxValidation, "uxValidation");
            this.uxValidation.Name = "uxValidation";
            // 
            // uxIncludeSubfolders
            // 
            resources.ApplyResources(this.uxIncludeSubfolders, "uxIncludeSubfolders");
            this.uxIncludeSubfolders.Name = "uxIncludeSubfolders";
            this.uxIncludeSubfolders.UseVisualStyleBackColor = true;
            this.uxIncludeSubfolders.CheckedChanged += new System.EventHandler(this.HandleIncludeSubfolders_CheckedChanged);
            // 
            // EntryPathFilter
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxIncludeSubfolders);
            this.Controls.Add(this.uxValidation);
            this.Controls.Add(this.uxBrowse);
            this.Controls.Add(this.uxPath);
            this.Name = "EntryPathFilter";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private System.Windows.Forms.ComboBox uxPath;
        private System.Windows.Forms.Button uxBrowse;
        private Obnevio.UI.ValidationButton uxValidation;
        private System.Windows.Forms.CheckBox uxIncludeSubfolders;

        #endregion
    }
}
