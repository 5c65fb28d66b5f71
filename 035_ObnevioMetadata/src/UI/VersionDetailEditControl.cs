/*
 * Edit panel for the comment and labels of the ObnevioVersionInfo held in Value. Edits reach the
 * model when each box loses focus rather than in SaveValue. The comment is stored trimmed; labels
 * are split from the trimmed input and stored only when none exceeds the length limit, with
 * IsValid reporting the result. Each value change calls LoadValue, which sets the comment box's
 * enabled state and the label fields' visibility from MetadataService.
 */
namespace Obnevio.Metadata.UI
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Obnevio.Metadata.ComponentModel;
    using Obnevio.Metadata.Services;
    using Obnevio.Metadata.UI.EditPanel;
    using Obnevio.Metadata.UI.Error;
    using Obnevio.Metadata.UI.Properties;

    public partial class VersionDetailEditControl : MetadataEditPanelControlBase
    {
        /// <summary>
        /// Upper bound, in characters, on each label checked in uxLabelValue_LostFocus; a label of
        /// exactly this length passes.
        /// </summary>
        private const int LFCR_MAX_LABLE_LENGTH = 200;
        /// <summary>
        /// Passed to ER.GetValidationError in the constructor; the resulting text is the entry
        /// GetValidationErrors returns.
        /// </summary>
        private const int ERR_LABEL_TOO_LARGE = 910;
        private bool loaded = false;

        public VersionDetailEditControl()
        {
            this.InitializeComponent();
            this.uxCommentTitle.AccessibleName = this.uxCommentTitle.Text = Resources.Metadata_Version_Comments_Colon;

            //align all values based on longestLabel & longestComment
            int longestItemRight = this.uxCommentTitle.Left + this.uxCommentTitle.Width + this.uxCommentTitle.Margin.Right;
            // Value boxes start to the right of the wider title. With a comment title at Left 3,
            // Width 70 and right margin 3 (edge 76), and a labels title edge of 56, both boxes
            // start at 76 plus their own left margin.
            if (longestItemRight < (this.uxLabelTitle.Left + this.uxLabelTitle.Width + this.uxLabelTitle.Margin.Right))
                longestItemRight = (this.uxLabelTitle.Left + this.uxLabelTitle.Width + this.uxLabelTitle.Margin.Right);

            this.uxCommentValue.Left = longestItemRight + this.uxCommentValue.Margin.Left;
            // Stretches the box to the control's right edge less its right margin, using the
            // control width at construction time.
            this.uxCommentValue.Width = this.Width - this.uxCommentValue.Left - this.uxCommentValue.Margin.Right;

            this.uxCommentTitle.AccessibleName = this.uxCommentTitle.Text = Resources.Metadata_Version_Comments_Colon;
            this.uxLabelTitle.AccessibleName = this.uxLabelTitle.Text = Resources.Labels_Colon;
            this.uxLabelValue.AccessibleName = this.uxLabelValue.Text = Resources.VersionDetailEditLabelValue_Text;
            this.uxLabelValue.Left = longestItemRight + this.uxLabelValue.Margin.Left;
            this.uxLabelValue.Width = this.Width - this.uxLabelValue.Left - this.uxLabelValue.Margin.Right;

            this.uxCommentValue.LostFocus += new EventHandler(this.uxCommentValue_LostFocus);
            this.uxLabelValue.LostFocus += new EventHandler(this.uxLabelValue_LostFocus);

            // The field initializer for validationErrors runs before this constructor body, so the
            // list already exists here.
            this.validationErrors.Add(ER.GetValidationError(ERR_LABEL_TOO_LARGE));
        }

        private void uxLabelValue_LostFocus(object sender, EventArgs e)
        {
            // make sure labels length are valid
            bool valid = true;
            string[] labels = ObnevioVersionInfo.GetLabelsFromString(this.uxLabelValue.InputText.Trim());
            // Any over-long label clears valid; on failure VersionInfo keeps its previous labels.
            foreach (string str in labels)
            {
                if (str.Length > LFCR_MAX_LABLE_LENGTH)
                    valid = false;
            }
            this.IsValid = valid;
            if (valid)
                this.VersionInfo.Labels = labels;
        }

        private void uxCommentValue_LostFocus(object sender, EventArgs e)
        {
            this.VersionInfo.Comment = uxCommentValue.Text.Trim();
        }

        protected override ICollection<string> GetValidationErrors()
        {
            return this.validationErrors;
        }

        private ObnevioVersionInfo VersionInfo
        {
            // An as-cast, so this is null when Value holds another type.
            get { return this.Value as ObnevioVersionInfo; }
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
            get { return typeof(ObnevioVersionInfo); }
        }

        private List<string> validationErrors = new List<string>();

        /// <summary>
        /// Raises the <see cref="MetadataEditPanelControlBase.ValueChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="MetadataValueChangedEventArgs"/> that contains the event data.</param>
        protected override void OnValueChanged(MetadataValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reapplies the service-driven enabled and visibility states for each new value.
            LoadValue();
        }

        /// <summary>
        /// Begins editing the property represented by this control.
        /// </summary>
        public override void EditProperty()
        {
            this.uxCommentValue.Focus();
        }

        /// <summary>
        /// Begins editing the value represented by this control.
        /// </summary>
        public override void EditValue()
        {
            // Repeated calls alternate focus: from the comment box to the labels box, and
            // otherwise to the comment box via EditProperty.
            if (this.uxCommentValue.ContainsFocus)
            {
                this.uxLabelValue.Focus();
                return;
            }
            this.EditProperty();
        }

        /// <summary>
        /// Resets the UI and underlying value of this control.
        /// </summary>
        public override void SaveValue()
        {
            return;
        }

        /// <summary>
        /// Refreshes the UI with the latest value from the underlying model.
        /// </summary>
        public override void LoadValue()
        {
            if (!this.loaded)
            {
                // Without a service, the controls keep their current enabled and visible states.
                if (MetadataService == null)
                    return;

                this.uxCommentValue.Enabled = MetadataService.OperationEnabled(MetadataOperation.VersionCommentSet);
                this.uxLabelTitle.Visible = MetadataService.OperationVisible(MetadataOperation.VersionLabelsTitle);
                // The labels title and its box both follow the same VersionLabelsTitle visibility
                // check.
                this.uxLabelValue.Visible = MetadataService.OperationVisible(MetadataOperation.VersionLabelsTitle);
            }
        }
    }
}
