namespace Obnevio.UI
{
    partial class PrintPreview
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintPreview));
            this.uxPrintPreview = new System.Windows.Forms.PrintPreviewControl();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.uxPageNumber = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip1 = new ThemedToolStrip();
            this.uxPrint = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.uxPagesShown = new System.Windows.Forms.ToolStripDropDownButton();
            this.uxZoom = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.uxNextPage = new System.Windows.Forms.ToolStripButton();
            this.uxPrevPage = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.uxHelp = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxPrintPreview
            // 
            resources.ApplyResources(this.uxPrintPreview, "uxPrintPreview");
            this.uxPrintPreview.Name = "uxPrintPreview";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxPageNumber});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // uxPageNumber
            // 
            this.uxPageNumber.Name = "uxPageNumber";
            resources.ApplyResources(this.uxPageNumber, "uxPageNumber");
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxPrint,
            this.toolStripSeparator1,
            this.uxPagesShown,
            this.uxZoom,
            this.toolStripSeparator3,
            this.uxNextPage,
            this.uxPrevPage,
            this.toolStripSeparator2,
            this.uxHelp});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // uxPrint
            // 
            resources.ApplyResources(this.uxPrint, "uxPrint");
            this.uxPrint.Name = "uxPrint";
            this.uxPrint.Click += new System.EventHandler(this.uxPrint_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // uxPagesShown
            // 
            resources.ApplyResources(this.uxPagesShown, "uxPagesShown");
            this.uxPagesShown.Name = "uxPagesShown";
            // 
            // uxZoom
            // 
            this.uxZoom.DropDownWidth = 60;
            this.uxZoom.Name = "uxZoom";
            resources.ApplyResources(this.uxZoom, "uxZoom");
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // uxNextPage
            // 
            this.uxNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.uxNextPage, "uxNextPage");
            this.uxNextPage.Name = "uxNextPage";
            this.uxNextPage.Click += new System.EventHandler(this.uxNextPage_Click);
            // 
            // uxPrevPage
            // 
            this.uxPrevPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.uxPrevPage, "uxPrevPage");
            this.uxPrevPage.Name = "uxPrevPage";
            this.uxPrevPage.Click += new System.EventHandler(this.uxPrevPage_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // PrintPreview
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.uxPrintPreview);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintPreview";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PrintPreviewControl uxPrintPreview;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel uxPageNumber;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton uxPrint;
        private System.Windows.Forms.ToolStripButton uxPrevPage;
        private System.Windows.Forms.ToolStripButton uxNextPage;
        private System.Windows.Forms.ToolStripComboBox uxZoom;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton uxHelp;
        private System.Windows.Forms.ToolStripDropDownButton uxPagesShown;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    }
}
