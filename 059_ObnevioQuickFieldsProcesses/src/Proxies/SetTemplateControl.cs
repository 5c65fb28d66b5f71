using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel.SELDEVEX;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.UI;
using System.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [ToolboxItem(false)]
    public class SetTemplateControl : ProcessingBaseControl, IHeightDependsOnWidth
    {
        /// <summary>
        /// While set, selection changes made in code do not run validation and do not mark the
        /// setup as modified.
        /// </summary>
        bool loadingTemplate;

        private IContainer components;
        private CancelableComboBox uxTemplate;
        private Label uxAssignTemplateLabel;
        private FlowPanel uxContainer;
        private ValidationButton uxValidation;
        private AutoSizingCheckBox uxClearTemplateFields;

        /// <summary>
        /// Creates a new instance of the AssignTemplate control
        /// </summary>
        /// <param name="parentDialog"></param>
        public SetTemplateControl(SELDEVEXSetupDialog parentDialog)
            : base(parentDialog)
        {
            InitializeComponent();

            // Add images to the labels
            SetImage(uxAssignTemplateLabel);

            // Show the default validation message
            this.uxValidation.ErrorMessage = Resources.SELDEVEX_NoTemplateSelected;

            // If templates are already loaded
            OnMetadataRefreshed(SELDEVEXConnectionControl.MetadataType.Templates);

            // Resize the control if the flow panel changes heights
            uxClearTemplateFields.HeightChanged += this.HandleClearTemplateFields_HeightChanged;
        }

        /// <summary>
        /// Gets the SELDEVEXPostProcessBase action to add to the document processor
        /// </summary>
        override public SELDEVEXPostProcessBase Action
        {
            get
            {
                return new AssignTemplateAction()
                {
                    Template = this.Template,
                    ClearFieldsFromPreviousTemplate = this.uxClearTemplateFields.Checked,
                };
            }
            set
            {
                var action = (AssignTemplateAction)value;

                this.Template = action.Template;
                this.uxClearTemplateFields.Checked = action.ClearFieldsFromPreviousTemplate;
            }
        }

        /// <summary>
        /// Gets or sets the name of the template to use
        /// </summary>
        string Template
        {
            get
            {
                // This is null when nothing is selected.
                return (string)uxTemplate.SelectedItem;
            }
            set
            {
                if (value != null)
                {
                    // Find the template in the list
                    var index = -1;
                    for (int i = 0; i < uxTemplate.Items.Count; i++)
                    {
                        // The lookup ignores case, but Validate's Contains check depends on how
                        // TemplateNames compares, so a case-only difference may still be flagged.
                        if (string.Equals((string)uxTemplate.Items[i], value, StringComparison.CurrentCultureIgnoreCase))
                        {
                            index = i;
                            break;
                        }
                    }

                    // If it wasn't found, then add it
                    if (index == -1)
                    {
                        // A saved name the server does not list is still added and selected, so
                        // the setting is kept and Validate reports it.
                        index = uxTemplate.Items.Add(value);
                    }

                    // Make sure something is selected
                    uxTemplate.SelectedIndex = index;
                }
                else
                {
                    // If there are items, select the first
                    if (uxTemplate.Items.Count > 0)
                    {
                        // With no name given, the first template is chosen whenever the list has
                        // any.
                        uxTemplate.SelectedIndex = 0;
                    }
                    else
                    {
                        // Otherwise, nothing is allowed to be selected
                        uxTemplate.SelectedIndex = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Focuses the template list and opens its drop-down
        /// </summary>
        /// <returns></returns>
        override public bool Activate()
        {
            uxTemplate.Focus();
            uxTemplate.DroppedDown = true;
            return true;
        }

        public override void OnConnectionChanged()
        {
            // Call the base
            base.OnConnectionChanged();

            // Remove the current templates
            loadingTemplate = true;
            // The name is read before the list is cleared. It is put back as the only item so no
            // other template gets selected.
            var selectedTemplate = uxTemplate.SelectedIndex != -1 ? this.Template : null; // Needed so that other items are not selected in the view we switch to
            uxTemplate.Items.Clear();
            if (!string.IsNullOrEmpty(selectedTemplate))
            {
                this.Template = selectedTemplate;
            }
            loadingTemplate = false;

            // Validate
            this.Validate();
        }

        /// <summary>
        /// Lets the control know that a bit of metadata was refreshed
        /// </summary>
        /// <param name="type"></param>
        public override void OnMetadataRefreshed(SELDEVEXConnectionControl.MetadataType type)
        {
            // Call the base
            base.OnMetadataRefreshed(type);

            // React to specific changes
            if (type == SELDEVEXConnectionControl.MetadataType.Templates)
            {
                // Make sure that we have a parent dialog
                var parentDialog = ParentDialog;
                if (parentDialog != null && parentDialog.AreTemplatesLoaded)
                {
                    // Remove the current templates
                    var template = this.Template;
                    // The chosen name is kept across the reload. A name the server no longer has
                    // is added back, not dropped in silence.
                    loadingTemplate = true;
                    this.uxTemplate.Items.Clear();
                    // This repeats the check on the enclosing if, so it is always true here.
                    if (parentDialog.AreTemplatesLoaded)
                    {
                        uxTemplate.Items.AddRange(parentDialog.TemplateNames.ToArray());
                    }
                    if (!string.IsNullOrEmpty(template))
                    {
                        this.Template = template;
                    }
                    loadingTemplate = false;
                }

                // Validate
                this.Validate();
            }
        }

        /// <summary>
        /// Gets the height given a specific width
        /// </summary>
        /// <param name="proposedWidth"></param>
        /// <returns></returns>
        public int GetHeight(int proposedWidth)
        {
            // The checkbox sits at the bottom, so its top edge plus its height for the given width
            // gives the control's height.
            return this.uxClearTemplateFields.Top + this.uxClearTemplateFields.GetHeight(proposedWidth - this.uxClearTemplateFields.Margin.Horizontal);
        }

        /// <summary>
        /// Validates the configuration given
        /// </summary>
        override protected void Validate()
        {
            var parentDialog = ParentDialog;

            bool loading = false;
            var errorText = string.Empty;
            if (parentDialog != null && parentDialog.AreTemplatesLoaded)
            {
                if (string.IsNullOrEmpty(this.Template))
                {
                    // Missing arguments
                    errorText = Resources.SELDEVEX_NoTemplateSelected;
                }
                else if (!parentDialog.TemplateNames.Contains(this.Template))
                {
                    // The template doesn't exist
                    errorText = string.Format(Resources.TemplateDoesntExist, this.Template);
                }
            }
            else
            {
                // They may still be loading
                loading = true;
                errorText = Resources.SELDEVEX_StillLoadingTemplates_Validation;
            }

            // Update the UI
            uxValidation.IsLoading = loading;
            uxValidation.ErrorMessage = errorText;

            // See if this is valid
            this.IsValid = string.IsNullOrEmpty(errorText) || loading;
        }

        /// <summary>
        /// Called when the template index is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HandleTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loadingTemplate)
            {
                this.Validate();

                this.MarkModified();
            }
        }

        /// <summary>
        /// Called when the height of the clear fields checkbox changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleClearTemplateFields_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            this.Height = this.GetHeight(this.Width);
        }

        private void HandleClearTemplateFields_CheckedChanged(object sender, EventArgs e)
        {
            this.MarkModified();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetTemplateControl));
            this.uxAssignTemplateLabel = new Label();
            this.uxTemplate = new CancelableComboBox();
            this.uxContainer = new FlowPanel();
            this.uxValidation = new ValidationButton();
            this.uxClearTemplateFields = new AutoSizingCheckBox();
            this.uxContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxAssignTemplateLabel
            // 
            resources.ApplyResources(this.uxAssignTemplateLabel, "uxAssignTemplateLabel");
            this.uxAssignTemplateLabel.Name = "uxAssignTemplateLabel";
            // 
            // uxTemplate
            // 
            resources.ApplyResources(this.uxTemplate, "uxTemplate");
            this.uxTemplate.DropDownStyle = ComboBoxStyle.DropDownList;
            this.uxTemplate.DropDownWidth = 228;
            this.uxTemplate.FormattingEnabled = true;
            this.uxTemplate.InstructionTextColor = System.Drawing.SystemColors.GrayText;
            this.uxTemplate.IsDataLoaded = false;
            this.uxTemplate.Name = "uxTemplate";
            this.uxTemplate.UseDisplayNameAttributeToDisplay = false;
            this.uxTemplate.UserDelayLoadData = null;
            this.uxTemplate.SelectedIndexChanged += new EventHandler(this.HandleTemplate_SelectedIndexChanged);
            // 
            // uxContainer
            // 
            resources.ApplyResources(this.uxContainer, "uxContainer");
            this.uxContainer.ArrangeByTabOrder = true;
            this.uxContainer.Controls.Add(this.uxAssignTemplateLabel);
            this.uxContainer.Controls.Add(this.uxTemplate);
            this.uxContainer.Controls.Add(this.uxValidation);
            this.uxContainer.Name = "uxContainer";
            this.uxContainer.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.Grow | FlowPanel.AutoResize.Shrink;
            // 
            // uxValidation
            // 
            this.uxValidation.DisabledAlpha = 200;
            resources.ApplyResources(this.uxValidation, "uxValidation");
            this.uxValidation.Name = "uxValidation";
            this.uxValidation.RightToLeftLayout = false;
            // 
            // uxClearTemplateFields
            // 
            resources.ApplyResources(this.uxClearTemplateFields, "uxClearTemplateFields");
            this.uxClearTemplateFields.Name = "uxClearTemplateFields";
            this.uxClearTemplateFields.UseVisualStyleBackColor = true;
            this.uxClearTemplateFields.CheckedChanged += new EventHandler(this.HandleClearTemplateFields_CheckedChanged);
            // 
            // SetTemplateControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxClearTemplateFields);
            this.Controls.Add(this.uxContainer);
            this.Name = "SetTemplateControl";
            this.Controls.SetChildIndex(this.uxContainer, 0);
            this.Controls.SetChildIndex(this.uxClearTemplateFields, 0);
            this.uxContainer.ResumeLayout(false);
            this.uxContainer.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
