namespace Obnevio.Metadata.UI
{
    partial class MetadataDialog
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MetadataDialog));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxMetadataApplyAll = new System.Windows.Forms.CheckBox();
            this.uxMetadataContainer = new Obnevio.Metadata.UI.EditPanel.MetadataEditPanelContainer();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // uxMetadataApplyAll
            // 
            resources.ApplyResources(this.uxMetadataApplyAll, "uxMetadataApplyAll");
            this.uxMetadataApplyAll.Name = "uxMetadataApplyAll";
            this.uxMetadataApplyAll.UseVisualStyleBackColor = true;
            // 
            // uxMetadataContainer
            // 
            this.uxMetadataContainer.AllowVScroll = true;
            resources.ApplyResources(this.uxMetadataContainer, "uxMetadataContainer");
            this.uxMetadataContainer.BackColor = System.Drawing.SystemColors.ControlDark;
            this.uxMetadataContainer.Name = "uxMetadataContainer";
            this.uxMetadataContainer.SelectedProperty = null;
            this.uxMetadataContainer.ServiceProvider = null;
            this.uxMetadataContainer.Spacing = 0;
            this.uxMetadataContainer.Theme = null;
            // 
            // MetadataDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.uxOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxMetadataContainer);
            this.Controls.Add(this.uxMetadataApplyAll);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Icon = Obnevio.Metadata.UI.Properties.Resources.LF;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MetadataDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.CheckBox uxMetadataApplyAll;
        private EditPanel.MetadataEditPanelContainer uxMetadataContainer;
    }
}
