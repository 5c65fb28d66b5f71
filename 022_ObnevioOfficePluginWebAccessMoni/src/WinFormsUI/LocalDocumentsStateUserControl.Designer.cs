namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    partial class LocalDocumentsStateUserControl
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
            this.components = new System.ComponentModel.Container();
            this.dataGridViewDocsStatus = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rowMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDocsStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewDocsStatus
            // 
            this.dataGridViewDocsStatus.AllowUserToAddRows = false;
            this.dataGridViewDocsStatus.AllowUserToDeleteRows = false;
            this.dataGridViewDocsStatus.AllowUserToResizeRows = false;
            this.dataGridViewDocsStatus.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewDocsStatus.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1});
            this.dataGridViewDocsStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewDocsStatus.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewDocsStatus.MultiSelect = false;
            this.dataGridViewDocsStatus.Name = "dataGridViewDocsStatus";
            this.dataGridViewDocsStatus.ReadOnly = true;
            this.dataGridViewDocsStatus.RowHeadersVisible = false;
            this.dataGridViewDocsStatus.RowHeadersWidth = 51;
            this.dataGridViewDocsStatus.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewDocsStatus.Size = new System.Drawing.Size(1159, 594);
            this.dataGridViewDocsStatus.TabIndex = 0;
            this.dataGridViewDocsStatus.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewDocsStatus_CellContentDoubleClick);
            this.dataGridViewDocsStatus.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewDocsStatus_CellMouseClick);
            this.dataGridViewDocsStatus.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridViewDocsStatus_KeyDown);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Column1";
            this.Column1.MinimumWidth = 6;
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Width = 125;
            // 
            // rowMenuStrip
            // 
            this.rowMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.rowMenuStrip.Name = "rowMenuStrip";
            this.rowMenuStrip.ShowImageMargin = false;
            this.rowMenuStrip.Size = new System.Drawing.Size(36, 4);
            // 
            // LocalDocumentsStateUserControl
            // 
            this.Controls.Add(this.dataGridViewDocsStatus);
            this.Name = "LocalDocumentsStateUserControl";
            this.Size = new System.Drawing.Size(1159, 594);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDocsStatus)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dataGridViewDocsStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.ContextMenuStrip rowMenuStrip;
    }
}
