/*
 * Edits a document class's tag list and its AssignTagTokens flag, shown as the uxSetTagTokens
 * checkbox. Initialize stores the service provider, snapshots the flag and the Tags object, and
 * loads that Tags object into the uxTags grid. Grid events, checkbox changes and reset requests
 * all set IsModified. ApplyChanges then writes the checkbox state and the grid contents back into
 * the class's own Tags object. UpdateUI enables or disables the move buttons after initialization,
 * reset, a read-only change and each current-cell change.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    public partial class TagsOptionControl : RtlUserControl, IDocumentClassOptionControl
    {
        /// <summary>
        /// Value of AssignTagTokens captured by Initialize, which Reset restores to the checkbox.
        /// </summary>
        private bool initialAssignTags;
        /// <summary>
        /// Tags reference taken from the document properties in Initialize; Reset reloads the grid
        /// from this same object.
        /// </summary>
        private Tags initialTags;
        /// <summary>
        /// Starts true, and ValidateConfiguration only ever sets it to true.
        /// </summary>
        private bool isValid = true;
        private bool readOnly;
        private IServiceProvider serviceProvider;

        public TagsOptionControl()
        {
            InitializeComponent();

            // A reset request raised from inside the grid goes to the same handler as the uxReset
            // button.
            uxTags.TagsControl.RequestReset += new EventHandler(HandleTags_ResetRequested);
            uxTags.TagsControl.CurrentCellChanged += new EventHandler(HandleTags_CurrentCellChanged);
            uxTags.TagsControl.CurrentCellDirtyStateChanged += new EventHandler(HandleTags_CurrentCellDirtyStateChanged);
            uxTags.TagsControl.GetAvailableTokens += new EventHandler<RequestEventArgs<TokenListMenuItem[]>>(HandleTags_GetAvailableTokens);
            // Both row additions and removals use the one handler, which only flags the control as
            // modified.
            uxTags.TagsControl.RowsAdded += new DataGridViewRowsAddedEventHandler(HandleTags_RowsChanged);
            uxTags.TagsControl.RowsRemoved += new DataGridViewRowsRemovedEventHandler(HandleTags_RowsChanged);

            uxTags.TagsControl.Focus();
        }

        public event EventHandler IsValidChanged;
        public event EventHandler<EventArgs<Exception>> ErrorOccurred;

        public bool IsValid
        {
            get
            {
                return isValid;
            }
            protected set
            {
                // IsValidChanged fires only when the value actually changes, not on every
                // assignment.
                if (this.isValid != value)
                {
                    this.isValid = value;
                    OnIsValidChanged();
                }
            }
        }

        public bool IsModified
        {
            get;
            protected set;
        }

        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                // Assigning the current value does nothing; otherwise the grid, reset button and
                // checkbox follow the new state, and UpdateUI also disables the move buttons.
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    this.uxTags.TagsControl.ReadOnly = this.ReadOnly;
                    this.uxReset.Enabled = !this.ReadOnly;
                    this.uxSetTagTokens.Enabled = !this.ReadOnly;
                    this.UpdateUI();
                }
            }
        }

        public string HelpTopicID
        {
            get
            {
                return "Customizing Tags";
            }
        }

        private bool KeepExistingTags
        {
            get
            {
                return this.uxSetTagTokens.Checked;
            }
            set
            {
                this.uxSetTagTokens.Checked = value;
            }
        }

        public void Initialize(QF8DocumentClass docClass, IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;

            // With a null class only the service provider is stored; the snapshot and the grid
            // stay as they were.
            if (docClass != null)
            {
                QFDocumentProperties docProps = docClass.DocumentProperties;
                this.initialAssignTags = docProps.AssignTagTokens;
                // Changing Checked raises CheckedChanged, which sets IsModified, so IsModified is
                // cleared again after loading.
                this.KeepExistingTags = docProps.AssignTagTokens;
                this.initialTags = docProps.Tags;

                this.uxTags.InitializeTags(this.initialTags);
                this.UpdateUI();
                this.IsModified = false;
            }
        }

        public void ApplyChanges(QF8DocumentClass docClass)
        {
            docClass.DocumentProperties.AssignTagTokens = this.KeepExistingTags;
            // The grid is applied into the existing Tags object of the class rather than replacing
            // it.
            this.uxTags.ApplyTags(docClass.DocumentProperties.Tags);
            this.IsModified = false;
        }

        protected virtual void OnIsValidChanged()
        {
            if (this.IsValidChanged != null)
            {
                this.IsValidChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnErrorOccurred(Exception ex)
        {
            if (this.ErrorOccurred != null)
            {
                this.ErrorOccurred(this, new EventArgs<Exception>(ex));
            }
        }

        protected void ValidateConfiguration()
        {
            IsValid = true;
        }

        private void HandleTags_ResetRequested(object sender, EventArgs e)
        {
            this.Reset();
        }

        private void HandleMoveUpClicked(object sender, EventArgs e)
        {
            // Guards against clicks when the current row is already at the top.
            if (this.uxTags.CanMoveUp())
            {
                this.uxTags.MoveUp();
            }
        }

        private void HandleMoveDownClicked(object sender, EventArgs e)
        {
            if (this.uxTags.CanMoveDown())
            {
                this.uxTags.MoveDown();
            }
        }

        private void HandleTags_CurrentCellChanged(object sender, EventArgs e)
        {
            this.UpdateUI();
        }

        private void UpdateUI()
        {
            // When read-only, both buttons stay disabled whatever row is current.
            this.uxMoveDown.Enabled = !this.ReadOnly && this.uxTags.CanMoveDown();
            this.uxMoveUp.Enabled = !this.ReadOnly && this.uxTags.CanMoveUp();
        }

        private void HandleTags_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            this.IsModified = true;
        }

        private void Reset()
        {
            this.KeepExistingTags = this.initialAssignTags;
            this.uxTags.InitializeTags(this.initialTags);
            // A reset is reported as a modification even though it restores the initial values, so
            // the host still sees a pending change to apply.
            IsModified = true;
            this.UpdateUI();
        }

        private void HandleSetTagTokens_CheckedChanged(object sender, EventArgs e)
        {
            this.IsModified = true;
        }

        private void HandleTags_GetAvailableTokens(object sender, RequestEventArgs<TokenListMenuItem[]> e)
        {
            if (this.serviceProvider != null)
            {
                // The designer is requested under the BPItemDesigner type and cast; if no
                // provider, no service or a different designer type is found, e.Value is left
                // untouched.
                QF8DocumentClassDesigner designer = this.serviceProvider.GetService(typeof(BPItemDesigner)) as QF8DocumentClassDesigner;
                if (designer != null)
                {
                    // Post-processing tokens are included in the list offered to the grid.
                    e.Value = designer.GetTokenList(includePostProcessing: true).ToArray();
                }
            }
        }

        private void HandleTags_RowsChanged(object sender, EventArgs e)
        {
            this.IsModified = true;
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // Runs on every Dispose call, including when disposing is false, before the components
            // container is released.
            DordaRio.UnregisterControl(this);

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
