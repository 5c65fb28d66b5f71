using System;
using System.Collections.Generic;
using System.ComponentModel;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.Wizards.Pages;
using Obnevio.UI.Wizard;
using static Obnevio.UI.ComboBoxEx;

namespace Obnevio.QuickFields.Wizards
{
    /// <summary>
    /// Drives the new session wizard over the session the session factory created: its name, its
    /// capture engine, one document class with its repository connection, metadata and document
    /// location, the session settings and, when an engine is set, the sample images and the
    /// engine's setup. Finish writes all of it into the session; Cancel leaves it untouched.
    /// </summary>
    internal class CreateSessionWizardDriver
    {
        private Wizard wizard;
        private WizardResult result;
        private QFSession session;
        private QF8DocumentClass docClass;
        private SessionConnectionProfile profile;

        private SessionWizardIntroPage introPage;
        private ScanningTypePage scanningTypePage;
        private ObnevioPage obnevioPage;
        private DocumentClassPage documentClassPage;
        private StandardMetadataPage metadataPage;
        private DocumentPage documentPage;
        private SessionSettingsPage settingsPage;
        private SampleImagePage sampleImagePage;
        private EngineSetupPage engineSetupPage;
        private readonly List<SessionEndPage> endPages = new List<SessionEndPage>();

        /// <summary>
        /// Fires when the wizard is finished or cancelled.
        /// </summary>
        public event EventHandler EndWizard;

        public WizardResult Result
        {
            get { return result; }
            set { result = value; }
        }

        public void Initialize(ItemCreationWizardData data, Wizard wizard)
        {
            this.wizard = wizard;
            // The factory must have created a QFSession; anything else throws.
            this.session = data.CreatedItem as QFSession;
            if (this.session == null)
            {
                throw ER.NewInvalidOperationException(ER.InvalidSessionWizard, new object[] { this.GetType(), typeof(QFSession) });
            }
            // Pages are matched by type, and a later page of the same type replaces an earlier
            // one; end pages are all kept. Every page type must be present, and at least one end
            // page.
            foreach (WizardPage page in wizard.Pages)
            {
                FindPage(page);
            }

            // The document class is edited by the pages but added to the session only on Finish,
            // so Cancel leaves the session without it.
            this.docClass = (QF8DocumentClass)BPManager.Instance.SessionFactory.CreateDocumentClass(typeof(QF8DocumentClass));
            this.docClass.Name = DocumentClassDesigner.GetDefaultName();
            this.docClass.DocumentProperties.DocumentName = Resources.DefaultDocumentName;
            this.docClass.DocumentProperties.FolderPath = "\\";
            // This is the class's own profile object, so pages that fill it change the document
            // class directly.
            this.profile = this.docClass.Profile;

            this.introPage.SessionName = this.session.Name;
            this.introPage.SessionNameChanged += delegate { this.wizard.NextEnabled = !String.IsNullOrEmpty(this.introPage.SessionName); };
            this.scanningTypePage.ShowFromNext += delegate { this.scanningTypePage.Initialize(this.session.EngineManager); };
            this.scanningTypePage.CloseFromNext += HandleScanningTypePageCloseFromNext;
            this.obnevioPage.ApplicationName = BPManager.Instance.ApplicationName;
            this.obnevioPage.SetConnectionProfile(this.profile);
            this.obnevioPage.ShowFromNext += delegate { this.obnevioPage.SetSelection(); };
            this.obnevioPage.CloseFromNext += delegate { this.obnevioPage.GetConnectionProfile(this.profile); };
            // A new validation clears the metadata page's lists, so templates and volumes reload
            // from the connected repository.
            this.obnevioPage.HasBeenValidatedChanged += delegate { this.metadataPage.ResetList(); };
            this.documentClassPage.DocumentClassName = this.docClass.Name;
            this.documentClassPage.DocClassNameChanged += delegate
            {
                string error;
                this.wizard.NextEnabled = DocumentClassDesigner.ValidateName(this.documentClassPage.DocumentClassName, out error);
            };
            this.documentClassPage.CloseFromNext += HandleDocumentClassPageCloseFromNext;
            this.metadataPage.ShowFromNext += delegate
            {
                this.metadataPage.SelectedTemplate = this.docClass.DocumentProperties.Template;
                this.metadataPage.SelectedVolume = this.docClass.DocumentProperties.Volume;
            };
            this.metadataPage.RequestTemplateList += HandleMetadataPageRequestTemplateList;
            this.metadataPage.RequestVolumeList += HandleMetadataPageRequestVolumeList;
            this.metadataPage.CloseFromNext += HandleMetadataPageClosed;
            // Both directions store the template and volume, so going Back keeps the choice.
            this.metadataPage.CloseFromBack += HandleMetadataPageClosed;
            this.documentPage.DocumentName = this.docClass.DocumentProperties.DocumentName;
            this.documentPage.FolderPath = this.docClass.DocumentProperties.FolderPath;
            this.documentPage.DocumentNameChanged += HandleDocumentPageChanged;
            this.documentPage.FolderPathChanged += HandleDocumentPageChanged;
            this.documentPage.CloseFromNext += HandleDocumentPageClosed;
            this.documentPage.CloseFromBack += HandleDocumentPageClosed;
            this.settingsPage.SessionSettings = this.session.GeneralSettings;
            this.settingsPage.SecuritySettings = this.session.SecuritySettings;
            this.settingsPage.UnidentifiedDocumentsSettings = this.session.UnidentifiedDocumentsSettings;
            this.settingsPage.SlideShowSettings = this.session.SlideShowSettings;
            this.settingsPage.ScheduleSettings = this.session.ScheduleSettings;
            this.settingsPage.ConnectionProfile = this.profile;
            this.settingsPage.CloseFromNext += HandleSettingsPageCloseFromNext;
            this.sampleImagePage.ShowFromNext += delegate
            {
                this.sampleImagePage.Initialize(this.docClass);
                this.wizard.NextEnabled = this.sampleImagePage.IsValid;
            };
            this.sampleImagePage.IsValidChanged += delegate { this.wizard.NextEnabled = this.sampleImagePage.IsValid; };
            this.sampleImagePage.CloseFromNext += delegate { this.sampleImagePage.ApplyChanges(this.docClass); };
            this.sampleImagePage.CloseFromBack += HandleSampleImagePageCloseFromBack;
            this.engineSetupPage.ShowFromNext += delegate { this.engineSetupPage.Engine = this.session.EngineManager.CurrentEngine; };
            foreach (SessionEndPage endPage in this.endPages)
            {
                // Each handler captures its own page through this copy, not the shared loop
                // variable.
                SessionEndPage page = endPage;
                page.ShowFromNext += delegate
                {
                    // The summary is built each time the page is shown, so it reflects the latest
                    // choices.
                    page.SetSettings(GenerateSettings());
                    page.IsFinishPage = true;
                };
            }

            this.wizard.Finish += HandleWizardFinished;
            this.wizard.CloseFromCancel += HandleCloseFromCancel;
            this.wizard.NextTo(this.introPage);
            this.wizard.NextEnabled = !String.IsNullOrEmpty(this.introPage.SessionName);
        }

