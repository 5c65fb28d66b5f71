namespace Obnevio.QuickFields.Processes.Proxies
{
    partial class BatesTypeEditControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatesTypeEditControl));
            this.uxDocument = new System.Windows.Forms.RadioButton();
            this.uxPage = new System.Windows.Forms.RadioButton();
            this.uxReset = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // uxDocument
            // 
            resources.ApplyResources(this.uxDocument, "uxDocument");
            this.uxDocument.Name = "uxDocument";
            this.uxDocument.UseVisualStyleBackColor = true;
            this.uxDocument.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxPage
            // 
            resources.ApplyResources(this.uxPage, "uxPage");
            this.uxPage.Name = "uxPage";
            this.uxPage.UseVisualStyleBackColor = true;
            this.uxPage.CheckedChanged += new System.EventHandler(this.uxPage_CheckedChanged);
            // 
            // uxReset
            // 
            resources.ApplyResources(this.uxReset, "uxReset");
            this.uxReset.Name = "uxReset";
            this.uxReset.UseVisualStyleBackColor = true;
            this.uxReset.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // BatesTypeEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxReset);
            this.Controls.Add(this.uxPage);
            this.Controls.Add(this.uxDocument);
            this.Name = "BatesTypeEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton uxDocument;
        private System.Windows.Forms.RadioButton uxPage;
        private System.Windows.Forms.CheckBox uxReset;
    }
}
