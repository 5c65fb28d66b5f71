namespace Obnevio.Metadata.UI
{
    partial class DataFieldEditor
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataFieldEditor));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle20 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle22 = new System.Windows.Forms.DataGridViewCellStyle();
            this.uxOk = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Byte0 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ByteA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ByteB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ByteC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ByteD = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ByteE = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ByteF = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxClear = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // uxOk
            // 
            resources.ApplyResources(this.uxOk, "uxOk");
            this.uxOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOk.Name = "uxOk";
            this.uxOk.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle20.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle20.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle20.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle20.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle20.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle20.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle20.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle20;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Byte0,
            this.Byte1,
            this.Byte2,
            this.Byte3,
            this.Byte4,
            this.Byte5,
            this.Byte6,
            this.Byte7,
            this.Byte8,
            this.Byte9,
            this.ByteA,
            this.ByteB,
            this.ByteC,
            this.ByteD,
            this.ByteE,
            this.ByteF});
            dataGridViewCellStyle21.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle21.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle21.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle21.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle21.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle21.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle21.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle21;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle22.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle22.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle22.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle22.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle22.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle22.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle22.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle22;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dataGridView1.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.ValidateCell);
            // 
            // Byte0
            // 
            resources.ApplyResources(this.Byte0, "Byte0");
            this.Byte0.Name = "Byte0";
            this.Byte0.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte1
            // 
            resources.ApplyResources(this.Byte1, "Byte1");
            this.Byte1.Name = "Byte1";
            this.Byte1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte2
            // 
            resources.ApplyResources(this.Byte2, "Byte2");
            this.Byte2.Name = "Byte2";
            this.Byte2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte3
            // 
            resources.ApplyResources(this.Byte3, "Byte3");
            this.Byte3.Name = "Byte3";
            this.Byte3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte4
            // 
            resources.ApplyResources(this.Byte4, "Byte4");
            this.Byte4.Name = "Byte4";
            this.Byte4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte5
            // 
            resources.ApplyResources(this.Byte5, "Byte5");
            this.Byte5.Name = "Byte5";
            this.Byte5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte6
            // 
            resources.ApplyResources(this.Byte6, "Byte6");
            this.Byte6.Name = "Byte6";
            this.Byte6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte7
            // 
            resources.ApplyResources(this.Byte7, "Byte7");
            this.Byte7.Name = "Byte7";
            this.Byte7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte8
            // 
            resources.ApplyResources(this.Byte8, "Byte8");
            this.Byte8.Name = "Byte8";
            this.Byte8.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte9
            // 
            resources.ApplyResources(this.Byte9, "Byte9");
            this.Byte9.Name = "Byte9";
            this.Byte9.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ByteA
            // 
            resources.ApplyResources(this.ByteA, "ByteA");
            this.ByteA.Name = "ByteA";
            this.ByteA.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ByteB
            // 
            resources.ApplyResources(this.ByteB, "ByteB");
            this.ByteB.Name = "ByteB";
            this.ByteB.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ByteC
            // 
            resources.ApplyResources(this.ByteC, "ByteC");
            this.ByteC.Name = "ByteC";
            this.ByteC.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ByteD
            // 
            resources.ApplyResources(this.ByteD, "ByteD");
            this.ByteD.Name = "ByteD";
            this.ByteD.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ByteE
            // 
            resources.ApplyResources(this.ByteE, "ByteE");
            this.ByteE.Name = "ByteE";
            this.ByteE.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ByteF
            // 
            resources.ApplyResources(this.ByteF, "ByteF");
            this.ByteF.Name = "ByteF";
            this.ByteF.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // uxClear
            // 
            resources.ApplyResources(this.uxClear, "uxClear");
            this.uxClear.Name = "uxClear";
            this.uxClear.UseVisualStyleBackColor = true;
            this.uxClear.Click += new System.EventHandler(this.uxClear_Click);
            // 
            // DataFieldEditor
            // 
            this.AcceptButton = this.uxOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxClear);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataFieldEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button uxOk;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button uxClear;
        private System.Windows.Forms.DataGridViewTextBoxColumn Byte0;
        private System.Windows.Forms.DataGridViewTextBoxColumn Byte1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Byte2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Byte3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Byte4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Byte5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Byte6;
        private System.Windows.Forms.DataGridViewTextBoxColumn Byte7;
        private System.Windows.Forms.DataGridViewTextBoxColumn Byte8;
        private System.Windows.Forms.DataGridViewTextBoxColumn Byte9;
        private System.Windows.Forms.DataGridViewTextBoxColumn ByteA;
        private System.Windows.Forms.DataGridViewTextBoxColumn ByteB;
        private System.Windows.Forms.DataGridViewTextBoxColumn ByteC;
        private System.Windows.Forms.DataGridViewTextBoxColumn ByteD;
        private System.Windows.Forms.DataGridViewTextBoxColumn ByteE;
        private System.Windows.Forms.DataGridViewTextBoxColumn ByteF;


    }
}
