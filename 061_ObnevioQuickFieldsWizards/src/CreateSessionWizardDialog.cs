/*
 * Hosts a fixed sequence of eleven wizard pages in a non-resizable dialog for creating a session.
 * InitializeComponent builds the Wizard control and its pages. The constructor then registers each
 * page with DordaRio and wires the Help button, and Dispose unregisters the same pages before
 * disposing components. Help requested either by the F1 key or by the wizard's Help button goes to
 * DordaRio.ShowHelp with the page currently shown.
 */
using Obnevio.BatchProcessor.UI;
using Obnevio.Project.Data.UI;
using Obnevio.QuickFields.Wizards.Pages;
using Obnevio.UI.Wizard;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Project;



namespace Obnevio.QuickFields.Wizards
{
  public class CreateSessionWizardDialog : System.Windows.Forms.Form
  {
    // Control Fields
    private Obnevio.UI.Wizard.Wizard wizard1;
    private Obnevio.QuickFields.Wizards.Pages.SessionWizardIntroPage sessionWizardIntroPage1;
    private Obnevio.QuickFields.Wizards.Pages.ScanningTypePage scanningTypePage1;
    private Obnevio.QuickFields.Wizards.Pages.ObnevioPage obnevioPage1;
    private Obnevio.QuickFields.Wizards.Pages.DocumentClassPage documentClassPage1;
    private Obnevio.QuickFields.Wizards.Pages.StandardMetadataPage standardMetadataPage1;
    private Obnevio.QuickFields.Wizards.Pages.DocumentPage documentPage1;
    private Obnevio.QuickFields.Wizards.Pages.SessionSettingsPage sessionSettingsPage1;
    private Obnevio.QuickFields.Wizards.Pages.SessionEndPage sessionEndPage1;
    private Obnevio.QuickFields.Wizards.Pages.SampleImagePage sampleImagePage1;
    private Obnevio.QuickFields.Wizards.Pages.EngineSetupPage engineSetupPage1;
    /// <summary>
    /// A second SessionEndPage instance: unlike sessionEndPage1, it is not marked as a finish page,
    /// and it sits last in the Pages order.
    /// </summary>
    private Obnevio.QuickFields.Wizards.Pages.SessionEndPage sessionEndPage2;

    /// <summary>
    /// Constructor.
    /// </summary>
    public CreateSessionWizardDialog()
    {
      // Required for Windows Form Designer support
      this.InitializeComponent();
      // Registration runs after InitializeComponent because the page fields are null until then.
      // Every page registered here is unregistered in Dispose, so adding or removing a page means
      // updating both lists.
      Obnevio.Project.DordaRio.RegisterControl(sessionWizardIntroPage1);
      Obnevio.Project.DordaRio.RegisterControl(sessionEndPage2);
      Obnevio.Project.DordaRio.RegisterControl(engineSetupPage1);
      Obnevio.Project.DordaRio.RegisterControl(sampleImagePage1);
      Obnevio.Project.DordaRio.RegisterControl(sessionEndPage1);
      Obnevio.Project.DordaRio.RegisterControl(sessionSettingsPage1);
      Obnevio.Project.DordaRio.RegisterControl(documentPage1);
      Obnevio.Project.DordaRio.RegisterControl(standardMetadataPage1);
      Obnevio.Project.DordaRio.RegisterControl(documentClassPage1);
      Obnevio.Project.DordaRio.RegisterControl(obnevioPage1);
      Obnevio.Project.DordaRio.RegisterControl(scanningTypePage1);
      this.wizard1.ShowPageHeaderImage = false;
      // Help button clicks and help requests such as F1 end in the same ShowHelp call for the page
      // currently shown.
      this.wizard1.HelpButtonClicked += HandleHelpButtonClicked;
    }

    /// <summary>
    /// The Wizard that is hosted in the dialog
    /// </summary>
    public Obnevio.UI.Wizard.Wizard Wizard
    {
      get { return wizard1; }
    }

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      // The wizard's current Page is passed, so the help shown follows whichever step the user is
      // on.
      Obnevio.Project.DordaRio.ShowHelp(this.wizard1.Page);
      // Marking the event handled stops the default Form help processing after the page help has
      // been shown.
      hevent.Handled = true;
    }

