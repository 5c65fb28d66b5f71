namespace Obnevio.Metadata.UI
{
    partial class VersionDetailEditControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VersionDetailEditControl));
            this.uxLabelTitle = new System.Windows.Forms.Label();
            this.uxLabelValue = new Obnevio.Metadata.UI.LfHintTextBox();
            this.uxCommentTitle = new System.Windows.Forms.Label();
            this.uxCommentValue = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // uxLabelTitle
            // 
            resources.ApplyResources(this.uxLabelTitle, "uxLabelTitle");
            this.uxLabelTitle.Name = "uxLabelTitle";
            // 
            // uxLabelValue
            // 
            resources.ApplyResources(this.uxLabelValue, "uxLabelValue");
            this.uxLabelValue.ForeColor = System.Drawing.Color.Gray;
            this.uxLabelValue.HintText = "Use semicolons (;) to separate labels.";
            this.uxLabelValue.Name = "uxLabelValue";
            this.uxLabelValue.UseInternalContextMenu = true;
            // 
            // uxCommentTitle
            // 
            resources.ApplyResources(this.uxCommentTitle, "uxCommentTitle");
            this.uxCommentTitle.Name = "uxCommentTitle";
            // 
            // uxCommentValue
            // 
            resources.ApplyResources(this.uxCommentValue, "uxCommentValue");
            this.uxCommentValue.Name = "uxCommentValue";
            // 
            // VersionDetailEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxLabelTitle);
            this.Controls.Add(this.uxCommentTitle);
            this.Controls.Add(this.uxCommentValue);
            this.Controls.Add(this.uxLabelValue);
            this.Name = "VersionDetailEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label uxLabelTitle;
        private Obnevio.Metadata.UI.LfHintTextBox uxLabelValue;
        private System.Windows.Forms.Label uxCommentTitle;
        private System.Windows.Forms.TextBox uxCommentValue;
    }
}
