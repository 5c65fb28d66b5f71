namespace Obnevio.Metadata.UI
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using Services;
    using UI.EditPanel;
    using UI.Properties;
    using Obnevio.Metadata.ComponentModel;

    /// <summary>
    /// Provides a user interface for editing a <see cref="ObnevioVersion"/> component.
    /// </summary>
    public partial class VersionEditControl : MetadataEditPanelControlBase , ICustomCategoryControl , IDynamicInstructionsControl
    {
        // indicates whether we made a local change to version control
        // any service action will reload the value, so we'll only start tracking the version if we've locally made this change
        // all other controls will also be notified of the change
        private bool versionControlled;
        private IVersionService versionService;

        #region Properties

        /// <summary>
        /// Resolved from Context on first use and cached only once non-null, so a missing service
        /// is looked up again on the next access. Callers must still handle null.
        /// </summary>
        private IVersionService VersionService
        {
            get
            {
                if (versionService == null)
                {
                    versionService = (IVersionService)Context.GetService(typeof(IVersionService));
                }
                return versionService;
            }
        }

        private ObnevioVersion Version
        {
            get
            {
                return Value as ObnevioVersion;
            }
        }

        /// <summary>
        /// Gets the type of the expected values.
        /// </summary>
        /// <value>
        /// The type of the expected values.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public override Type ExpectedValueType
        {
            get
            {
                return typeof(ObnevioVersion);
            }
        }

        /// <summary>
        /// Gets the current category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public string Category
        {
            get
            {
                return uxVerHist.Category;
            }
        }

        private bool showInstructions = true;
        public bool ShowInstructions
        {
            get
            {
                return showInstructions;
            }
            private set
            {
                // ShowInstructionsChanged is raised only when the value actually changes, so
                // repeated LoadValue calls do not fire it again.
                if (showInstructions != value)
                {
                    showInstructions = value;
                    if (ShowInstructionsChanged != null)
                    {
                        ShowInstructionsChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Occurs when the category has changed.
        /// </summary>
        public event EventHandler CategoryChanged;

        public event EventHandler ShowInstructionsChanged;

        #endregion Events

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionEditControl"/> class.
        /// </summary>
        public VersionEditControl()
        {
            this.InitializeComponent();
            this.uxStartVersion.AccessibleName = this.uxStartVersion.Text = Resources.StartTrackingVersion;
        }

        /// <summary>
        /// Handles the Click event of the uxStartVersion control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void uxStartVersion_Click(object sender, EventArgs e)
        {
            if (VersionService == null)
                return;

            // The service's answer is kept locally so SaveValue can compare it with the current
            // value later.
            this.versionControlled = VersionService.DoOperation(VersionOperations.StartVersionControl);

            // if local value changed update client controls (incl. us)
            // but only redraw our controls when the service state has changed
            ObnevioVersion val = Value as ObnevioVersion;
            // The value is replaced only when the service result differs from the current value.
            // Assigning Value goes through OnValueChanged and LoadValue, which swaps the button
            // for the history view.
            if (val != null && this.versionControlled != val.VersionControlled)
            {
                // A new instance built from the service result is assigned rather than changing
                // the flag on the existing value.
                ObnevioVersion ver = new ObnevioVersion(this.versionControlled);
                this.Value = ver;
                UpdateRelatedControls();
            }
        }

        /// <summary>
        /// Handles the CategoryChanged event of the uxVerHist control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void uxVerHist_CategoryChanged(object sender, EventArgs e)
        {
            if (CategoryChanged != null)
                CategoryChanged(this, EventArgs.Empty);
        }

        #region MetadataEditPanelControlBase Overrides

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            // The history control gets the same context so it can resolve services from the same
            // source as this control.
            this.uxVerHist.Context = this.Context;
        }

        /// <summary>
        /// Raises the <see cref="MetadataEditPanelControlBase.ValueChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="MetadataValueChangedEventArgs"/> that contains the event data.</param>
        protected override void OnValueChanged(MetadataValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            LoadValue();
        }

        /// <summary>
        /// Clearing VersionHistoryLoaded makes the LoadValue below pull the history again. Without
        /// it, LoadValue keeps the history it already shows.
        /// </summary>
        protected override void UpdateValue()
        {
            base.UpdateValue();
            ObnevioVersion ver = Version;
            if (ver != null && ver.VersionControlled)
            {
                ver.VersionHistoryLoaded = false;
                LoadValue();
            }
        }

        /// <summary>
        /// Begins editing the property represented by this control.
        /// </summary>
        public override void EditProperty()
        {
            ObnevioVersion ver = Version;
            if (ver == null)
                return;

            // Without version control the history is hidden, so focus goes to the start button
            // instead.
            if (!ver.VersionControlled)
            {
                uxStartVersion.Focus();
                return;
            }

            uxVerHist.EditProperty();
        }

        /// <summary>
        /// Begins editing the value represented by this control.
        /// </summary>
        public override void EditValue()
        {
            ObnevioVersion ver = Version;
            if (ver == null)
                return;
            // A value that is not version controlled has nothing editable, so this does nothing.
            if (ver.VersionControlled)
            {
                uxVerHist.EditValue();
            }
        }

        /// <summary>
        /// Resets the UI and underlying value of this control.
        /// </summary>
        public override void SaveValue()
        {
            ObnevioVersion ver = Version;
            if (ver == null)
                return;
            if (versionControlled && !ver.VersionControlled)
            {
                // only replaces the value if version control has been enabled
                // never disable version control
                ObnevioVersion nVal = new ObnevioVersion(versionControlled);
                this.Value = nVal;
            }
        }

        /// <summary>
        /// Refreshes the UI with the latest value from the underlying model.
        /// </summary>
        public override void LoadValue()
        {
            ObnevioVersion val = Version;
            if (val == null)
                return;

            // Untracked: show the start button and hide the history.
            if (!val.VersionControlled)
            {
                this.ShowInstructions = true;
                uxStartVersion.Visible = true;
                uxVerHist.Visible = false;
                // if the user can perform the operation, the button should be visible and enabled
                uxStartVersion.Enabled = VersionService != null && VersionService.CanDoOperation(VersionOperations.StartVersionControl);
            }
            else
            {
                this.ShowInstructions = false;
                uxStartVersion.Visible = false;
                // if the version history was already pulled, do nothing
                if (!val.VersionHistoryLoaded)
                {
                    // Returns before setting VersionHistoryLoaded, so a later call with a service
                    // available still loads the history.
                    if (VersionService == null)
                        return;

                    // The flag is set before the service calls. If they throw, the history is not
                    // requested again until UpdateValue clears the flag.
                    val.VersionHistoryLoaded = true;
                    VersionTabFlags flags = VersionService.GetFlags();
                    this.uxVerHist.Initialize(VersionService.GetEntryVersionHistory(), flags);
                    this.uxVerHist.Visible = true;
                }
            }
        }
        #endregion MetadataEditPanelControlBase Overrides
    }
}