    private void HandleHelpButtonClicked(object sender, EventArgs e)
    {
      Obnevio.Project.DordaRio.ShowHelp(this.wizard1.Page);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Unregistration runs on every Dispose call, whether or not disposing is true, and before
      // base.Dispose releases the controls.
      Obnevio.Project.DordaRio.UnregisterControl(sessionWizardIntroPage1);
      Obnevio.Project.DordaRio.UnregisterControl(sessionEndPage2);
      Obnevio.Project.DordaRio.UnregisterControl(engineSetupPage1);
      Obnevio.Project.DordaRio.UnregisterControl(sampleImagePage1);
      Obnevio.Project.DordaRio.UnregisterControl(sessionEndPage1);
      Obnevio.Project.DordaRio.UnregisterControl(sessionSettingsPage1);
      Obnevio.Project.DordaRio.UnregisterControl(documentPage1);
      Obnevio.Project.DordaRio.UnregisterControl(standardMetadataPage1);
      Obnevio.Project.DordaRio.UnregisterControl(documentClassPage1);
      Obnevio.Project.DordaRio.UnregisterControl(obnevioPage1);
      Obnevio.Project.DordaRio.UnregisterControl(scanningTypePage1);
      if ( disposing )
      {
        if (this.components != null)
        {
          this.components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateSessionWizardDialog));
      this.wizard1 = new Obnevio.UI.Wizard.Wizard();
      this.sessionWizardIntroPage1 = new Obnevio.QuickFields.Wizards.Pages.SessionWizardIntroPage();
      this.scanningTypePage1 = new Obnevio.QuickFields.Wizards.Pages.ScanningTypePage();
      this.sessionEndPage2 = new Obnevio.QuickFields.Wizards.Pages.SessionEndPage();
      this.engineSetupPage1 = new Obnevio.QuickFields.Wizards.Pages.EngineSetupPage();
      this.sampleImagePage1 = new Obnevio.QuickFields.Wizards.Pages.SampleImagePage();
      this.sessionEndPage1 = new Obnevio.QuickFields.Wizards.Pages.SessionEndPage();
      this.sessionSettingsPage1 = new Obnevio.QuickFields.Wizards.Pages.SessionSettingsPage();
      this.documentPage1 = new Obnevio.QuickFields.Wizards.Pages.DocumentPage();
      this.standardMetadataPage1 = new Obnevio.QuickFields.Wizards.Pages.StandardMetadataPage();
      this.documentClassPage1 = new Obnevio.QuickFields.Wizards.Pages.DocumentClassPage();
      this.obnevioPage1 = new Obnevio.QuickFields.Wizards.Pages.ObnevioPage();
      this.wizard1.SuspendLayout();
      this.SuspendLayout();
      //
      // wizard1
      //
      resources.ApplyResources(this.wizard1, "wizard1");
      this.wizard1.Controls.Add(this.sessionWizardIntroPage1);
      this.wizard1.Controls.Add(this.sessionEndPage2);
      this.wizard1.Controls.Add(this.engineSetupPage1);
      this.wizard1.Controls.Add(this.sampleImagePage1);
      this.wizard1.Controls.Add(this.sessionEndPage1);
      this.wizard1.Controls.Add(this.sessionSettingsPage1);
      this.wizard1.Controls.Add(this.documentPage1);
      this.wizard1.Controls.Add(this.standardMetadataPage1);
      this.wizard1.Controls.Add(this.documentClassPage1);
      this.wizard1.Controls.Add(this.obnevioPage1);
      this.wizard1.Controls.Add(this.scanningTypePage1);
      this.wizard1.Name = "wizard1";
      this.wizard1.PageHeaderImage = null;
      this.wizard1.PageIndex = 0;
      this.wizard1.Pages.AddRange(new Obnevio.UI.Wizard.WizardPage[] {
            this.sessionWizardIntroPage1,
            this.scanningTypePage1,
            this.obnevioPage1,
            this.documentClassPage1,
            this.standardMetadataPage1,
            this.documentPage1,
            this.sessionSettingsPage1,
            this.sessionEndPage1,
            this.sampleImagePage1,
            this.engineSetupPage1,
            this.sessionEndPage2});
      this.wizard1.RightToLeftLayout = false;
      this.wizard1.ShowHelpButton = true;
      //
      // sessionWizardIntroPage1
      //
      resources.ApplyResources(this.sessionWizardIntroPage1, "sessionWizardIntroPage1");
      this.sessionWizardIntroPage1.Image = null;
      this.sessionWizardIntroPage1.IsFinishPage = false;
      this.sessionWizardIntroPage1.Name = "sessionWizardIntroPage1";
      this.sessionWizardIntroPage1.RightToLeftLayout = false;
      this.sessionWizardIntroPage1.SessionName = "";
      //
      // scanningTypePage1
      //
      resources.ApplyResources(this.scanningTypePage1, "scanningTypePage1");
      this.scanningTypePage1.Image = ((System.Drawing.Image)(resources.GetObject("scanningTypePage1.Image")));
      this.scanningTypePage1.IsFinishPage = false;
      this.scanningTypePage1.Name = "scanningTypePage1";
      this.scanningTypePage1.RightToLeftLayout = false;
      this.scanningTypePage1.SelectedEngineType = null;
      //
      // sessionEndPage2
      //
      resources.ApplyResources(this.sessionEndPage2, "sessionEndPage2");
      this.sessionEndPage2.Image = null;
      this.sessionEndPage2.IsFinishPage = false;
      this.sessionEndPage2.Name = "sessionEndPage2";
      this.sessionEndPage2.RightToLeftLayout = false;
      //
      // engineSetupPage1
      //
      resources.ApplyResources(this.engineSetupPage1, "engineSetupPage1");
      this.engineSetupPage1.Image = ((System.Drawing.Image)(resources.GetObject("engineSetupPage1.Image")));
      this.engineSetupPage1.IsFinishPage = false;
      this.engineSetupPage1.Name = "engineSetupPage1";
      this.engineSetupPage1.RightToLeftLayout = false;
      //
      // sampleImagePage1
      //
      resources.ApplyResources(this.sampleImagePage1, "sampleImagePage1");
      this.sampleImagePage1.Image = ((System.Drawing.Image)(resources.GetObject("sampleImagePage1.Image")));
      this.sampleImagePage1.IsFinishPage = false;
      this.sampleImagePage1.Name = "sampleImagePage1";
      this.sampleImagePage1.RightToLeftLayout = false;
      //
      // sessionEndPage1
      //
      resources.ApplyResources(this.sessionEndPage1, "sessionEndPage1");
      this.sessionEndPage1.Image = null;
      this.sessionEndPage1.IsFinishPage = true;
      this.sessionEndPage1.Name = "sessionEndPage1";
      this.sessionEndPage1.RightToLeftLayout = false;
      //
      // sessionSettingsPage1
      //
      resources.ApplyResources(this.sessionSettingsPage1, "sessionSettingsPage1");
      this.sessionSettingsPage1.Image = ((System.Drawing.Image)(resources.GetObject("sessionSettingsPage1.Image")));
      this.sessionSettingsPage1.IsFinishPage = false;
      this.sessionSettingsPage1.Name = "sessionSettingsPage1";
      this.sessionSettingsPage1.RightToLeftLayout = false;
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
      // documentClassPage1
      //
      resources.ApplyResources(this.documentClassPage1, "documentClassPage1");
      this.documentClassPage1.DocumentClassName = "";
      this.documentClassPage1.DocumentLength = 0;
      this.documentClassPage1.Image = null;
      this.documentClassPage1.IsFinishPage = false;
      this.documentClassPage1.Name = "documentClassPage1";
      this.documentClassPage1.RightToLeftLayout = false;
      this.documentClassPage1.ShowDocumentLength = false;
      this.documentClassPage1.UseEndPageIdentification = false;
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
      // $this
      //
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.wizard1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CreateSessionWizardDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.wizard1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