        private void FindPage(WizardPage page)
        {
            if (page is SessionWizardIntroPage) this.introPage = (SessionWizardIntroPage)page;
            else if (page is ScanningTypePage) this.scanningTypePage = (ScanningTypePage)page;
            else if (page is ObnevioPage) this.obnevioPage = (ObnevioPage)page;
            else if (page is DocumentClassPage) this.documentClassPage = (DocumentClassPage)page;
            else if (page is StandardMetadataPage) this.metadataPage = (StandardMetadataPage)page;
            else if (page is DocumentPage) this.documentPage = (DocumentPage)page;
            else if (page is SessionSettingsPage) this.settingsPage = (SessionSettingsPage)page;
            else if (page is SampleImagePage) this.sampleImagePage = (SampleImagePage)page;
            else if (page is EngineSetupPage) this.engineSetupPage = (EngineSetupPage)page;
            else if (page is SessionEndPage) this.endPages.Add((SessionEndPage)page);
        }

        private void HandleScanningTypePageCloseFromNext(object sender, PageEventArgs e)
        {
            Type engineType = this.scanningTypePage.SelectedEngineType;
            EngineProxy current = this.session.EngineManager.CurrentEngine;
            // The engine is replaced only when the picked type differs from the type of the
            // current engine; with no engine, any picked type is set.
            if (engineType != null && (current == null || this.session.EngineManager.GetEngineTypeFromName(current.Name) != engineType))
            {
                this.session.EngineManager.ChangeEngine(engineType);
            }
        }

        private void HandleDocumentClassPageCloseFromNext(object sender, PageEventArgs e)
        {
            this.docClass.Name = this.documentClassPage.DocumentClassName;
            this.docClass.DocumentLength = this.documentClassPage.DocumentLength;
            this.docClass.EndIdentifications.Enabled = this.documentClassPage.UseEndPageIdentification;
            // The connection profile is named after the document class.
            this.profile.ProfileName = this.docClass.Name;
        }

        private void HandleMetadataPageRequestTemplateList(object sender, DelayLoadEventArgs e)
        {
            ISupportConnections connectDocClass = this.docClass as ISupportConnections;
            List<TemplateProperties> templates = new List<TemplateProperties>(connectDocClass.Repository.GetAllTemplates(true));
            // The empty first entry stands for no template.
            templates.Insert(0, new TemplateProperties());
            e.AddRange(templates.ToArray());
            this.documentPage.ClearTokens();
        }

