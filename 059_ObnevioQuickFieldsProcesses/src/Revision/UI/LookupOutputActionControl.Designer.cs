namespace Obnevio.QuickFields.Processes.Revision.UI
{
    partial class LookupOutputActionControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LookupOutputActionControl));
            this.uxAddButton = new System.Windows.Forms.Button();
            this.uxRemoveButton = new System.Windows.Forms.Button();
            this.uxEditButton = new System.Windows.Forms.Button();
            this.uxOutputValues = new System.Windows.Forms.DataGridView();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxFiller = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.uxOutputValues)).BeginInit();
            this.SuspendLayout();
            // 
            // uxAddButton
            // 
            resources.ApplyResources(this.uxAddButton, "uxAddButton");
            this.uxAddButton.Name = "uxAddButton";
            this.uxAddButton.UseVisualStyleBackColor = true;
            this.uxAddButton.Click += new System.EventHandler(this.HandleAddButonClicked);
            // 
            // uxRemoveButton
            // 
            resources.ApplyResources(this.uxRemoveButton, "uxRemoveButton");
            this.uxRemoveButton.Name = "uxRemoveButton";
            this.uxRemoveButton.UseVisualStyleBackColor = true;
            this.uxRemoveButton.Click += new System.EventHandler(this.HandleRemoveButtonClicked);
            // 
            // uxEditButton
            // 
            resources.ApplyResources(this.uxEditButton, "uxEditButton");
            this.uxEditButton.Name = "uxEditButton";
            this.uxEditButton.UseVisualStyleBackColor = true;
            this.uxEditButton.Click += new System.EventHandler(this.HandleEditButtonClicked);
            // 
            // uxOutputValues
            // 
            this.uxOutputValues.AllowUserToAddRows = false;
            resources.ApplyResources(this.uxOutputValues, "uxOutputValues");
            this.uxOutputValues.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.uxOutputValues.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxOutputValues.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column2,
            this.Column3,
            this.uxFiller});
            this.uxOutputValues.Name = "uxOutputValues";
            this.uxOutputValues.ReadOnly = true;
            this.uxOutputValues.RowHeadersVisible = false;
            this.uxOutputValues.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.uxOutputValues.SelectionChanged += new System.EventHandler(this.HandleSelectionChanged);
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // Column3
            // 
            this.Column3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            // 
            // uxFiller
            // 
            this.uxFiller.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.uxFiller, "uxFiller");
            this.uxFiller.Name = "uxFiller";
            this.uxFiller.ReadOnly = true;
            this.uxFiller.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.uxFiller.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // LookupOutputActionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxAddButton);
            this.Controls.Add(this.uxRemoveButton);
            this.Controls.Add(this.uxEditButton);
            this.Controls.Add(this.uxOutputValues);
            this.Name = "LookupOutputActionControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxOutputValues)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button uxAddButton;
        private System.Windows.Forms.Button uxRemoveButton;
        private System.Windows.Forms.Button uxEditButton;
        private System.Windows.Forms.DataGridView uxOutputValues;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxFiller;
    }
}
