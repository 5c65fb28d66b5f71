/*
 * An editor for a document class's name, count and connection profile. Initialize stores the class
 * and fills the fields. Each name or count edit sets IsModified and reruns ValidateConfiguration,
 * which sets each field's error message and updates IsValid. IsValidChanged is raised only when
 * IsValid flips. ApplyChanges writes the name and count back. Refresh and migrate requests from
 * the profile control are relayed outward. ConnectionError comes from outside and feeds the same
 * validation.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    public partial class GeneralPropertiesOptionControl : Obnevio.UI.RtlUserControl, IDocumentClassOptionControl
    {
        #region Private Fields

        private QF8DocumentClass docClass;
        private IServiceProvider serviceProvider;
        /// <summary>
        /// Starts true, so the first failing validation raises IsValidChanged.
        /// </summary>
        private bool isValid = true;
        private bool readOnly;
        private String connectionError = String.Empty;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Constructs the control.
        /// </summary>
        public GeneralPropertiesOptionControl():base()
        {
            InitializeComponent();
            // These subscriptions let outside code receive the profile control's requests through
            // this control's own events.
            this.uxConnectionProfile.RefreshRequested += new EventHandler(HandleConnectionProfile_RefreshRequested);
            this.uxConnectionProfile.MigrateRequested += new EventHandler(HandleConnectionProfile_MigrateRequested);
        }

        #endregion Public Constructors

        #region Public Events

        public event EventHandler RefreshRequested;
        public event EventHandler MigrateRequested;
        public event EventHandler IsValidChanged;
        public event EventHandler<EventArgs<Exception>> ErrorOccurred;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether the current control appears valid.
        /// </summary>
        public bool IsValid
        {
            get { return this.isValid; }
            protected set
            {
                if (this.isValid != value)
                {
                    this.isValid = value;
                    OnIsValidChanged();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether any changes were made to the option
        /// configuration since it was last saved.
        /// </summary>
        public bool IsModified { get; protected set; }

        /// <summary>
        /// Gets or sets whether this control is read-only.
        /// </summary>
        public bool ReadOnly
        {
            get { return this.readOnly; }
            set
            {
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    // Read-only is pushed to all three editors: name, count and connection
                    // profile.
                    this.uxName.ReadOnly = this.ReadOnly;
                    this.uxCountToken.ReadOnly = this.ReadOnly;
                    this.uxConnectionProfile.ReadOnly = this.ReadOnly;
                }
            }
        }

        public string HelpTopicID { get { return "Connection Information"; } }

        public String ConnectionError
        {
            get { return connectionError; }
            set
            {
                if (connectionError != value)
                {
                    connectionError = value;
                    // ValidateConfiguration reads the stored document class's name, so a changed
                    // value must not be set before Initialize.
                    this.ValidateConfiguration();
                }
            }
        }

        #endregion Public Properties

        #region Public Methods

        public void Initialize(QF8DocumentClass docClass, IServiceProvider serviceProvider)
        {
            // The class is stored before any field is filled. Setting the text below fires the
            // change handlers, which validate against it.
            this.docClass = docClass;
            this.serviceProvider = serviceProvider;

            this.uxName.Text = this.docClass.Name;
            this.uxCountToken.Value = this.docClass.Count;
            this.uxConnectionProfile.Initialize(this.docClass);

            // Filling the fields above runs the change handlers, which set IsModified. It is reset
            // here so a freshly loaded class reads as unmodified.
            this.IsModified = false;
        }

        public void ApplyChanges(QF8DocumentClass docClass)
        {
            // The count is stored as the text in the count control, including any leading zeros.
            this.docClass.Name = this.uxName.Text;
            this.docClass.Count = this.uxCountToken.Value;

            // Reports the class to the current session as modified. IsModified then stays false
            // until the next edit.
            BPManager.Instance.CurrentSession.MarkModified(docClass);

            this.IsModified = false;
        }

        #endregion Public Methods

        #region Protected Methods

        protected virtual void OnIsValidChanged()
        {
            if (IsValidChanged != null)
            {
                IsValidChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnErrorOccurred(Exception ex)
        {
            if (ErrorOccurred != null)
            {
                ErrorOccurred(this, new EventArgs<Exception>(ex));
            }
        }

        #endregion Protected Methods

        #region Private Methods

        protected void ValidateConfiguration()
        {
            String errorMessage = String.Empty;
            // A name equal to the stored one is accepted without calling ValidateName, and its
            // error message stays empty. Any other name must pass
            // DocumentClassDesigner.ValidateName.
            bool nameOk = this.docClass.Name == this.uxName.Text || DocumentClassDesigner.ValidateName(this.uxName.Text, out errorMessage);
            this.uxNameValidation.ErrorMessage = errorMessage;
            bool countOk = this.uxCountToken.IsValid;
            // The count message is empty when the count is valid, and otherwise explains whether
            // it is blank or has non-digits.
            this.uxCountValidation.ErrorMessage = this.uxCountToken.ValidationMessage;
            this.uxProfileValidation.ErrorMessage = ConnectionError;



            // Valid only when the name and count pass and no connection error is set.
            this.IsValid = nameOk && countOk && String.IsNullOrEmpty(ConnectionError);
        }

        private void HandleConnectionProfile_RefreshRequested(object sender, EventArgs e)
        {
            if (RefreshRequested != null)
            {
                // The original sender, the profile control, is passed on unchanged rather than
                // this control.
                RefreshRequested(sender, e);
            }
        }

        private void HandleConnectionProfile_MigrateRequested(object sender, EventArgs e)
        {
            if (MigrateRequested != null)
            {
                MigrateRequested(sender, e);
            }
        }

        private void HandleCountToken_ValueChanged(object sender, EventArgs e)
        {
            // Count and name edits both mark the control modified and revalidate at once, so
            // IsValid follows each keystroke.
            this.IsModified = true;
            this.ValidateConfiguration();
        }

        private void HandleName_TextChanged(object sender, EventArgs e)
        {
            this.IsModified = true;
            this.ValidateConfiguration();
        }

        #endregion Private Methods
    }
}
