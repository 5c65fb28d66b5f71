namespace Obnevio.QuickFields.Wizards.Pages
{
    partial class SessionSettingsPage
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
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SessionSettingsPage));
            this.uxPermissionsTitle = new System.Windows.Forms.Label();
            this.uxSlideShowTitle = new System.Windows.Forms.Label();
            this.uxScheduleTitle = new System.Windows.Forms.Label();
            this.uxHeader = new Obnevio.UI.Wizard.Header();
            this.uxPermissionsButton = new System.Windows.Forms.Button();
            this.uxPermissionsDesc = new System.Windows.Forms.Label();
            this.uxSlideShowDesc = new System.Windows.Forms.Label();
            this.uxSlideShowButton = new System.Windows.Forms.Button();
            this.uxScheduleDesc = new System.Windows.Forms.Label();
            this.uxScheduleButton = new System.Windows.Forms.Button();
            this.uxGeneralButton = new System.Windows.Forms.Button();
            this.uxUnidentifiedButton = new System.Windows.Forms.Button();
            this.uxGeneralDesc = new System.Windows.Forms.Label();
            this.uxGeneralTitle = new System.Windows.Forms.Label();
            this.uxUnidentifiedDesc = new System.Windows.Forms.Label();
            this.uxUnidentifiedTitle = new System.Windows.Forms.Label();
            this.autoCenteringPanel1 = new Obnevio.UI.AutoCenteringPanel();
            this.autoCenteringPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxPermissionsTitle
            // 
            resources.ApplyResources(this.uxPermissionsTitle, "uxPermissionsTitle");
            this.uxPermissionsTitle.Name = "uxPermissionsTitle";
            // 
            // uxSlideShowTitle
            // 
            resources.ApplyResources(this.uxSlideShowTitle, "uxSlideShowTitle");
            this.uxSlideShowTitle.Name = "uxSlideShowTitle";
            // 
            // uxScheduleTitle
            // 
            resources.ApplyResources(this.uxScheduleTitle, "uxScheduleTitle");
            this.uxScheduleTitle.Name = "uxScheduleTitle";
            // 
            // uxHeader
            // 
            this.uxHeader.BackColor = System.Drawing.SystemColors.Control;
            this.uxHeader.CausesValidation = false;
            resources.ApplyResources(this.uxHeader, "uxHeader");
            this.uxHeader.Image = ((System.Drawing.Image)(resources.GetObject("uxHeader.Image")));
            this.uxHeader.Name = "uxHeader";
            this.uxHeader.RightToLeftLayout = false;
            this.uxHeader.TabStop = false;
            // 
            // uxPermissionsButton
            // 
            resources.ApplyResources(this.uxPermissionsButton, "uxPermissionsButton");
            this.uxPermissionsButton.Name = "uxPermissionsButton";
            this.uxPermissionsButton.UseVisualStyleBackColor = true;
            this.uxPermissionsButton.Click += new System.EventHandler(this.uxPermissionsButton_Click);
            // 
            // uxPermissionsDesc
            // 
            resources.ApplyResources(this.uxPermissionsDesc, "uxPermissionsDesc");
            this.uxPermissionsDesc.Name = "uxPermissionsDesc";
            // 
            // uxSlideShowDesc
            // 
            resources.ApplyResources(this.uxSlideShowDesc, "uxSlideShowDesc");
            this.uxSlideShowDesc.Name = "uxSlideShowDesc";
            // 
            // uxSlideShowButton
            // 
            resources.ApplyResources(this.uxSlideShowButton, "uxSlideShowButton");
            this.uxSlideShowButton.Name = "uxSlideShowButton";
            this.uxSlideShowButton.UseVisualStyleBackColor = true;
            this.uxSlideShowButton.Click += new System.EventHandler(this.uxSlideShowButton_Click);
            // 
            // uxScheduleDesc
            // 
            resources.ApplyResources(this.uxScheduleDesc, "uxScheduleDesc");
            this.uxScheduleDesc.Name = "uxScheduleDesc";
            // 
            // uxScheduleButton
            // 
            resources.ApplyResources(this.uxScheduleButton, "uxScheduleButton");
            this.uxScheduleButton.Name = "uxScheduleButton";
            this.uxScheduleButton.UseVisualStyleBackColor = true;
            this.uxScheduleButton.Click += new System.EventHandler(this.uxScheduleButton_Click);
            // 
            // uxGeneralButton
            // 
            resources.ApplyResources(this.uxGeneralButton, "uxGeneralButton");
            this.uxGeneralButton.Name = "uxGeneralButton";
            this.uxGeneralButton.UseVisualStyleBackColor = true;
            this.uxGeneralButton.Click += new System.EventHandler(this.uxGeneralButton_Click);
            // 
            // uxUnidentifiedButton
            // 
            resources.ApplyResources(this.uxUnidentifiedButton, "uxUnidentifiedButton");
            this.uxUnidentifiedButton.Name = "uxUnidentifiedButton";
            this.uxUnidentifiedButton.UseVisualStyleBackColor = true;
            this.uxUnidentifiedButton.Click += new System.EventHandler(this.uxUnidentifiedButton_Click);
            // 
            // uxGeneralDesc
            // 
            resources.ApplyResources(this.uxGeneralDesc, "uxGeneralDesc");
            this.uxGeneralDesc.Name = "uxGeneralDesc";
            // 
            // uxGeneralTitle
            // 
            resources.ApplyResources(this.uxGeneralTitle, "uxGeneralTitle");
            this.uxGeneralTitle.Name = "uxGeneralTitle";
            // 
            // uxUnidentifiedDesc
            // 
            resources.ApplyResources(this.uxUnidentifiedDesc, "uxUnidentifiedDesc");
            this.uxUnidentifiedDesc.Name = "uxUnidentifiedDesc";
            // 
            // uxUnidentifiedTitle
            // 
            resources.ApplyResources(this.uxUnidentifiedTitle, "uxUnidentifiedTitle");
            this.uxUnidentifiedTitle.Name = "uxUnidentifiedTitle";
            // 
            // autoCenteringPanel1
            // 
            resources.ApplyResources(this.autoCenteringPanel1, "autoCenteringPanel1");
            this.autoCenteringPanel1.Controls.Add(this.uxGeneralButton);
            this.autoCenteringPanel1.Controls.Add(this.uxUnidentifiedDesc);
            this.autoCenteringPanel1.Controls.Add(this.uxPermissionsButton);
            this.autoCenteringPanel1.Controls.Add(this.uxUnidentifiedTitle);
            this.autoCenteringPanel1.Controls.Add(this.uxPermissionsTitle);
            this.autoCenteringPanel1.Controls.Add(this.uxGeneralDesc);
            this.autoCenteringPanel1.Controls.Add(this.uxPermissionsDesc);
            this.autoCenteringPanel1.Controls.Add(this.uxGeneralTitle);
            this.autoCenteringPanel1.Controls.Add(this.uxSlideShowButton);
            this.autoCenteringPanel1.Controls.Add(this.uxUnidentifiedButton);
            this.autoCenteringPanel1.Controls.Add(this.uxSlideShowTitle);
            this.autoCenteringPanel1.Controls.Add(this.uxSlideShowDesc);
            this.autoCenteringPanel1.Controls.Add(this.uxScheduleDesc);
            this.autoCenteringPanel1.Controls.Add(this.uxScheduleButton);
            this.autoCenteringPanel1.Controls.Add(this.uxScheduleTitle);
            this.autoCenteringPanel1.IgnoreDockedSiblingControls = false;
            this.autoCenteringPanel1.Name = "autoCenteringPanel1";
            this.autoCenteringPanel1.RightToLeftLayout = false;
            // 
            // SessionSettingsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.autoCenteringPanel1);
            this.Controls.Add(this.uxHeader);
            this.Name = "SessionSettingsPage";
            this.autoCenteringPanel1.ResumeLayout(false);
            this.autoCenteringPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Obnevio.UI.Wizard.Header uxHeader;
        private System.Windows.Forms.Button uxPermissionsButton;
        private System.Windows.Forms.Label uxPermissionsDesc;
        private System.Windows.Forms.Label uxSlideShowDesc;
        private System.Windows.Forms.Button uxSlideShowButton;
        private System.Windows.Forms.Label uxScheduleDesc;
        private System.Windows.Forms.Button uxScheduleButton;
        private System.Windows.Forms.Label uxPermissionsTitle;
        private System.Windows.Forms.Label uxSlideShowTitle;
        private System.Windows.Forms.Label uxScheduleTitle;
        private System.Windows.Forms.Button uxGeneralButton;
        private System.Windows.Forms.Button uxUnidentifiedButton;
        private System.Windows.Forms.Label uxGeneralDesc;
        private System.Windows.Forms.Label uxGeneralTitle;
        private System.Windows.Forms.Label uxUnidentifiedDesc;
        private System.Windows.Forms.Label uxUnidentifiedTitle;
        private Obnevio.UI.AutoCenteringPanel autoCenteringPanel1;
    }
}
