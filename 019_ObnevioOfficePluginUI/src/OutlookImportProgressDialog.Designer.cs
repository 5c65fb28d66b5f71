namespace Obnevio.OfficePlugin.UI
{
    partial class OutlookImportProgressDialog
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutlookImportProgressDialog));
            this.uxImportProgress = new System.Windows.Forms.ProgressBar();
            this.uxImportTitle = new System.Windows.Forms.Label();
            this.uxCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.uxProgressPanel = new Obnevio.Metadata.UI.RtlPanel();
            this.uxDocumentTitle = new System.Windows.Forms.Label();
            this.uxDocumentProgress = new System.Windows.Forms.ProgressBar();
            this.uxCancelPanel = new Obnevio.Metadata.UI.RtlPanel();
            this.uxReportPanel = new Obnevio.Metadata.UI.RtlPanel();
            this.uxReportTitle = new System.Windows.Forms.Label();
            this.uxReport = new System.Windows.Forms.TreeView();
            this.tableLayoutPanel1.SuspendLayout();
            this.uxProgressPanel.SuspendLayout();
            this.uxCancelPanel.SuspendLayout();
            this.uxReportPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxImportProgress
            // 
            this.uxImportProgress.ForeColor = System.Drawing.Color.YellowGreen;
            resources.ApplyResources(this.uxImportProgress, "uxImportProgress");
            this.uxImportProgress.Name = "uxImportProgress";
            // 
            // uxImportTitle
            // 
            resources.ApplyResources(this.uxImportTitle, "uxImportTitle");
            this.uxImportTitle.Name = "uxImportTitle";
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            this.uxCancel.Click += new System.EventHandler(this.uxCancel_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.uxProgressPanel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.uxCancelPanel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.uxReportPanel, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // uxProgressPanel
            // 
            this.uxProgressPanel.Controls.Add(this.uxDocumentTitle);
            this.uxProgressPanel.Controls.Add(this.uxDocumentProgress);
            this.uxProgressPanel.Controls.Add(this.uxImportProgress);
            this.uxProgressPanel.Controls.Add(this.uxImportTitle);
            resources.ApplyResources(this.uxProgressPanel, "uxProgressPanel");
            this.uxProgressPanel.Name = "uxProgressPanel";
            this.uxProgressPanel.RightToLeftLayout = false;
            // 
            // uxDocumentTitle
            // 
            resources.ApplyResources(this.uxDocumentTitle, "uxDocumentTitle");
            this.uxDocumentTitle.Name = "uxDocumentTitle";
            // 
            // uxDocumentProgress
            // 
            this.uxDocumentProgress.ForeColor = System.Drawing.Color.YellowGreen;
            resources.ApplyResources(this.uxDocumentProgress, "uxDocumentProgress");
            this.uxDocumentProgress.Name = "uxDocumentProgress";
            // 
            // uxCancelPanel
            // 
            this.uxCancelPanel.Controls.Add(this.uxCancel);
            resources.ApplyResources(this.uxCancelPanel, "uxCancelPanel");
            this.uxCancelPanel.Name = "uxCancelPanel";
            this.uxCancelPanel.RightToLeftLayout = false;
            // 
            // uxReportPanel
            // 
            resources.ApplyResources(this.uxReportPanel, "uxReportPanel");
            this.uxReportPanel.Controls.Add(this.uxReportTitle);
            this.uxReportPanel.Controls.Add(this.uxReport);
            this.uxReportPanel.Name = "uxReportPanel";
            this.uxReportPanel.RightToLeftLayout = false;
            // 
            // uxReportTitle
            // 
            resources.ApplyResources(this.uxReportTitle, "uxReportTitle");
            this.uxReportTitle.Name = "uxReportTitle";
            // 
            // uxReport
            // 
            resources.ApplyResources(this.uxReport, "uxReport");
            this.uxReport.BackColor = System.Drawing.SystemColors.Control;
            this.uxReport.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxReport.Name = "uxReport";
            this.uxReport.ShowNodeToolTips = true;
            this.uxReport.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.uxReport_NodeMouseClick);
            this.uxReport.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.uxReport_NodeMouseDoubleClick);
            // 
            // OutlookImportProgressDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OutlookImportProgressDialog";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.uxProgressPanel.ResumeLayout(false);
            this.uxProgressPanel.PerformLayout();
            this.uxCancelPanel.ResumeLayout(false);
            this.uxReportPanel.ResumeLayout(false);
            this.uxReportPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ProgressBar uxImportProgress;
        private System.Windows.Forms.Label uxImportTitle;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Obnevio.Metadata.UI.RtlPanel uxProgressPanel;
        private Obnevio.Metadata.UI.RtlPanel uxCancelPanel;
        private Obnevio.Metadata.UI.RtlPanel uxReportPanel;
        private System.Windows.Forms.Label uxDocumentTitle;
        private System.Windows.Forms.ProgressBar uxDocumentProgress;
        private System.Windows.Forms.TreeView uxReport;
        private System.Windows.Forms.Label uxReportTitle;
    }
}
