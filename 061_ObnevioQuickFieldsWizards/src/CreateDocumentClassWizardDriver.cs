/*
 * Runs a multi-page wizard that creates a new document class or edits an existing one. Initialize
 * must be called first. It finds the session, then gets or creates the document class, then
 * attaches handlers to every page of the host dialog and opens the intro page. The document class
 * is the state the pages share: each page's show handler copies values from it into the page, and
 * its close handler writes the user's edits back. After the connection page, the wizard goes to
 * the sample image page only when the wizard type is Full and the session has a current engine;
 * otherwise it goes straight to the metadata page. Finishing or cancelling sets Result and raises
 * EndWizard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;
using Obnevio.Project.Data;
using Obnevio.Project.Data.UI;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Runtime;
using static Obnevio.UI.ComboBoxEx;
using static Obnevio.UI.ControlWithTokens;
using Obnevio.UI.Wizard;

namespace Obnevio.QuickFields.Wizards
{
    /// <summary>
    /// Provides basic data, and serves as a driver, for creating a new 
    /// <see cref="QF8DocumentClass"/>, or editing an existing <see cref="QF8DocumentClass"/>
    /// during the design-time in an extension.
    /// </summary>
    /// <remarks>
    /// To use this wizard driver to create an Intelligent Indexing 8 document class,
    /// use the following procedure.
    /// 1.  Create or retrieve the document class that you want to edit or create.
    ///     The other document class types are not supported in this wizard.
    /// 2.  Call <see cref="Initialize(ItemCreationWizardData, CreateDocumentClassWizard)"/>
    ///     with the data you retrieved, and the <see cref="CreateDocumentClassWizard"/>.
    /// </remarks>
    internal class CreateDocumentClassWizardDriver
    {

        /// <summary>
        /// Page navigator taken from the host dialog; the validation handlers below switch its
        /// NextEnabled on and off as page input changes.
        /// </summary>
        private Wizard wizard;
        private CreateDocumentClassWizard wizardDlg;

        private ItemCreationWizardData wizardData;

        /// <summary>
        /// Stays at its default value until the finish handler or the cancel handler assigns it.
        /// </summary>
        private WizardResult result;

        private QFSession session;
        /// <summary>
        /// The class being created or edited; every page handler reads from it or writes to it, so
        /// it carries the user's choices between pages.
        /// </summary>
        private QFDocumentClass docClass;

        /// <summary>
        /// Null until the connection page is first shown; HandleObnevioPageShowFromNext uses that
        /// null to tell a first visit from a return visit.
        /// </summary>
        private SessionConnectionProfile profile;

        /// <summary>
        /// Set when the held template may lack its field definitions; the token list handler and
        /// the finish handler each fetch the full template once and clear it.
        /// </summary>
        private bool fullTemplateNeeded;

        /// <summary>
        /// True only when an existing QFDocumentClass was supplied and data.EditItem was set;
        /// otherwise the wizard runs in create mode.
        /// </summary>
        private bool isEditMode;

        /// <summary>
        /// Fires when the wizard completes.
        /// </summary> 
        public event EventHandler EndWizard;

        /// <summary>
        /// Starts as Standard and is replaced by the intro page's choice when the user leaves that
        /// page with Next.
        /// </summary>
        private CreateWizardType wizardType = CreateWizardType.Standard;

        /// <summary>
        /// Name of the class when editing began, so an unchanged name is not sent through
        /// DocumentClassDesigner.ValidateName again.
        /// </summary>
        private string originalName = string.Empty;

        /// <summary>
        /// Applied only to newly created classes, in InitializeDocumentClass.
        /// </summary>
        private static int defaultDocumentLength = 0;

        /// <summary>
        /// Default folder path for new classes; an empty path would fail OnValidateFolderPath.
        /// </summary>
        private static string defaultFolderPath = "\\";

        /// <summary>
        /// Gets or sets the result of the wizard.
        /// </summary>
        public WizardResult Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }

        /// <summary>
        /// Gets the wizard this driver is operating on.
        /// </summary>
        public virtual Wizard Wizard
        {
            get
            {
                return wizard;
            }
        }

        /// <summary>
        /// Gets an object that provides access to the object that is hosting the wizard.
        /// </summary>
        protected virtual CreateDocumentClassWizard Host
        {
            get
            {
                return wizardDlg;
            }
        }

        /// <summary>
        /// Gets the type of document class this driver uses.
        /// </summary>
        protected virtual Type DefaultDocumentClassType
        {
            get
            {
                return typeof(QF8DocumentClass);
            }
        }

        /// <summary>
        /// Determines whether an existing document class is being edited.
        /// </summary>
        protected virtual bool EditingItem
        {
            get
            {
                return isEditMode;
            }
        }

        /// <summary>
        /// Determines whether a new document class is being created.
        /// </summary>
        protected virtual bool CreatingItem
        {
            get
            {
                return !isEditMode;
            }
        }

        /// <summary>
        /// Initializes the wizard driver at run-time.
        /// </summary>
        /// <param name="data">The data used to initialize the wizard.</param>
        /// <param name="wizard">The wizard this driver is operating against.</param>
        public virtual void Initialize(ItemCreationWizardData data, CreateDocumentClassWizard wizard)
        {
            // References are stored before the Initialize* calls, because those calls use wizard
            // and Host.
            this.wizard = wizard.Wizard;
            this.wizardData = data;
            this.wizardDlg = wizard;

            // Order matters: InitializeDocumentClass sets isEditMode, and InitializeWizard reads
            // it through CreatingItem and EditingItem.
            InitializeSession(data);
            docClass = InitializeDocumentClass(data);
            InitializeWizard(docClass, CreatingItem);
        }

        /// <summary>
        /// Finds the session the wizard operates in.
        /// </summary>
        /// <param name="data">The data used to initialize the wizard.</param>
        protected void InitializeSession(ItemCreationWizardData data)
        {
            // Looks for the session that owns the parent item first and falls back to the current
            // session; the result must be a QFSession or the call throws.
            this.session = BPManager.Instance.FindSession(data.ParentItem) as QFSession;
            if (this.session == null)
            {
                this.session = BPManager.Instance.CurrentSession as QFSession;
                if (this.session == null)
                {
                    throw ER.NewInvalidOperationException(ER.NoSessionFound, new object[] { this.GetType(), typeof(QFSession) });
                }
            }
        }

        /// <summary>
        /// Initializes the document class that is being created or edited.
        /// </summary>
        /// <param name="data">The data used to initialize the wizard.</param>
        protected virtual QFDocumentClass InitializeDocumentClass(ItemCreationWizardData data)
        {
            // Any CreatedItem that is not a QFDocumentClass, including null, leads to a fresh
            // class from the session factory, and the wizard is then always in create mode.
            this.docClass = data.CreatedItem as QFDocumentClass;
            if (this.docClass == null)
            {
                this.docClass = BPManager.Instance.SessionFactory.CreateDocumentClass(DefaultDocumentClassType) as QFDocumentClass;
                this.isEditMode = false;
            }
            else
            {
                // An existing class with EditItem false is still treated as new, so the defaults
                // below overwrite its name, length, document name and folder path.
                this.isEditMode = data.EditItem;
            }

            if (CreatingItem)
            {
                this.docClass.Name = DocumentClassDesigner.GetDefaultName();
                this.docClass.DocumentLength = defaultDocumentLength;
                this.docClass.DocumentProperties.DocumentName = Resources.DefaultDocumentName;
                this.docClass.DocumentProperties.FolderPath = defaultFolderPath;
            }
            else
            {
                // Only recorded in edit mode; in create mode it stays empty and is never compared.
                this.originalName = this.docClass.Name;
            }
            return docClass;
        }

        /// <summary>
        /// Creates the wizard pages that are to be used in this wizard.
        /// </summary>
        /// <param name="documentClass">The document class being editing/created.</param>
        protected virtual void InitializeWizard(QFDocumentClass documentClass, bool isNewItem)
        {
            // Handlers are attached before NextTo shows the intro page, so the page's first show
            // and name events reach this driver.
            this.InitializePages(documentClass, isNewItem);

            this.wizard.Finish += new CancelEventHandler(HandleWizardFinished);
            this.wizard.CloseFromCancel += new CancelEventHandler(HandleCloseFromCancel);
            this.wizard.NextTo(Host.IntroPage);
            // Sets the first Next state from the prefilled name; in edit mode the unchanged
            // original name passes without running the designer's validator.
            this.wizard.NextEnabled = OnValidateDocumentClassName(Host.IntroPage.DocumentClassName);
        }

        /// <summary>
        /// Attaches handlers and fills in starting values page by page; subclasses can override any
        /// single step.
        /// </summary>
        protected virtual void InitializePages(QFDocumentClass documentClass, bool isNewItem)
        {
            this.InitializeIntroPage(documentClass, isNewItem);
            this.InitializeObnevioPage(documentClass, isNewItem);
            this.InitializeSampleImagePage(documentClass, isNewItem);
            this.InitializeMetadataPage(documentClass, isNewItem);
            this.InitializeDocumentPage(documentClass, isNewItem);
            this.InitializeEndPage(documentClass, isNewItem);
        }

        protected virtual void InitializeIntroPage(QFDocumentClass documentClass, bool isNewItem)
        {
            Host.IntroPage.CloseFromNext += new PageEventHandler(HandleIntroPageCloseFromNext);
            Host.IntroPage.DocumentClassNameChanged += new EventHandler(HandleIntroPageDocumentClassNameChanged);
            // Setting the name after the change handler is attached may raise
            // DocumentClassNameChanged, which also refreshes NextEnabled.
            Host.IntroPage.DocumentClassName = documentClass.Name;
            Host.IntroPage.WizardType = wizardType;
            if (this.EditingItem)
            {
                // Only existing classes switch the intro page into editing mode; isNewItem is not
                // consulted here.
                Host.IntroPage.SetEditingMode();
            }
        }
        protected virtual void InitializeObnevioPage(QFDocumentClass documentClass, bool isNewItem)
        {
            // The connection profile itself is loaded later, when the page is first shown, not at
            // initialization.
            Host.ObnevioPage.ApplicationName = BPManager.Instance.ApplicationName;
            Host.ObnevioPage.ShowFromNext += new EventHandler(HandleObnevioPageShowFromNext);
            Host.ObnevioPage.CloseFromNext += new PageEventHandler(HandleObnevioPageCloseFromNext);
            Host.ObnevioPage.CloseFromBack += new PageEventHandler(HandleObnevioPageCloseFromBack);
            Host.ObnevioPage.HasBeenValidatedChanged += new EventHandler(HandleObnevioPageHasBeenValidatedChanged);
        }

        protected virtual void InitializeSampleImagePage(QFDocumentClass documentClass, bool isNewItem)
        {
            Host.SampleImagePage.ShowFromBack += new EventHandler(HandleSampleImagePageShowFromBack);
            Host.SampleImagePage.ShowFromNext += new EventHandler(HandleSampleImagePageShowFromNext);
            Host.SampleImagePage.CloseFromBack += new PageEventHandler(HandleSampleImagePageCloseFromBack);
            Host.SampleImagePage.CloseFromNext += new PageEventHandler(HandleSampleImagePageCloseFromNext);
            Host.SampleImagePage.BeforeScanSampleImage += new EventHandler(HandleBeforeScanSampleImage);
            Host.SampleImagePage.AfterScanSampleImage += new EventHandler(HandleAfterScanSampleImage);
            Host.SampleImagePage.IsValidChanged += new EventHandler(HandleSampleImageIsValidChanged);
        }

        protected virtual void InitializeMetadataPage(QFDocumentClass documentClass, bool isNewItem)
        {
            Host.MetadataPage.ShowFromBack += new EventHandler(HandleMetadataPageShowFromBack);
            Host.MetadataPage.ShowFromNext += new EventHandler(HandleMetadataPageShowFromNext);
            Host.MetadataPage.CloseFromBack += new PageEventHandler(HandleMetadataPageCloseFromBack);
            Host.MetadataPage.CloseFromNext += new PageEventHandler(HandleMetadataPageCloseFromNext);
            // Template and volume lists are loaded only when the page asks for them, through these
            // delay-load events.
            Host.MetadataPage.RequestTemplateList += new EventHandler<DelayLoadEventArgs>(HandleMetadataPageRequestTemplateList);
            Host.MetadataPage.RequestVolumeList += new EventHandler<DelayLoadEventArgs>(HandleMetadataPageRequestVolumeList);

            Host.MetadataPage.RequestTagList += new EventHandler(HandleMetadataPageRequestTagList);

            // A metadata refresh marks the held template as needing its full field definitions.
            Host.MetadataPage.MetadataRefreshed += new EventHandler(HandleMetadataPageRefreshed);
        }

        protected virtual void InitializeDocumentPage(QFDocumentClass documentClass, bool isNewItem)
        {
            // Prefills the page from the document class: defaults in create mode, stored values in
            // edit mode.
            Host.DocumentPage.DocumentName = documentClass.DocumentProperties.DocumentName;
            Host.DocumentPage.FolderPath = documentClass.DocumentProperties.FolderPath;

            Host.DocumentPage.ShowFromBack += new EventHandler(HandleDocPage_ShowFromBack);
            Host.DocumentPage.ShowFromNext += new EventHandler(HandleDocPage_ShowFromNext);
            Host.DocumentPage.CloseFromBack += new PageEventHandler(HandleDocPage_CloseFromBack);
            Host.DocumentPage.CloseFromNext += new PageEventHandler(HandleDocPage_CloseFromNext);
            Host.DocumentPage.DocumentNameChanged += new EventHandler(HandleDocPage_DocumentNameChanged);
            Host.DocumentPage.FolderPathChanged += new EventHandler(HandleDocPage_FolderPathChanged);
            // The page raises this to check the typed path against the class's connection.
            Host.DocumentPage.FolderPathRequestsValidation += HandleDocPage_FolderPathRequestsValidation;
            Host.DocumentPage.FolderBrowse += HandleDocPageFolderBrowse;
            Host.DocumentPage.RequestTokenList += new EventHandler<RequestEventArgs<List<TokenListMenuItem>>>(HandleDocPage_RequestTokenList);
        }

        protected virtual void InitializeEndPage(QFDocumentClass documentClass, bool isNewItem)
        {
            Host.EndPage.ShowFromNext += new EventHandler(HandleEndPage_ShowFromNext);
        }

        /// <summary>
        /// Raised after Result is set; the dialog host is expected to close the wizard in response.
        /// </summary>
        protected virtual void OnEndWizard()
        {
            if (EndWizard != null)
            {
                EndWizard(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// In edit mode finishing only records the result; in create mode the template and tag
        /// definitions are completed from the repository first.
        /// </summary>
        protected virtual void HandleWizardFinished(object sender, CancelEventArgs e)
        {
            Result = WizardResult.Finish;

            if (CreatingItem)
            {
                ISupportConnections connectDocClass = docClass as ISupportConnections;
                QFDocumentProperties documentProperties = docClass.DocumentProperties;
                if (fullTemplateNeeded)
                {
                    // Replaces the selected template with a version fetched together with its
                    // fields, if no earlier handler already did so.
                    documentProperties.Template = connectDocClass.Repository.GetTemplateWithFields(documentProperties.Template, true);
                    fullTemplateNeeded = false;
                }
                // Tag definitions are replaced on every finish with the repository's current tag
                // list, whatever was chosen before.
                documentProperties.Tags.Definitions = new List<TagProperties>(connectDocClass.Repository.GetTags(true));
            }

            OnEndWizard();
        }

        /// <summary>
        /// Cancel does not change the document class; the caller sees WizardResult.Cancel through
        /// Result.
        /// </summary>
        protected virtual void HandleCloseFromCancel(object sender, CancelEventArgs e)
        {
            Result = WizardResult.Cancel;
            OnEndWizard();
        }

        /// <summary>
        /// Only rejects null or empty paths; whether the folder exists is checked separately
        /// through FolderPathRequestsValidation.
        /// </summary>
        protected virtual bool OnValidateFolderPath(string folderPath)
        {
            return !string.IsNullOrEmpty(folderPath);
        }

        /// <summary>
        /// The error text from Document.ValidateName is discarded; only the pass or fail result
        /// drives NextEnabled.
        /// </summary>
        protected virtual bool OnValidateDocumentName(string documentName)
        {
            string error;
            return Document.ValidateName(documentName, out error);
        }

        /// <summary>
        /// Example: editing "Invoices" and leaving the name as "Invoices" skips the validator and
        /// hides the error, while renaming it to "Bills" runs the validator. In create mode the
        /// validator always runs. The call also updates the intro page's error label as a side
        /// effect.
        /// </summary>
        protected virtual bool OnValidateDocumentClassName(string documentClassName)
        {
            string errorMessage = string.Empty;
            bool valid = true;
            if (CreatingItem || (String.Equals(documentClassName, originalName) == false))
            {
                valid = DocumentClassDesigner.ValidateName(documentClassName, out errorMessage);
            }
            Host.IntroPage.NameValidationError = errorMessage;
            Host.IntroPage.NameValidationErrorVisible = (valid == false);
            return valid;
        }

        /// <summary>
        /// Called each time the connection page is shown and whenever its validated state changes,
        /// so the metadata page's list is reset after any connection change.
        /// </summary>
        protected virtual void OnValidateProfilePage()
        {
            Host.MetadataPage.ResetList();
        }

        /// <summary>
        /// Leaving the intro page with Next commits the wizard type and name; going Back from it
        /// commits nothing.
        /// </summary>
        protected virtual void HandleIntroPageCloseFromNext(object sender, PageEventArgs e)
        {
            this.wizardType = this.Host.IntroPage.WizardType;
            this.docClass.Name = this.Host.IntroPage.DocumentClassName;
        }

        protected virtual void HandleIntroPageDocumentClassNameChanged(object sender, EventArgs e)
        {
            wizard.NextEnabled = OnValidateDocumentClassName(Host.IntroPage.DocumentClassName);
        }

        /// <summary>
        /// On the first visit the profile is seeded from another class in the session and named
        /// after this class; later visits keep the user's edited profile and mark it already
        /// validated.
        /// </summary>
        protected virtual void HandleObnevioPageShowFromNext(object sender, EventArgs e)
        {
            bool firstTime = false;
            if (profile == null)
            {
                profile = docClass.Profile;
                firstTime = true;

                // Copy the first connection profile found among the session's document classes
                foreach (DocumentClass item in session.ClassManager)
                {
                    ISupportConnections connectItem = item as ISupportConnections;
                    if (connectItem != null)
                    {
                        profile.Assign(connectItem.ConnectionProfile, false);
                        break;
                    }
                }

                // Set only on the first visit, so renaming the class on the intro page afterwards
                // does not rename the profile.
                profile.ProfileName = this.docClass.Name;
                Host.ObnevioPage.SetConnectionProfile(profile);
            }

            if (firstTime)
            {
                Host.ObnevioPage.SetSelection();
            }
            else
            {
                Host.ObnevioPage.HasBeenValidated = true;
            }
            if (this.EditingItem)
            {
                // In edit mode the user may finish directly from the connection page.
                Host.ObnevioPage.IsFinishPage = true;
            }
            OnValidateProfilePage();
        }

        protected virtual void HandleObnevioPageCloseFromBack(object sender, PageEventArgs e)
        {
        }

        protected virtual void HandleObnevioPageCloseFromNext(object sender, PageEventArgs e)
        {
            // Copies the page's values into the held profile before the route to the next page is
            // chosen.
            this.Host.ObnevioPage.GetConnectionProfile(this.profile);
            // Example: a Full wizard in a session with a current engine goes to the sample image
            // page; a Standard wizard, or a session with no engine, skips straight to metadata.
            if (this.wizardType == CreateWizardType.Full && this.session.EngineManager.CurrentEngine != null)
            {
                e.Page = this.Host.SampleImagePage;
            }
            else
            {
                e.Page = this.Host.MetadataPage;
            }
        }

        protected virtual void HandleObnevioPageHasBeenValidatedChanged(object sender, EventArgs e)
        {
            OnValidateProfilePage();
        }

        protected virtual void HandleBeforeScanSampleImage(object sender, EventArgs e)
        {
        }

        protected virtual void HandleAfterScanSampleImage(object sender, EventArgs e)
        {
        }

        protected virtual void HandleSampleImageIsValidChanged(object sender, EventArgs e)
        {
            // Next follows the sample image page's own validity on every change.
            wizard.NextEnabled = Host.SampleImagePage.IsValid;
        }

        protected virtual void HandleSampleImagePageCloseFromNext(object sender, PageEventArgs e)
        {
            // Changes are applied before leaving in either direction, so a return visit
            // re-initializes from the updated class.
            this.Host.SampleImagePage.ApplyChanges((QF8DocumentClass)docClass);
            e.Page = this.Host.MetadataPage;
        }

        protected virtual void HandleSampleImagePageCloseFromBack(object sender, PageEventArgs e)
        {
            this.Host.SampleImagePage.ApplyChanges((QF8DocumentClass)docClass);
            e.Page = this.Host.ObnevioPage;
        }

        protected virtual void HandleSampleImagePageShowFromNext(object sender, EventArgs e)
        {
            HandleSampleImagePageShown();
        }

        protected virtual void HandleSampleImagePageShowFromBack(object sender, EventArgs e)
        {
            HandleSampleImagePageShown();
        }

        /// <summary>
        /// Shared by both show directions; the page is rebuilt from the class on every visit, then
        /// Next is set from its validity.
        /// </summary>
        protected virtual void HandleSampleImagePageShown()
        {
            Host.SampleImagePage.Initialize((QF8DocumentClass)docClass);
            this.wizard.NextEnabled = Host.SampleImagePage.IsValid;
        }

        /// <summary>
        /// Builds the provider from the profile being edited in the wizard, not from the class's
        /// stored connection info, and disposes it once the tags are copied.
        /// </summary>
        protected void HandleMetadataPageRequestTagList(object sender, EventArgs e)
        {
            ISupportConnections connectDocClass = docClass as ISupportConnections;
            using (IRepositoryInfoProvider infoProvider = connectDocClass.ConnectionFactory.CreateRepositoryInformationProvider(profile.ToConnectionInfo()))
            {
                Host.MetadataPage.SetTagList(new List<TagProperties>(infoProvider.Tags));
            }
        }

        /// <summary>
        /// The list starts with a blank VolumeProperties entry at index 0. If retrieval throws,
        /// nothing is added and the exception does not propagate.
        /// </summary>
        protected void HandleMetadataPageRequestVolumeList(object sender, DelayLoadEventArgs e)
        {
            try
            {
                ISupportConnections connectDocClass = docClass as ISupportConnections;
                List<VolumeProperties> volumeList = new List<VolumeProperties>(connectDocClass.Repository.GetWriteableVolumes(true));
                volumeList.Insert(0, new VolumeProperties());
                e.AddRange(volumeList.ToArray());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The list starts with a blank TemplateProperties entry at index 0. The document page's
        /// token menu includes template field tokens, and it is cleared whenever the template list
        /// loads.
        /// </summary>
        protected void HandleMetadataPageRequestTemplateList(object sender, DelayLoadEventArgs e)
        {
            ISupportConnections connectDocClass = docClass as ISupportConnections;
            List<TemplateProperties> templateList = new List<TemplateProperties>(connectDocClass.Repository.GetAllTemplates(true));
            templateList.Insert(0, new TemplateProperties());
            e.AddRange(templateList.ToArray());

            Host.DocumentPage.ClearTokens();
        }

        protected void HandleMetadataPageCloseFromNext(object sender, PageEventArgs e)
        {
            HandleMetadataPageClosed();
        }

        /// <summary>
        /// Back routing mirrors the forward routing from the connection page: the sample image page
        /// only for Full with an engine, otherwise the connection page.
        /// </summary>
        protected void HandleMetadataPageCloseFromBack(object sender, PageEventArgs e)
        {
            HandleMetadataPageClosed();
            if (this.wizardType == CreateWizardType.Full && this.session.EngineManager.CurrentEngine != null)
            {
                e.Page = this.Host.SampleImagePage;
            }
            else
            {
                e.Page = this.Host.ObnevioPage;
            }
        }

        protected void HandleMetadataPageShowFromNext(object sender, EventArgs e)
        {
            HandleMetadataPageShown();
        }

        protected void HandleMetadataPageShowFromBack(object sender, EventArgs e)
        {
            HandleMetadataPageShown();
        }

        protected virtual void HandleMetadataPageRefreshed(object sender, EventArgs e)
        {
            // Makes the next token-list request, or the finish handler, fetch the template again
            // together with its fields.
            fullTemplateNeeded = true;
        }

        protected virtual void HandleMetadataPageClosed()
        {
            QFDocumentProperties p = docClass.DocumentProperties;

            // Example: if template Id 5 is held and Id 7 is selected, the full template is fetched
            // and replaces it; if Id 5 is selected again, nothing changes. An empty template
            // selection leaves fullTemplateNeeded false.
            if ((p.Template == null) || (Host.MetadataPage.SelectedTemplate.Id != p.Template.Id))
            {
                fullTemplateNeeded = !Host.MetadataPage.SelectedTemplate.IsEmptyTemplate;
                ISupportConnections connectDocClass = docClass as ISupportConnections;
                IRepositoryInfoProvider infoProvider = connectDocClass.ConnectionFactory.CreateRepositoryInformationProvider(connectDocClass.ConnectionInfo);
                p.Template = infoProvider.RetrieveFullTemplate(Host.MetadataPage.SelectedTemplate, true, true);
            }

            // The volume is compared by Id the same way and replaced with the selected object only
            // when no volume is held or the Id differs.
            if ((p.Volume == null) || (Host.MetadataPage.SelectedVolume.Id != p.Volume.Id))
            {
                p.Volume = Host.MetadataPage.SelectedVolume;
            }
        }

        /// <summary>
        /// Pushes the held template and volume into the page's selections on every visit, so
        /// choices survive Back and Next.
        /// </summary>
        protected virtual void HandleMetadataPageShown()
        {
            QFDocumentProperties p = docClass.DocumentProperties;
            Host.MetadataPage.SelectedTemplate = p.Template;
            Host.MetadataPage.SelectedVolume = p.Volume;
        }

        /// <summary>
        /// With no current engine the handler returns without assigning e.Value. Otherwise it
        /// combines session tokens, class tokens and the count token, then puts a Fields submenu at
        /// the top when the template has fields.
        /// </summary>
        protected virtual void HandleDocPage_RequestTokenList(object sender, RequestEventArgs<List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>> e)
        {
            List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> itemList = new List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>();
            if (session.EngineManager.CurrentEngine == null)
            {
                return;
            }

            TokenHelper.AddTokensToMenu(session.GetItemAvailableTokens(session.ClassManager), itemList);
            TokenHelper.AddTokensToMenu(session.GetItemAvailableTokens(docClass), itemList);

            itemList.Add(new Obnevio.UI.ControlWithTokens.TokenListMenuItem(QFDocumentClass.CountTokenName, QFDocumentClass.CountTokenName));

            QFDocumentProperties docProps = docClass.DocumentProperties;
            if (docProps != null && docClass != null)
            {
                ISupportConnections connectItem = docClass as ISupportConnections;

                // Fetches the full template here, so TemplateFields below reflects the selected
                // template's fields.
                if (fullTemplateNeeded)
                {
                    docProps.Template = connectItem.Repository.GetTemplateWithFields(docProps.Template, true);
                    fullTemplateNeeded = false;
                }

                IList<FieldProperties> fieldProps = ((QF8DocumentClass)docClass).TemplateFields;
                if (connectItem != null && fieldProps.Count > 0)
                {
                    List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> fieldTokenMenu = new List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>();
                    Obnevio.UI.ControlWithTokens.TokenListMenuItem fields = new Obnevio.UI.ControlWithTokens.TokenListMenuItem(Resources.Fields, null, "Fields");
                    foreach (FieldProperties fieldProp in fieldProps)
                    {
                        // Example: a field named Total gets the token DynamicFieldsTokenFormat +
                        // ".Total", with Total as its menu label.
                        string token = String.Format("{0}.{1}", Resources.DynamicFieldsTokenFormat, fieldProp.Name);
                        fieldTokenMenu.Add(new Obnevio.UI.ControlWithTokens.TokenListMenuItem(fieldProp.Name, token));
                    }
                    fields.SubMenu = fieldTokenMenu;
                    // Insert at index 0 puts the Fields submenu ahead of every session and class
                    // token.
                    itemList.Insert(0, fields);
                }
            }
            e.Value = itemList;
        }

        protected virtual void HandleDocPageFolderBrowse(object sender, EventArgs e)
        {
            ISupportConnections connectItem = docClass as ISupportConnections;

            // An empty or null result, for example from a cancelled browse, leaves both the class
            // and the page unchanged.
            string result = ObnevioDocumentClassHelper.BrowseForFolder(connectItem.ConnectionFactory, connectItem.ConnectionInfo, Host.DocumentPage.FolderPath, wizard);

            if (!String.IsNullOrEmpty(result))
            {
                docClass.DocumentProperties.FolderPath = result;
                // The page is refreshed from the class, so the class stays the source of the shown
                // path.
                Host.DocumentPage.FolderPath = docClass.DocumentProperties.FolderPath;
            }
        }

        protected virtual void HandleDocPage_FolderPathRequestsValidation(object sender, EventArgs e)
        {
            ISupportConnections connectItem = docClass as ISupportConnections;
            Host.DocumentPage.ValidateFolderPath(connectItem.ConnectionInfo);
        }

        protected virtual void HandleDocPage_FolderPathChanged(object sender, EventArgs e)
        {
            // Next needs both a non-empty folder path and a valid document name; for example, an
            // empty path disables Next whatever the name is.
            wizard.NextEnabled = (OnValidateFolderPath(Host.DocumentPage.FolderPath) && OnValidateDocumentName(Host.DocumentPage.DocumentName));
        }

        protected virtual void HandleDocPage_DocumentNameChanged(object sender, EventArgs e)
        {
            wizard.NextEnabled = (OnValidateFolderPath(Host.DocumentPage.FolderPath) && OnValidateDocumentName(Host.DocumentPage.DocumentName));
        }

        protected virtual void HandleDocPage_CloseFromNext(object sender, PageEventArgs e)
        {
            HandleDocPageClosed();
        }

        protected virtual void HandleDocPage_CloseFromBack(object sender, PageEventArgs e)
        {
            HandleDocPageClosed();
        }

        protected virtual void HandleDocPage_ShowFromNext(object sender, EventArgs e)
        {
            HandleDocPageShown();
        }

        protected virtual void HandleDocPage_ShowFromBack(object sender, EventArgs e)
        {
            HandleDocPageShown();
        }

        /// <summary>
        /// Runs on both Back and Next, so edits on this page are kept even when the user goes
        /// backwards.
        /// </summary>
        protected virtual void HandleDocPageClosed()
        {
            docClass.DocumentProperties.DocumentName = Host.DocumentPage.DocumentName;
            docClass.DocumentProperties.FolderPath = Host.DocumentPage.FolderPath;
        }

        /// <summary>
        /// Folder path is set before document name; each setter may raise its change event, which
        /// recomputes NextEnabled.
        /// </summary>
        protected virtual void HandleDocPageShown()
        {
            Host.DocumentPage.FolderPath = docClass.DocumentProperties.FolderPath;
            Host.DocumentPage.DocumentName = docClass.DocumentProperties.DocumentName;
        }

        protected virtual void HandleEndPage_ShowFromNext(object sender, EventArgs e)
        {
            // The summary is rebuilt each time the end page is reached from Next, so it reflects
            // the latest edits.
            Dictionary<string, string> settings = GenerateSettings();
            Host.EndPage.SetSettings(settings);
            Host.EndPage.IsFinishPage = true;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so the Resources labels used here must be
        /// distinct, and OnGenerateSettings overrides must not re-add them. An empty or null user
        /// name is shown with the WindowsAuth label instead.
        /// </summary>
        protected Dictionary<string, string> GenerateSettings()
        {
            // Assemble important setting information
            Dictionary<string, string> settings = new Dictionary<string, string>();
            settings.Add(Resources.DocumentClass, docClass.Name);
            settings.Add(Resources.Repository, profile.Repository);
            if (String.IsNullOrEmpty(profile.User))
            {
                settings.Add(Resources.User, Resources.WindowsAuth);
            }
            else
            {
                settings.Add(Resources.User, profile.User);
            }
            QFDocumentProperties documentProperties = docClass.DocumentProperties;
            settings.Add(Resources.Template, documentProperties.Template.ToString());
            settings.Add(Resources.Volume, documentProperties.Volume.ToString());
            settings.Add(Resources.DocumentName, documentProperties.DocumentName);
            settings.Add(Resources.FolderPath, documentProperties.FolderPath);

            OnGenerateSettings(settings);

            return settings;
        }

        /// <summary>
        /// Extension point that runs after the standard rows are added and before the dictionary
        /// reaches the end page.
        /// </summary>
        protected virtual void OnGenerateSettings(IDictionary<string, string> settings)
        {
        }
    }
}
