namespace Obnevio.QuickFields.Processes.Revision.UI
{
    partial class GeneralInfoEditControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralInfoEditControl));
            this.uxNameLabel = new System.Windows.Forms.Label();
            this.uxDescriptionLabel = new System.Windows.Forms.Label();
            this.uxName = new Obnevio.UI.SelneDorBox();
            this.uxDescription = new Obnevio.UI.SelneDorBox();
            this.SuspendLayout();
            // 
            // uxNameLabel
            // 
            resources.ApplyResources(this.uxNameLabel, "uxNameLabel");
            this.uxNameLabel.AutoEllipsis = true;
            this.uxNameLabel.Name = "uxNameLabel";
            // 
            // uxDescriptionLabel
            // 
            resources.ApplyResources(this.uxDescriptionLabel, "uxDescriptionLabel");
            this.uxDescriptionLabel.AutoEllipsis = true;
            this.uxDescriptionLabel.Name = "uxDescriptionLabel";
            // 
            // uxName
            // 
            resources.ApplyResources(this.uxName, "uxName");
            this.uxName.Name = "uxName";
            this.uxName.UseInternalContextMenu = true;
            // 
            // uxDescription
            // 
            resources.ApplyResources(this.uxDescription, "uxDescription");
            this.uxDescription.Name = "uxDescription";
            this.uxDescription.UseInternalContextMenu = true;
            // 
            // GeneralInfoEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxDescription);
            this.Controls.Add(this.uxName);
            this.Controls.Add(this.uxDescriptionLabel);
            this.Controls.Add(this.uxNameLabel);
            this.Name = "GeneralInfoEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label uxNameLabel;
        private System.Windows.Forms.Label uxDescriptionLabel;
        private Obnevio.UI.SelneDorBox uxName;
        private Obnevio.UI.SelneDorBox uxDescription;
    }
}
