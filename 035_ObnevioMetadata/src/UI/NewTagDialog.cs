using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;
using Obnevio.Metadata.UI.Error;
using System;
using Lf = Obnevio.Metadata.UI.Properties.Resources;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// A dialog for creating new tags.
    /// </summary>
    public partial class NewTagDialog : FormWithLocalizer
    {
        private IMetadataService metadataService;
        private ObnevioTag newTag;
        /// <summary>
        /// Gets the name for creating new tag.
        /// </summary>
        private string NewTagName
        {
            get
            {
                // Leading and trailing spaces are never sent to the service.
                return uxName.Text.Trim();
            }
        }

        /// <summary>
        /// Gets the description for creating new tag.
        /// </summary>
        private string NewTagDescription
        {
            get
            {
                return uxDescription.Text.Trim();
            }
        }
        /// <summary>
        /// Gets the tag created by metadata service on Obnevio Server. 
        /// </summary>
        public ObnevioTag NewTag
        {
            get
            {
                // This stays null unless the service returned a tag on Create.
                return newTag;
            }
        }

        /// <summary>
        /// Initializes an instance with a metadata service.
        /// </summary>
        public NewTagDialog(IMetadataService metadataService)
        {
            InitializeComponent();
            this.AccessibleName = this.Text = Lf.NewTagDialog_Title;
            this.uxCancel.AccessibleName = this.uxCancel.Text = Lf.Cancel;
            this.uxCreate.AccessibleName = this.uxCreate.Text = Lf.Create;
            this.labelDescription.AccessibleName = this.labelDescription.Text = Lf.LabelDescription;
            this.labelName.AccessibleName = this.labelName.Text = Lf.Name_Colon;

            // The service is checked after the controls are built and labelled. On null, the form
            // is discarded.
            if (metadataService == null)
            {
                throw ER.NewArgumentNullException("metadataService");
            }
            this.metadataService = metadataService;
        }

        private void uxName_TextChanged(object sender, EventArgs e)
        {
            // The enabled state follows the raw text, while the name sent on Create is trimmed.
            this.uxCreate.Enabled = !string.IsNullOrEmpty(this.uxName.Text);
        }

        private void uxCreate_Click(object sender, EventArgs e)
        {
            // Exceptions from the service are not caught here and leave the click handler.
            ObnevioTag tag = this.metadataService.CreateNewTag(NewTagName, NewTagDescription);
            if (tag == null)
            {
                // uxCreate carries DialogResult.OK. Resetting the result keeps the dialog open
                // when no tag came back, so the user can retry.
                this.DialogResult = System.Windows.Forms.DialogResult.None;
            }
            else
            {
                this.newTag = tag;
            }
        }
    }
}
