namespace Obnevio.Project.Data.UI.Pages
{
    partial class ConfigureDataSourceIntroPage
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureDataSourceIntroPage));
            this.uxInfo = new Obnevio.UI.Wizard.InfoPage();
            this.label2 = new System.Windows.Forms.Label();
            this.uxStandardWizard = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.uxAdvanced = new System.Windows.Forms.RadioButton();
            this.uxClassicWizard = new System.Windows.Forms.RadioButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.uxInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxInfo
            // 
            this.uxInfo.BackColor = System.Drawing.SystemColors.Window;
            this.uxInfo.Controls.Add(this.uxClassicWizard);
            this.uxInfo.Controls.Add(this.uxAdvanced);
            this.uxInfo.Controls.Add(this.label3);
            this.uxInfo.Controls.Add(this.uxStandardWizard);
            resources.ApplyResources(this.uxInfo, "uxInfo");
            this.uxInfo.Image = ((System.Drawing.Image)(resources.GetObject("uxInfo.Image")));
            this.uxInfo.Name = "uxInfo";
            this.uxInfo.RightToLeftLayout = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Name = "label2";
            // 
            // uxStandardWizard
            // 
            resources.ApplyResources(this.uxStandardWizard, "uxStandardWizard");
            this.uxStandardWizard.BackColor = System.Drawing.SystemColors.Window;
            this.uxStandardWizard.Name = "uxStandardWizard";
            this.toolTip1.SetToolTip(this.uxStandardWizard, resources.GetString("uxStandardWizard.ToolTip"));
            this.uxStandardWizard.UseVisualStyleBackColor = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.SystemColors.Window;
            this.label3.Name = "label3";
            // 
            // uxAdvanced
            // 
            resources.ApplyResources(this.uxAdvanced, "uxAdvanced");
            this.uxAdvanced.BackColor = System.Drawing.SystemColors.Window;
            this.uxAdvanced.Name = "uxAdvanced";
            this.toolTip1.SetToolTip(this.uxAdvanced, resources.GetString("uxAdvanced.ToolTip"));
            this.uxAdvanced.UseVisualStyleBackColor = false;
            // 
            // uxClassicWizard
            // 
            resources.ApplyResources(this.uxClassicWizard, "uxClassicWizard");
            this.uxClassicWizard.BackColor = System.Drawing.SystemColors.Window;
            this.uxClassicWizard.Checked = true;
            this.uxClassicWizard.Name = "uxClassicWizard";
            this.uxClassicWizard.TabStop = true;
            this.toolTip1.SetToolTip(this.uxClassicWizard, resources.GetString("uxClassicWizard.ToolTip"));
            this.uxClassicWizard.UseVisualStyleBackColor = false;
            // 
            // ConfigureDataSourceIntroPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxInfo);
            this.Name = "ConfigureDataSourceIntroPage";
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.uxInfo.ResumeLayout(false);
            this.uxInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Obnevio.UI.Wizard.InfoPage uxInfo;
        private System.Windows.Forms.RadioButton uxClassicWizard;
        private System.Windows.Forms.RadioButton uxAdvanced;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton uxStandardWizard;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
