namespace Obnevio.Project.Data.UI
{
    partial class ReplaceParametersDialog
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReplaceParametersDialog));
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxParameters = new System.Windows.Forms.DataGridView();
            this.uxParameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.uxParameters)).BeginInit();
            this.SuspendLayout();
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxParameters
            // 
            this.uxParameters.AllowUserToAddRows = false;
            resources.ApplyResources(this.uxParameters, "uxParameters");
            this.uxParameters.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.uxParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxParameter,
            this.uxValue});
            this.uxParameters.MultiSelect = false;
            this.uxParameters.Name = "uxParameters";
            this.uxParameters.RowHeadersVisible = false;
            this.uxParameters.RowTemplate.DividerHeight = 1;
            this.uxParameters.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.uxParameters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            // 
            // uxParameter
            // 
            this.uxParameter.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.uxParameter.DividerWidth = 1;
            resources.ApplyResources(this.uxParameter, "uxParameter");
            this.uxParameter.Name = "uxParameter";
            this.uxParameter.ReadOnly = true;
            this.uxParameter.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // uxValue
            // 
            this.uxValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.uxValue, "uxValue");
            this.uxValue.Name = "uxValue";
            this.uxValue.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.uxValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClick);
            // 
            // ReplaceParametersDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxParameters);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReplaceParametersDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            ((System.ComponentModel.ISupportInitialize)(this.uxParameters)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.DataGridView uxParameters;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxParameter;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxValue;
    }
}
