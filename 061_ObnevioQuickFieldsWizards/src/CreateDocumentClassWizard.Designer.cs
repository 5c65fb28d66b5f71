namespace Obnevio.QuickFields.Wizards
{
    partial class CreateDocumentClassWizard
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateDocumentClassWizard));
            this.wizard1 = new Obnevio.UI.Wizard.Wizard();
            this.docClassWizardIntroPage1 = new Obnevio.QuickFields.Wizards.Pages.DocClassWizardIntroPage();
            this.docClassEndPage1 = new Obnevio.QuickFields.Wizards.Pages.DocClassEndPage();
            this.documentPage1 = new Obnevio.QuickFields.Wizards.Pages.DocumentPage();
            this.standardMetadataPage1 = new Obnevio.QuickFields.Wizards.Pages.StandardMetadataPage();
            this.sampleImagePage1 = new Obnevio.QuickFields.Wizards.Pages.SampleImagePage();
            this.obnevioPage1 = new Obnevio.QuickFields.Wizards.Pages.ObnevioPage();
            this.wizard1.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizard1
            // 
            resources.ApplyResources(this.wizard1, "wizard1");
            this.wizard1.Controls.Add(this.docClassWizardIntroPage1);
            this.wizard1.Controls.Add(this.docClassEndPage1);
            this.wizard1.Controls.Add(this.documentPage1);
            this.wizard1.Controls.Add(this.standardMetadataPage1);
            this.wizard1.Controls.Add(this.sampleImagePage1);
            this.wizard1.Controls.Add(this.obnevioPage1);
            this.wizard1.Name = "wizard1";
            this.wizard1.PageHeaderImage = null;
            this.wizard1.PageIndex = 0;
            this.wizard1.Pages.AddRange(new Obnevio.UI.Wizard.WizardPage[] {
            this.docClassWizardIntroPage1,
            this.obnevioPage1,
            this.sampleImagePage1,
            this.standardMetadataPage1,
            this.documentPage1,
            this.docClassEndPage1});
            this.wizard1.RightToLeftLayout = false;
            this.wizard1.ShowHelpButton = true;
            // 
            // docClassWizardIntroPage1
            // 
            resources.ApplyResources(this.docClassWizardIntroPage1, "docClassWizardIntroPage1");
            this.docClassWizardIntroPage1.DocumentClassName = "";
            this.docClassWizardIntroPage1.Image = null;
            this.docClassWizardIntroPage1.IsFinishPage = false;
            this.docClassWizardIntroPage1.Name = "docClassWizardIntroPage1";
            this.docClassWizardIntroPage1.NameValidationError = null;
            this.docClassWizardIntroPage1.NameValidationErrorVisible = false;
            this.docClassWizardIntroPage1.RightToLeftLayout = false;
            // 
            // docClassEndPage1
            // 
            resources.ApplyResources(this.docClassEndPage1, "docClassEndPage1");
            this.docClassEndPage1.Image = null;
            this.docClassEndPage1.IsFinishPage = true;
            this.docClassEndPage1.Name = "docClassEndPage1";
            this.docClassEndPage1.RightToLeftLayout = false;
            // 
            // documentPage1
            // 
            resources.ApplyResources(this.documentPage1, "documentPage1");
            this.documentPage1.DocumentName = "";
            this.documentPage1.FolderPath = "";
            this.documentPage1.Image = ((System.Drawing.Image)(resources.GetObject("documentPage1.Image")));
            this.documentPage1.IsFinishPage = false;
            this.documentPage1.Name = "documentPage1";
            this.documentPage1.RightToLeftLayout = false;
            // 
            // standardMetadataPage1
            // 
            resources.ApplyResources(this.standardMetadataPage1, "standardMetadataPage1");
            this.standardMetadataPage1.Image = ((System.Drawing.Image)(resources.GetObject("standardMetadataPage1.Image")));
            this.standardMetadataPage1.IsFinishPage = false;
            this.standardMetadataPage1.Name = "standardMetadataPage1";
            this.standardMetadataPage1.RightToLeftLayout = false;
            this.standardMetadataPage1.TagsVisible = false;
            // 
            // sampleImagePage1
            // 
            resources.ApplyResources(this.sampleImagePage1, "sampleImagePage1");
            this.sampleImagePage1.Image = ((System.Drawing.Image)(resources.GetObject("sampleImagePage1.Image")));
            this.sampleImagePage1.IsFinishPage = false;
            this.sampleImagePage1.Name = "sampleImagePage1";
            this.sampleImagePage1.RightToLeftLayout = false;
            // 
            // obnevioPage1
            // 
            this.obnevioPage1.ApplicationName = "Quick Fields";
            resources.ApplyResources(this.obnevioPage1, "obnevioPage1");
            this.obnevioPage1.HasBeenValidated = false;
            this.obnevioPage1.Image = ((System.Drawing.Image)(resources.GetObject("obnevioPage1.Image")));
            this.obnevioPage1.IsFinishPage = false;
            this.obnevioPage1.Name = "obnevioPage1";
            this.obnevioPage1.ProfileValidationType = typeof(Obnevio.QuickFields.Runtime.SessionConnectionProfile);
            this.obnevioPage1.RightToLeftLayout = false;
            // 
            // CreateDocumentClassWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizard1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateDocumentClassWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.wizard1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Obnevio.UI.Wizard.Wizard wizard1;
        private Obnevio.QuickFields.Wizards.Pages.DocClassWizardIntroPage docClassWizardIntroPage1;
        private Obnevio.QuickFields.Wizards.Pages.ObnevioPage obnevioPage1;
        private Obnevio.QuickFields.Wizards.Pages.StandardMetadataPage standardMetadataPage1;
        private Obnevio.QuickFields.Wizards.Pages.DocumentPage documentPage1;
        private Obnevio.QuickFields.Wizards.Pages.DocClassEndPage docClassEndPage1;
        private Obnevio.QuickFields.Wizards.Pages.SampleImagePage sampleImagePage1;
    }
}
