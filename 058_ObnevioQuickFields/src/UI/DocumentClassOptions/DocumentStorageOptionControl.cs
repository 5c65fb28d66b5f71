/*
 * Binds a document class's storage settings to an options page: its document name, folder path,
 * folder-path check, versioning flag, version comment and volume. Initialize copies values from a
 * QF8DocumentClass into the child controls, and ApplyChanges writes them back to a given class.
 * Between those calls, each change handler sets IsModified. Name edits and volume validity changes
 * rerun ValidateConfiguration, which updates IsValid and raises IsValidChanged. The token text
 * boxes ask the handlers below for their token lists, using designers and an ITokenTextboxService
 * fetched from the service provider passed to Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using static Obnevio.BatchProcessor.UI.DocumentNameControl;
using static Obnevio.BatchProcessor.UI.FolderPathEditControl;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.UI;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    public partial class DocumentStorageOptionControl : RtlUserControl, IDocumentClassOptionControl
    {
        public DocumentStorageOptionControl()
        {
            // Must run first, because the child controls that the following lines subscribe to are
            // created inside InitializeComponent.
            InitializeComponent();

            // These token events and the volume events are wired here, in code, while the
            // designer-wired handlers cover the text, check and value changes.
            this.uxNameContainer.GetAvailableTokens += new EventHandler<RequestEventArgs<ControlWithTokens.TokenListMenuItem[]>>(this.HandleNameContainer_GetAvailableTokens);
            this.uxName.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(this.HandleName_ResolveTokens);

            this.uxFolderPathContainer.GetAvailableTokens += new EventHandler<RequestEventArgs<ControlWithTokens.TokenListMenuItem[]>>(this.HandleFolderPathContainer_GetAvailableTokens);
            this.uxFolderPath.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(this.HandleFolderPath_ResolveTokens);

            this.uxVersionCommentContainer.GetAvailableTokens += new EventHandler<RequestEventArgs<ControlWithTokens.TokenListMenuItem[]>>(this.HandleVersionCommentContainer_GetAvailableTokens);
            this.uxVersionComment.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(this.HandleVersionComment_ResolveTokens);

            this.uxVolume.IsValidChanged += new EventHandler(HandleVolume_IsValidChanged);
            this.uxVolume.ConnectionErrorOccurred += new EventHandler<EventArgs<Exception>>(this.HandleVolume_ConnectionErrorOccurred);
        }

        public event EventHandler IsValidChanged;
        public event EventHandler<EventArgs<Exception>> ErrorOccurred;

        /// <summary>
        /// Starts true, so the control counts as valid until ValidateConfiguration finds otherwise.
        /// </summary>
        private bool isValid = true;
        public bool IsValid
        {
            get
            {
                return this.isValid;
            }
            protected set
            {
                // Raises IsValidChanged only on a real transition, so repeated validations with
                // the same outcome stay silent.
                if(isValid != value)
                {
                    isValid = value;
                    this.OnIsValidChanged();
                }
            }
        }

        private QF8DocumentClass docClass;
        private IServiceProvider serviceProvider;

        /// <summary>
        /// Only the change handlers below set this to true; Initialize and ApplyChanges reset it to
        /// false.
        /// </summary>
        public bool IsModified { get; protected set; }

        private bool readOnly;
        public bool ReadOnly
        {
            get { return this.readOnly; }
            set
            {
                // Pushes the flag into every editable child: token containers and the volume
                // control get ReadOnly, while the browse button and check boxes are disabled
                // instead.
                if (readOnly != value)
                {
                    readOnly = value;
                    this.uxNameContainer.ReadOnly = this.ReadOnly;
                    this.uxFolderPathContainer.ReadOnly = this.ReadOnly;
                    this.uxFolderPathBrowse.Enabled = !this.ReadOnly;
                    this.uxValidateFolderPath.Enabled = !this.ReadOnly;
                    this.uxVersionNewDocs.Enabled = !this.ReadOnly;
                    this.uxVersionCommentContainer.ReadOnly = this.ReadOnly;
                    this.uxVolume.ReadOnly = this.ReadOnly;
                }
            }
        }

        public string HelpTopicID
        {
            get
            {
                return "Versions";
            }
        }

        /// <summary>
        /// The service provider is stored before any text is assigned, because a change to
        /// uxName.Text runs HandleName_TextChanged, which validates through this.serviceProvider.
        /// </summary>
        public void Initialize(QF8DocumentClass docClass, IServiceProvider serviceProvider)
        {
            this.docClass = docClass;
            this.serviceProvider = serviceProvider;
            this.uxName.Text = docClass.DocumentName;
            this.uxFolderPath.Text = docClass.DocumentProperties.FolderPath;
            this.uxValidateFolderPath.Checked = docClass.ValidateFolderPath;
            this.uxVersionNewDocs.Checked = docClass.SendingDocumentOptions.VersionNewDocuments;
            this.uxVersionComment.Text = docClass.SendingDocumentOptions.VersionComment;
            // The volume control is initialized with the class before its Volume is set.
            this.uxVolume.Initialize(docClass);
            this.uxVolume.Volume = docClass.Volume;
            // Cleared last, because the assignments above fire change handlers that set IsModified
            // to true.
            this.IsModified = false;
        }

        /// <summary>
        /// Writes to the docClass argument, not the stored field, then reports that class to the
        /// current session as modified and clears IsModified.
        /// </summary>
        public void ApplyChanges(QF8DocumentClass docClass)
        {
            docClass.DocumentName = this.uxName.Text;
            docClass.DocumentProperties.FolderPath = this.uxFolderPath.Text;
            docClass.ValidateFolderPath = this.uxValidateFolderPath.Checked;
            docClass.SendingDocumentOptions.VersionNewDocuments = this.uxVersionNewDocs.Checked;
            docClass.SendingDocumentOptions.VersionComment = this.uxVersionComment.Text;
            docClass.Volume = this.uxVolume.Volume;
            BPManager.Instance.CurrentSession.MarkModified(docClass);
            this.IsModified = false;
        }

        protected virtual void OnIsValidChanged()
        {
            if(this.IsValidChanged != null)
                this.IsValidChanged(this, EventArgs.Empty);
        }

        protected virtual void OnErrorOccurred(Exception ex)
        {
            if (this.ErrorOccurred != null)
                this.ErrorOccurred(this, new EventArgs<Exception>(ex));
        }

        /// <summary>
        /// Validation covers only the document name (through the designer's Validate) and the
        /// volume control's own IsValid.
        /// </summary>
        protected void ValidateConfiguration()
        {
            List<string> validationErrors = new List<string>();

            // Validate Document Name
            Obnevio.BatchProcessor.UI.DocumentNameControl.IDesigner designer = this.serviceProvider.GetService(typeof(Obnevio.BatchProcessor.UI.DocumentNameControl.IDesigner)) as Obnevio.BatchProcessor.UI.DocumentNameControl.IDesigner;
            bool nameValid = true;
            // With no designer, or one that cannot validate, the name counts as valid and the
            // error list stays empty.
            if (designer != null && designer.SupportsValidate)
                nameValid = designer.Validate(this.uxName.Text, validationErrors);
            // Always assigned, so an empty array clears errors shown by an earlier failed
            // validation.
            this.uxNameContainer.ValidationErrors = validationErrors.ToArray();

            // Both parts must pass: for example, a valid name with an invalid volume sets IsValid
            // to false and raises IsValidChanged if it was true.
            this.IsValid = nameValid && this.uxVolume.IsValid;
        }

        #region [Event Handlers]

        private void HandleVersionNewDocs_CheckedChanged(object sender, EventArgs e)
        {
            this.IsModified = true;
        }

        private void HandleFolderPathBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                // The current path is passed as the starting folder, and the class's connection
                // factory and info are used to browse.
                string result = ObnevioDocumentClassHelper.BrowseForFolder(this.docClass.ConnectionFactory, this.docClass.ConnectionInfo, this.uxFolderPath.Text);
                // An empty result leaves the path unchanged, as does the same path. A new path
                // fires HandleFolderPath_TextChanged and so marks the control modified.
                if (!string.IsNullOrEmpty(result) && result != this.uxFolderPath.Text)
                {
                    this.uxFolderPath.Text = result;
                }
            }
            catch (Exception exc)
            {
                // Browse failures are reported through ErrorOccurred rather than thrown out of the
                // click handler.
                this.OnErrorOccurred(exc);
            }
        }

        private void HandleNameContainer_GetAvailableTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
        {
            if (this.serviceProvider != null)
            {
                Obnevio.BatchProcessor.UI.DocumentNameControl.IDesigner designer = this.serviceProvider.GetService(typeof(Obnevio.BatchProcessor.UI.DocumentNameControl.IDesigner)) as Obnevio.BatchProcessor.UI.DocumentNameControl.IDesigner;
                // If no designer service is registered, e.Value is left untouched.
                if (designer != null)
                    e.Value = designer.GetTokenList().ToArray();
            }
        }

        private void HandleName_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            // Starts from every token the name container knows, then adds the service's extra
            // tokens and custom names when that service is available.
            List<ControlWithTokens.TokenListMenuItem> itemList = new List<ControlWithTokens.TokenListMenuItem>(this.uxNameContainer.AllTokens);
            ITokenTextboxService service = (ITokenTextboxService) this.serviceProvider.GetService(typeof(ITokenTextboxService));
            if(service != null)
            {
                itemList.AddRange(service.AdditionalTokens);
                e.CustomTokens = service.CustomTokenNames;
            }
            e.Tokens = itemList;
        }

        private void HandleFolderPathContainer_GetAvailableTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
        {
            if (this.serviceProvider != null)
            {
                Obnevio.BatchProcessor.UI.FolderPathEditControl.IDesigner designer = this.serviceProvider.GetService(typeof(Obnevio.BatchProcessor.UI.FolderPathEditControl.IDesigner)) as Obnevio.BatchProcessor.UI.FolderPathEditControl.IDesigner;
                if (designer != null)
                    e.Value = designer.GetTokenList().ToArray();
            }
        }

        private void HandleFolderPath_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            // Same merge as for the name box, but seeded from the folder path container's tokens.
            List<ControlWithTokens.TokenListMenuItem> itemList = new List<ControlWithTokens.TokenListMenuItem>(this.uxFolderPathContainer.AllTokens);
            ITokenTextboxService service = (ITokenTextboxService) this.serviceProvider.GetService(typeof(ITokenTextboxService));
            if(service != null)
            {
                itemList.AddRange(service.AdditionalTokens);
                e.CustomTokens = service.CustomTokenNames;
            }
            e.Tokens = itemList;
        }

        private void HandleVersionCommentContainer_GetAvailableTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
        {
            if (this.serviceProvider != null)
            {
                // The designer is requested under BPItemDesigner and cast to
                // QF8DocumentClassDesigner; any other designer type yields null and no token list.
                QF8DocumentClassDesigner designer = this.serviceProvider.GetService(typeof(BPItemDesigner)) as QF8DocumentClassDesigner;
                if (designer != null)
                    e.Value = designer.GetTokenList(false, true, false).ToArray();
            }
        }

        private void HandleVersionComment_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            // Unlike the name and folder path boxes, the comment box resolves only its container's
            // tokens, with no service tokens or custom names.
            e.Tokens = this.uxVersionCommentContainer.AllTokens;
        }

        private void HandleFolderPath_TextChanged(object sender, EventArgs e)
        {
            this.IsModified = true;
        }

        private void HandleValidateFolderPath_CheckedChanged(object sender, EventArgs e)
        {
            this.IsModified = true;
        }

        private void HandleVersionComment_TextChanged(object sender, EventArgs e)
        {
            this.IsModified = true;
        }

        private void HandleVolume_ValueChanged(object sender, EventArgs e)
        {
            this.IsModified = true;
        }

        private void HandleName_TextChanged(object sender, EventArgs e)
        {
            // The name is the only text field whose edits trigger validation as well as marking
            // the control modified.
            this.IsModified = true;
            this.ValidateConfiguration();
        }

        private void HandleVolume_IsValidChanged(object sender, EventArgs e)
        {
            // Keeps this control's IsValid in step with the volume control's validity.
            this.ValidateConfiguration();
        }

        private void HandleVolume_ConnectionErrorOccurred(object sender, EventArgs<Exception> e)
        {
            // Volume connection errors are forwarded to this control's ErrorOccurred subscribers.
            this.OnErrorOccurred(e.Value);
        }

        #endregion

        private void uxVersionCommentContainer_Load(object sender, EventArgs e)
        {

        }
    }
}
