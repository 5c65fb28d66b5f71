namespace Obnevio.Metadata.UI
{
    partial class ChooseFieldsDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseFieldsDialog));
            this.uxFieldsTitle = new System.Windows.Forms.Label();
            this.uxSelectAll = new System.Windows.Forms.CheckBox();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxFields = new Obnevio.Metadata.UI.DataGridView.DataGridViewEx();
            this.uxFieldSelected = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.uxFieldName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxFieldType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.uxFields)).BeginInit();
            this.SuspendLayout();
            // 
            // uxFieldsTitle
            // 
            resources.ApplyResources(this.uxFieldsTitle, "uxFieldsTitle");
            this.uxFieldsTitle.Name = "uxFieldsTitle";
            // 
            // uxSelectAll
            // 
            resources.ApplyResources(this.uxSelectAll, "uxSelectAll");
            this.uxSelectAll.Name = "uxSelectAll";
            this.uxSelectAll.UseVisualStyleBackColor = true;
            this.uxSelectAll.CheckedChanged += new System.EventHandler(this.uxSelectAll_CheckedChanged);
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
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // uxFields
            // 
            this.uxFields.AllowUserToAddRows = false;
            this.uxFields.AllowUserToDeleteRows = false;
            this.uxFields.AllowUserToResizeRows = false;
            resources.ApplyResources(this.uxFields, "uxFields");
            this.uxFields.BackgroundColor = System.Drawing.SystemColors.Window;
            this.uxFields.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.uxFields.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.uxFields.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.uxFields.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.uxFields.ColumnIndexForNavigation = 1;
            this.uxFields.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxFieldSelected,
            this.uxFieldName,
            this.uxFieldType});
            this.uxFields.CustomSecondarySortColumn = null;
            this.uxFields.CustomSecondarySortDescending = true;
            this.uxFields.CustomSortColumn = null;
            this.uxFields.CustomSortDescending = true;
            this.uxFields.DefaultCustomSortOrder = System.Windows.Forms.SortOrder.Descending;
            this.uxFields.Name = "uxFields";
            this.uxFields.RowHeadersVisible = false;
            this.uxFields.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // uxFieldSelected
            // 
            this.uxFieldSelected.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.uxFieldSelected.FillWeight = 61.85567F;
            resources.ApplyResources(this.uxFieldSelected, "uxFieldSelected");
            this.uxFieldSelected.Name = "uxFieldSelected";
            this.uxFieldSelected.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // uxFieldName
            // 
            this.uxFieldName.FillWeight = 138.1443F;
            resources.ApplyResources(this.uxFieldName, "uxFieldName");
            this.uxFieldName.Name = "uxFieldName";
            this.uxFieldName.ReadOnly = true;
            this.uxFieldName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.uxFieldName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // uxFieldType
            // 
            resources.ApplyResources(this.uxFieldType, "uxFieldType");
            this.uxFieldType.Name = "uxFieldType";
            this.uxFieldType.ReadOnly = true;
            this.uxFieldType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.uxFieldType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ChooseFieldsDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxFields);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxSelectAll);
            this.Controls.Add(this.uxFieldsTitle);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseFieldsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.uxFields)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label uxFieldsTitle;
        private System.Windows.Forms.CheckBox uxSelectAll;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private Obnevio.Metadata.UI.DataGridView.DataGridViewEx uxFields;
        private System.Windows.Forms.DataGridViewCheckBoxColumn uxFieldSelected;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxFieldName;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxFieldType;
    }
}
