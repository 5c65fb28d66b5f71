namespace Obnevio.QuickFields.Processes.Proxies
{
    partial class AutoOMRTokenValueEditControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoOMRTokenValueEditControl));
            this.uxNoGroupPanel = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.uxFalseValue = new Obnevio.UI.SelneDorBox();
            this.uxTrueValue = new Obnevio.UI.SelneDorBox();
            this.uxTokenValues = new System.Windows.Forms.DataGridView();
            this.tokens = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxGroupPanel = new System.Windows.Forms.Panel();
            this.uxNoGroupPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxTokenValues)).BeginInit();
            this.uxGroupPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxNoGroupPanel
            // 
            resources.ApplyResources(this.uxNoGroupPanel, "uxNoGroupPanel");
            this.uxNoGroupPanel.Controls.Add(this.label2);
            this.uxNoGroupPanel.Controls.Add(this.label1);
            this.uxNoGroupPanel.Controls.Add(this.uxFalseValue);
            this.uxNoGroupPanel.Controls.Add(this.uxTrueValue);
            this.uxNoGroupPanel.Name = "uxNoGroupPanel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxFalseValue
            // 
            resources.ApplyResources(this.uxFalseValue, "uxFalseValue");
            this.uxFalseValue.Name = "uxFalseValue";
            this.uxFalseValue.UseInternalContextMenu = true;
            this.uxFalseValue.Leave += new System.EventHandler(this.FalseValue_LostFocus);
            // 
            // uxTrueValue
            // 
            resources.ApplyResources(this.uxTrueValue, "uxTrueValue");
            this.uxTrueValue.Name = "uxTrueValue";
            this.uxTrueValue.UseInternalContextMenu = true;
            this.uxTrueValue.Leave += new System.EventHandler(this.TrueValue_LostFocus);
            // 
            // uxTokenValues
            // 
            this.uxTokenValues.AllowUserToAddRows = false;
            this.uxTokenValues.AllowUserToDeleteRows = false;
            this.uxTokenValues.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.uxTokenValues.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxTokenValues.ColumnHeadersVisible = false;
            this.uxTokenValues.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.tokens});
            this.uxTokenValues.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            resources.ApplyResources(this.uxTokenValues, "uxTokenValues");
            this.uxTokenValues.Name = "uxTokenValues";
            this.uxTokenValues.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.uxTokenValues.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.uxTokenValues.ShowEditingIcon = false;
            this.uxTokenValues.ShowRowErrors = false;
            this.uxTokenValues.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.uxTokenValues_CellEndEdit);
            // 
            // tokens
            // 
            this.tokens.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.tokens, "tokens");
            this.tokens.Name = "tokens";
            this.tokens.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // uxGroupPanel
            // 
            this.uxGroupPanel.Controls.Add(this.uxTokenValues);
            resources.ApplyResources(this.uxGroupPanel, "uxGroupPanel");
            this.uxGroupPanel.Name = "uxGroupPanel";
            // 
            // AutoOMRTokenValueEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxGroupPanel);
            this.Controls.Add(this.uxNoGroupPanel);
            this.Name = "AutoOMRTokenValueEditControl";
            this.uxNoGroupPanel.ResumeLayout(false);
            this.uxNoGroupPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxTokenValues)).EndInit();
            this.uxGroupPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel uxNoGroupPanel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private Obnevio.UI.SelneDorBox uxTrueValue;
        private Obnevio.UI.SelneDorBox uxFalseValue;
        private System.Windows.Forms.Panel uxGroupPanel;
        private System.Windows.Forms.DataGridView uxTokenValues;
        private System.Windows.Forms.DataGridViewTextBoxColumn tokens;
    }
}