        private void HandleMetadataPageRequestVolumeList(object sender, DelayLoadEventArgs e)
        {
            ISupportConnections connectDocClass = this.docClass as ISupportConnections;
            List<VolumeProperties> volumes = new List<VolumeProperties>(connectDocClass.Repository.GetWriteableVolumes(true));
            // As with templates, the empty first entry stands for no volume.
            volumes.Insert(0, new VolumeProperties());
            e.AddRange(volumes.ToArray());
        }

        private void HandleMetadataPageClosed(object sender, PageEventArgs e)
        {
            QFDocumentProperties properties = this.docClass.DocumentProperties;
            properties.Template = this.metadataPage.SelectedTemplate;
            properties.Volume = this.metadataPage.SelectedVolume;
        }

        private void HandleDocumentPageChanged(object sender, EventArgs e)
        {
            string error;
            // Next needs a non-empty folder path and a valid document name.
            this.wizard.NextEnabled = !String.IsNullOrEmpty(this.documentPage.FolderPath) && Document.ValidateName(this.documentPage.DocumentName, out error);
        }

        private void HandleDocumentPageClosed(object sender, PageEventArgs e)
        {
            this.docClass.DocumentProperties.DocumentName = this.documentPage.DocumentName;
            this.docClass.DocumentProperties.FolderPath = this.documentPage.FolderPath;
        }

        private void HandleSettingsPageCloseFromNext(object sender, PageEventArgs e)
        {
            // The sample images and the engine setup follow only when the session has an engine;
            // otherwise the first end page finishes the wizard.
            if (this.session.EngineManager.CurrentEngine != null)
            {
                // Setting e.Page overrides the page that Next goes to.
                e.Page = this.sampleImagePage;
            }
            else
            {
                // At least one end page must exist here.
                e.Page = this.endPages[0];
            }
        }

        private void HandleSampleImagePageCloseFromBack(object sender, PageEventArgs e)
        {
            // Back keeps the sample images as Next does, then returns straight to the settings
            // page that Next came from.
            this.sampleImagePage.ApplyChanges(this.docClass);
            e.Page = this.settingsPage;
        }

        private Dictionary<string, string> GenerateSettings()
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            settings.Add(Resources.Session, this.introPage.SessionName);
            // Dictionary.Add throws on a repeated key, so these resource strings must differ. A
            // null value is shown as empty.
            settings.Add(Resources.CaptureEngine, this.session.EngineManager.CurrentEngineName ?? string.Empty);
            settings.Add(Resources.DocumentClass, this.docClass.Name);
            settings.Add(Resources.Repository, this.profile.Repository ?? string.Empty);
            // An empty user name is shown as Windows authentication.
            settings.Add(Resources.User, String.IsNullOrEmpty(this.profile.User) ? Resources.WindowsAuth : this.profile.User);
            QFDocumentProperties properties = this.docClass.DocumentProperties;
            settings.Add(Resources.Template, Convert.ToString(properties.Template));
            settings.Add(Resources.Volume, Convert.ToString(properties.Volume));
            settings.Add(Resources.DocumentName, properties.DocumentName);
            settings.Add(Resources.FolderPath, properties.FolderPath);
            return settings;
        }

        private void HandleWizardFinished(object sender, CancelEventArgs e)
        {
            this.session.Name = this.introPage.SessionName;
            // A setting the page returns as null leaves the session's own value.
            if (this.settingsPage.SessionSettings != null) this.session.GeneralSettings = this.settingsPage.SessionSettings;
            if (this.settingsPage.SecuritySettings != null) this.session.SecuritySettings = this.settingsPage.SecuritySettings;
            if (this.settingsPage.UnidentifiedDocumentsSettings != null) this.session.UnidentifiedDocumentsSettings = this.settingsPage.UnidentifiedDocumentsSettings;
            if (this.settingsPage.SlideShowSettings != null) this.session.SlideShowSettings = this.settingsPage.SlideShowSettings;
            if (this.settingsPage.ScheduleSettings != null) this.session.ScheduleSettings = this.settingsPage.ScheduleSettings;

            ISupportConnections connectDocClass = this.docClass as ISupportConnections;
            QFDocumentProperties properties = this.docClass.DocumentProperties;
            // Unless the empty no-template entry is chosen, the template is fetched again with its
            // fields before the class is stored; the tag definitions are loaded afresh too.
            if (properties.Template != null && !properties.Template.IsEmptyTemplate)
            {
                properties.Template = connectDocClass.Repository.GetTemplateWithFields(properties.Template, true);
            }
            properties.Tags.Definitions = new List<TagProperties>(connectDocClass.Repository.GetTags(true));
            // The class is added last, once its properties are complete.
            this.session.ClassManager.Add(this.docClass);

            this.Result = WizardResult.Finish;
            OnEndWizard();
        }

        private void HandleCloseFromCancel(object sender, CancelEventArgs e)
        {
            this.Result = WizardResult.Cancel;
            OnEndWizard();
        }

        private void OnEndWizard()
        {
            if (EndWizard != null)
            {
                EndWizard(this, EventArgs.Empty);
            }
        }
    }
}
