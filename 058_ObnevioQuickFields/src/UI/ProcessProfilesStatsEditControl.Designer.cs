namespace Obnevio.QuickFields.UI
{
    partial class ProcessProfilesStatsEditControl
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
            System.Windows.Forms.Label uxPersonalProfilesLabel;
            System.Windows.Forms.Label uxPublicProfilesLabel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessProfilesStatsEditControl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.uxProcessProfilesPicture = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxPersonalProfilesCount = new System.Windows.Forms.Label();
            this.uxPersonalProfilesPicture = new System.Windows.Forms.PictureBox();
            this.uxPublicProfilesCount = new System.Windows.Forms.Label();
            this.uxPublicProfilesPicture = new System.Windows.Forms.PictureBox();
            uxPersonalProfilesLabel = new System.Windows.Forms.Label();
            uxPublicProfilesLabel = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxProcessProfilesPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxPersonalProfilesPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxPublicProfilesPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // uxPersonalProfilesLabel
            // 
            resources.ApplyResources(uxPersonalProfilesLabel, "uxPersonalProfilesLabel");
            uxPersonalProfilesLabel.Name = "uxPersonalProfilesLabel";
            // 
            // uxPublicProfilesLabel
            // 
            resources.ApplyResources(uxPublicProfilesLabel, "uxPublicProfilesLabel");
            uxPublicProfilesLabel.Name = "uxPublicProfilesLabel";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.uxProcessProfilesPicture);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.uxPersonalProfilesCount);
            this.panel1.Controls.Add(uxPersonalProfilesLabel);
            this.panel1.Controls.Add(this.uxPersonalProfilesPicture);
            this.panel1.Controls.Add(this.uxPublicProfilesCount);
            this.panel1.Controls.Add(uxPublicProfilesLabel);
            this.panel1.Controls.Add(this.uxPublicProfilesPicture);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Name = "label2";
            // 
            // uxProcessProfilesPicture
            // 
            resources.ApplyResources(this.uxProcessProfilesPicture, "uxProcessProfilesPicture");
            this.uxProcessProfilesPicture.Name = "uxProcessProfilesPicture";
            this.uxProcessProfilesPicture.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxPersonalProfilesCount
            // 
            resources.ApplyResources(this.uxPersonalProfilesCount, "uxPersonalProfilesCount");
            this.uxPersonalProfilesCount.Name = "uxPersonalProfilesCount";
            // 
            // uxPersonalProfilesPicture
            // 
            resources.ApplyResources(this.uxPersonalProfilesPicture, "uxPersonalProfilesPicture");
            this.uxPersonalProfilesPicture.Name = "uxPersonalProfilesPicture";
            this.uxPersonalProfilesPicture.TabStop = false;
            // 
            // uxPublicProfilesCount
            // 
            resources.ApplyResources(this.uxPublicProfilesCount, "uxPublicProfilesCount");
            this.uxPublicProfilesCount.Name = "uxPublicProfilesCount";
            // 
            // uxPublicProfilesPicture
            // 
            resources.ApplyResources(this.uxPublicProfilesPicture, "uxPublicProfilesPicture");
            this.uxPublicProfilesPicture.Name = "uxPublicProfilesPicture";
            this.uxPublicProfilesPicture.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "ProcessProfilesStatsEditControl";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxProcessProfilesPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxPersonalProfilesPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxPublicProfilesPicture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox uxProcessProfilesPicture;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label uxPersonalProfilesCount;
        private System.Windows.Forms.PictureBox uxPersonalProfilesPicture;
        private System.Windows.Forms.Label uxPublicProfilesCount;
        private System.Windows.Forms.PictureBox uxPublicProfilesPicture;
    }
}
