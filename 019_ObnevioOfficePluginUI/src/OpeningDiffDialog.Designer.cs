namespace Obnevio.OfficePlugin.UI
{
    partial class OpeningDiffDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpeningDiffDialog));
            this.lb_OpenDiffInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lb_OpenDiffInfo
            // 
            resources.ApplyResources(this.lb_OpenDiffInfo, "lb_OpenDiffInfo");
            this.lb_OpenDiffInfo.Name = "lb_OpenDiffInfo";
            // 
            // OpeningDiffDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lb_OpenDiffInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpeningDiffDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lb_OpenDiffInfo;
    }
}
