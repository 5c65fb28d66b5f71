namespace Obnevio.QuickFields.UI
{
    partial class EditFieldsForm
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditFieldsForm));
            System.Windows.Forms.DataGridViewCellStyle columnHeadersCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxToggleAll = new System.Windows.Forms.CheckBox();
            this.uxAllFields = new Obnevio.UI.DataGridViewEx();
            this.uxCheckboxes = new Obnevio.UI.DataGridViewLfCheckBoxColumn();
            this.uxFieldColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.uxFilterSelected = new System.Windows.Forms.CheckBox();
            this.uxFilterByField = new Obnevio.UI.SearchTextBox();
            this.uxFilterByTemplate = new Obnevio.UI.ComboBoxEx();
            ((System.ComponentModel.ISupportInitialize)(this.uxAllFields)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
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
            // uxToggleAll
            // 
            resources.ApplyResources(this.uxToggleAll, "uxToggleAll");
            this.uxToggleAll.Name = "uxToggleAll";
            this.uxToggleAll.UseVisualStyleBackColor = true;
            this.uxToggleAll.CheckedChanged += new System.EventHandler(this.uxToggleAll_CheckedChanged);
            // 
            // uxAllFields
            // 
            this.uxAllFields.AllowUserToAddRows = false;
            this.uxAllFields.AllowUserToDeleteRows = false;
            this.uxAllFields.AllowUserToResizeRows = false;
            resources.ApplyResources(this.uxAllFields, "uxAllFields");
            this.uxAllFields.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.uxAllFields.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.uxAllFields.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.uxAllFields.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            columnHeadersCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            columnHeadersCellStyle.BackColor = System.Drawing.SystemColors.Control;
            columnHeadersCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            columnHeadersCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            columnHeadersCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            columnHeadersCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            columnHeadersCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.uxAllFields.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
            this.uxAllFields.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxAllFields.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxCheckboxes,
            this.uxFieldColumn,
            this.uxTypeColumn});
            this.uxAllFields.CustomSecondarySortColumn = null;
            this.uxAllFields.CustomSecondarySortDescending = true;
            this.uxAllFields.CustomSortColumn = null;
            this.uxAllFields.CustomSortDescending = true;
            defaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            defaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            defaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.uxAllFields.DefaultCellStyle = defaultCellStyle;
            this.uxAllFields.DefaultCustomSortOrder = System.Windows.Forms.SortOrder.Descending;
            this.uxAllFields.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.uxAllFields.Name = "uxAllFields";
            this.uxAllFields.RowHeadersVisible = false;
            this.uxAllFields.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.uxAllFields.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.uxAllFields_CellDoubleClick);
            this.uxAllFields.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.uxAllFields_CellValueChanged);
            this.uxAllFields.CurrentCellDirtyStateChanged += new System.EventHandler(this.uxAllFields_CurrentCellDirtyStateChanged);
            this.uxAllFields.KeyUp += new System.Windows.Forms.KeyEventHandler(this.uxAllFields_KeyUp);
            // 
            // uxCheckboxes
            // 
            this.uxCheckboxes.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.uxCheckboxes, "uxCheckboxes");
            this.uxCheckboxes.Name = "uxCheckboxes";
            this.uxCheckboxes.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.uxCheckboxes.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // uxFieldColumn
            // 
            this.uxFieldColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.uxFieldColumn.FillWeight = 400F;
            resources.ApplyResources(this.uxFieldColumn, "uxFieldColumn");
            this.uxFieldColumn.Name = "uxFieldColumn";
            this.uxFieldColumn.ReadOnly = true;
            this.uxFieldColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // uxTypeColumn
            // 
            this.uxTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.uxTypeColumn, "uxTypeColumn");
            this.uxTypeColumn.Name = "uxTypeColumn";
            this.uxTypeColumn.ReadOnly = true;
            this.uxTypeColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.uxFilterSelected);
            this.groupBox1.Controls.Add(this.uxFilterByField);
            this.groupBox1.Controls.Add(this.uxFilterByTemplate);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // uxFilterSelected
            // 
            resources.ApplyResources(this.uxFilterSelected, "uxFilterSelected");
            this.uxFilterSelected.Name = "uxFilterSelected";
            this.uxFilterSelected.UseVisualStyleBackColor = true;
            this.uxFilterSelected.CheckedChanged += new System.EventHandler(this.uxFilterSelected_CheckedChanged);
            // 
            // uxFilterByField
            // 
            resources.ApplyResources(this.uxFilterByField, "uxFilterByField");
            this.uxFilterByField.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
            this.uxFilterByField.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.None;
            this.uxFilterByField.BackColor = System.Drawing.SystemColors.Window;
            this.uxFilterByField.InstructionsColor = System.Drawing.Color.DarkGray;
            this.uxFilterByField.Name = "uxFilterByField";
            this.uxFilterByField.RightToLeftLayout = false;
            this.uxFilterByField.SearchTextChanged += new System.EventHandler(this.uxFilterByField_SearchTextChanged);
            // 
            // uxFilterByTemplate
            // 
            resources.ApplyResources(this.uxFilterByTemplate, "uxFilterByTemplate");
            this.uxFilterByTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxFilterByTemplate.DropDownWidth = 291;
            this.uxFilterByTemplate.FormattingEnabled = true;
            this.uxFilterByTemplate.InstructionText = Resources.KeepIndependentFields;
            this.uxFilterByTemplate.InstructionTextColor = System.Drawing.SystemColors.GrayText;
            this.uxFilterByTemplate.IsDataLoaded = false;
            this.uxFilterByTemplate.Name = "uxFilterByTemplate";
            this.uxFilterByTemplate.UseDisplayNameAttributeToDisplay = false;
            this.uxFilterByTemplate.UserDelayLoadData = null;
            this.uxFilterByTemplate.SelectedIndexChanged += new System.EventHandler(this.uxFilterByTemplate_SelectedIndexChanged);
            // 
            // EditFieldsForm
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.uxAllFields);
            this.Controls.Add(this.uxToggleAll);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditFieldsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxAllFields)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.CheckBox uxToggleAll;
        private Obnevio.UI.DataGridViewEx uxAllFields;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox uxFilterSelected;
        private Obnevio.UI.SearchTextBox uxFilterByField;
        private Obnevio.UI.ComboBoxEx uxFilterByTemplate;
        private Obnevio.UI.DataGridViewLfCheckBoxColumn uxCheckboxes;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxFieldColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxTypeColumn;
    }
}
