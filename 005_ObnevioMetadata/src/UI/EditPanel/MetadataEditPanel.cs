namespace Obnevio.Metadata.UI.EditPanel
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.Metadata.ComponentModel;

    /// <summary>
    /// One panel of a MetadataEditPanelContainer: the edit control of one MetadataProperty
    /// property, under the page's instructions when it has some.
    /// </summary>
    public class MetadataEditPanel : RtlUserControl
    {
        private Label uxInstructions;
        private Panel uxControlHost;

        public MetadataEditPanel(MetadataEditPanelControlBase editControl, PropertyDescriptor property, ObnevioMetadataPage page,
            EditPanelLocation location, EditPanelDisplayOptionsAttribute displayOptions, string instructions)
        {
            this.EditControl = editControl;
            this.Property = property;
            this.MetadataPage = page;
            this.EditPanelLocation = location;
            this.Category = property.Name;
            this.Instructions = instructions;

            this.SuspendLayout();
            this.uxControlHost = new Panel();
            this.uxControlHost.Dock = DockStyle.Fill;
            this.uxControlHost.Padding = new Padding(3);
            if (displayOptions != null)
            {
                if (displayOptions.UseBorderStyle)
                    this.uxControlHost.BorderStyle = displayOptions.BorderStyle;
                this.uxControlHost.AutoScroll = displayOptions.Scrollable;
            }
            editControl.Dock = location == EditPanelLocation.Properties ? DockStyle.Fill : DockStyle.Top;
            this.uxControlHost.Controls.Add(editControl);
            this.Controls.Add(this.uxControlHost);

            this.uxInstructions = new Label();
            this.uxInstructions.Dock = DockStyle.Top;
            this.uxInstructions.AutoSize = false;
            this.uxInstructions.Height = 34;
            this.uxInstructions.Padding = new Padding(3);
            this.uxInstructions.Text = instructions ?? string.Empty;
            this.Controls.Add(this.uxInstructions);
            IDynamicInstructionsControl dynamic = editControl as IDynamicInstructionsControl;
            if (dynamic != null)
                dynamic.ShowInstructionsChanged += (sender, e) => UpdateInstructions();
            UpdateInstructions();

            if (location != EditPanelLocation.Properties)
            {
                this.Dock = DockStyle.Top;
                this.Height = editControl.Height + this.uxControlHost.Padding.Vertical + (this.uxInstructions.Visible ? this.uxInstructions.Height : 0);
            }
            else
            {
                this.Dock = DockStyle.Fill;
            }
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Gets the control that edits the property.
        /// </summary>
        public MetadataEditPanelControlBase EditControl { get; private set; }

        /// <summary>
        /// Gets the edited property of the MetadataProperty.
        /// </summary>
        public PropertyDescriptor Property { get; private set; }

        /// <summary>
        /// Gets the metadata page of the panel.
        /// </summary>
        public ObnevioMetadataPage MetadataPage { get; private set; }

        /// <summary>
        /// Gets where the container shows the panel.
        /// </summary>
        public EditPanelLocation EditPanelLocation { get; private set; }

        /// <summary>
        /// Gets the key of the panel's tab (the property name).
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// Gets the instructions shown above the control.
        /// </summary>
        public string Instructions { get; private set; }

        /// <summary>
        /// Gets the tab text: the edit control's own category when it has one, else the
        /// property's category.
        /// </summary>
        public string CategoryText
        {
            get
            {
                ICustomCategoryControl custom = this.EditControl as ICustomCategoryControl;
                if (custom != null && !string.IsNullOrEmpty(custom.Category))
                    return custom.Category;
                return this.Property.Category;
            }
        }

        internal void ApplyTheme(IEditPanelTheme theme)
        {
            if (theme == null)
                return;
            this.BackColor = theme.PanelBackColor;
            this.ForeColor = theme.PanelTextColor;
            this.uxInstructions.BackColor = theme.FooterPanelBackColor;
            this.EditControl.Theme = theme;
        }

        private void UpdateInstructions()
        {
            IDynamicInstructionsControl dynamic = this.EditControl as IDynamicInstructionsControl;
            bool show = !string.IsNullOrEmpty(this.Instructions) && (dynamic == null || dynamic.ShowInstructions);
            this.uxInstructions.Visible = show;
        }
    }
}
