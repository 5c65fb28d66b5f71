using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;
using System;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// One row of the tags filter: the tag's name and whether entries must have the tag set or
    /// not set.
    /// </summary>
    public class TagFilterControl2 : UserControl, MultivaluedControlBase<TagFilter>.IValueControl<TagFilter>
    {
        private readonly Label uxTagName;
        private readonly ComboBox uxCriteria;
        private readonly ValidationButton uxValidation;
        private string[] validationErrors;
        private TagProperties tag;
        private int tagId;
        private bool tagIsLoading;

        public TagFilterControl2()
        {
            uxTagName = new Label();
            uxTagName.AutoEllipsis = true;
            uxTagName.Location = new System.Drawing.Point(0, 3);
            uxTagName.Name = "uxTagName";
            uxTagName.Size = new System.Drawing.Size(120, 17);

            uxCriteria = new ComboBox();
            uxCriteria.DropDownStyle = ComboBoxStyle.DropDownList;
            uxCriteria.Items.AddRange(new object[] { Resources.SELDEVEX_TagIsSet, Resources.SELDEVEX_TagIsNotSet });
            uxCriteria.Location = new System.Drawing.Point(124, 0);
            uxCriteria.Name = "uxCriteria";
            uxCriteria.Size = new System.Drawing.Size(110, 21);
            uxCriteria.SelectedIndex = 0;
            uxCriteria.SelectedIndexChanged += HandleCriteria_SelectedIndexChanged;
            uxCriteria.KeyDown += HandleCriteria_KeyDown;

            uxValidation = new ValidationButton();
            uxValidation.Location = new System.Drawing.Point(238, 2);
            uxValidation.Name = "uxValidation";
            uxValidation.Size = new System.Drawing.Size(16, 16);

            Controls.Add(uxTagName);
            Controls.Add(uxCriteria);
            Controls.Add(uxValidation);
            Size = new System.Drawing.Size(256, 23);
        }

        public event EventHandler<ChangedEventArgs<TagFilter>> ValueCommitted;
        public event EventHandler ValueModified;
        public event KeyEventHandler KeyPressed;

        /// <summary>
        /// Gets or sets the value of the row. Each read builds a new filter.
        /// </summary>
        public TagFilter Value
        {
            get
            {
                TagFilter value = new TagFilter();
                value.Name = TagName;
                value.Id = tag != null ? tag.Id : tagId;
                value.Toggled = uxCriteria.SelectedIndex == 0;
                return value;
            }
            set
            {
                TagName = value != null ? value.Name : string.Empty;
                tagId = value != null ? value.Id : 0;
                uxCriteria.SelectedIndex = value == null || value.Toggled ? 0 : 1;
            }
        }

        public MultivaluedItemBase<TagFilter> Parent { get; set; }

        public string TagName
        {
            get { return uxTagName.Text; }
            private set { uxTagName.Text = value; }
        }

        /// <summary>
        /// The repository's tag of this name, or null when the repository has none (or has not
        /// loaded its tags yet).
        /// </summary>
        public new TagProperties Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Whether the repository's tags are still loading; the criteria cannot be changed meanwhile.
        /// </summary>
        public bool TagIsLoading
        {
            get { return tagIsLoading; }
            set
            {
                tagIsLoading = value;
                uxCriteria.Enabled = !value;
            }
        }

        /// <summary>
        /// The errors the validation button shows.
        /// </summary>
        public string[] ValidationErrors
        {
            get { return validationErrors; }
            set
            {
                validationErrors = value;
                uxValidation.ErrorMessage = value == null ? string.Empty : string.Join(Environment.NewLine, value);
            }
        }

        private void HandleCriteria_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValueModified?.Invoke(this, EventArgs.Empty);
            ValueCommitted?.Invoke(this, new ChangedEventArgs<TagFilter>(null, null));
        }

        private void HandleCriteria_KeyDown(object sender, KeyEventArgs e)
        {
            KeyPressed?.Invoke(this, e);
        }
    }
}
