namespace Obnevio.Metadata.UI
{
    partial class VersionEditControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button uxStartVersion;
        private VersionHistoryControl uxVerHist;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VersionEditControl));
            this.uxStartVersion = new System.Windows.Forms.Button();
            this.uxVerHist = new VersionHistoryControl();
            this.SuspendLayout();
            // 
            // uxStartVersion
            // 
            resources.ApplyResources(this.uxStartVersion, "uxStartVersion");
            this.uxStartVersion.Name = "uxStartVersion";
            this.uxStartVersion.UseVisualStyleBackColor = true;
            this.uxStartVersion.Click += new System.EventHandler(this.uxStartVersion_Click);
            // 
            // uxVerHist
            // 
            resources.ApplyResources(this.uxVerHist, "uxVerHist");
            this.uxVerHist.Context = null;
            this.uxVerHist.IsValid = true;
            this.uxVerHist.Name = "uxVerHist";
            this.uxVerHist.Provider = null;
            this.uxVerHist.RightToLeftLayout = false;
            this.uxVerHist.Theme = null;
            this.uxVerHist.Value = null;
            this.uxVerHist.CategoryChanged += new System.EventHandler(this.uxVerHist_CategoryChanged);
            // 
            // VersionEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxStartVersion);
            this.Controls.Add(this.uxVerHist);
            this.MinimumSize = new System.Drawing.Size(521, 365);
            this.Name = "VersionEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
