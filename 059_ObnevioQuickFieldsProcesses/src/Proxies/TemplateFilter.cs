/*
 * A collapsible filter control picks one template name from a drop-down list and copies it to and
 * from a SELDEVEXFilter, including a special no-template entry. OnTemplatesRefreshed rebuilds the
 * list from the parent dialog's template names, and OnConnectionChanged empties it. Both keep the
 * previous choice by selecting it again, adding it to the list if it is not there. The
 * loadingTemplate flag is set during these rebuilds, so the selection changes they cause neither
 * validate nor raise the value-changed notification; validation then runs once afterwards.
 * Validation shows a loading state until the dialog reports its templates loaded, then flags an
 * empty choice or a name the dialog does not list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Represents a template filter control within a SELDEVEX setup.
    /// </summary>
    public class TemplateFilter : FilterBaseControl
    {
        /// <summary>
        /// True while the item list is being cleared and refilled.
        /// HandleTemplate_SelectedIndexChanged does nothing while it is set.
        /// </summary>
        private bool loadingTemplate;

        /// <summary>
        /// Constructs a new instance of the TemplateFilter control.
        /// </summary>
        public TemplateFilter()
        {
            InitializeComponent();
            FilterName = Resources.SELDEVEX_FilterByTemplate;
        }

        /// <inheritdoc />
        public override bool IsConfigured => !string.IsNullOrEmpty(Template);

        private string Template
        {
            // Returns null when nothing is selected. The name comes back in the list item's own
            // casing, not the casing that was set.
            get => (string)uxTemplate.SelectedItem;
            set
            {
                if (value != null)
                {
                    // The first item equal to the value under a current-culture, case-insensitive
                    // comparison is chosen. Example: with items [no-template entry, "Invoice"],
                    // setting "invoice" selects index 1. Setting "Report" instead appends it as
                    // index 2 and selects it, so a name the dialog does not know still shows and
                    // ValidateTemplate then reports it missing.
                    int pos = -1;
                    for (int i = 0; i < uxTemplate.Items.Count; i++)
                    {
                        if (string.Equals((string)uxTemplate.Items[i], value, StringComparison.CurrentCultureIgnoreCase))
                        {
                            pos = i;
                            break;
                        }
                    }

                    if (pos == -1)
                    {
                        pos = uxTemplate.Items.Add(value);
                    }

                    uxTemplate.SelectedIndex = pos;
                }
                else if (uxTemplate.Items.Count > 0)
                {
                    // A null value selects the first item; after a loaded refresh, that is the
                    // no-template entry. With an empty list, the selection is cleared instead.
                    uxTemplate.SelectedIndex = 0;
                }
                else
                {
                    uxTemplate.SelectedIndex = -1;
                }
            }
        }

        /// <inheritdoc />
        public override void GetValue(SELDEVEXFilter value)
        {
            // A deselected filter reports an empty template and leaves UseNoTemplateFilter as it
            // is on the passed object.
            if (!IsSelected)
            {
                value.Template = string.Empty;
                return;
            }

            // The no-template entry is reported as a flag with an empty name, not as a template
            // name.
            if (Template == Resources.SELDEVEXToolbarNoTemplate)
            {
                value.UseNoTemplateFilter = true;
                value.Template = string.Empty;
                return;
            }

            value.Template = Template;
        }

        /// <inheritdoc />
        public override void SetValue(SELDEVEXFilter value)
        {
            // An empty Template without UseNoTemplateFilter loads as unselected.
            if (string.IsNullOrEmpty(value.Template) && !value.UseNoTemplateFilter)
            {
                IsSelected = false;
                return;
            }

            // UseNoTemplateFilter takes precedence over any template name stored with it.
            if (value.UseNoTemplateFilter)
            {
                IsSelected = true;
                Template = Resources.SELDEVEXToolbarNoTemplate;
                return;
            }

            IsSelected = true;
            Template = value.Template;
        }

        /// <summary>
        /// The SELDEVEX parent dialog's connection has changed.
        /// </summary>
        public void OnConnectionChanged()
        {
            loadingTemplate = true;
            // Only a current selection is kept. After the clear, the setter finds nothing to
            // match, so it adds the kept name back as the list's only item.
            string existingTemplate = uxTemplate.SelectedIndex != -1 ? Template : null;
            uxTemplate.Items.Clear();
            if (!string.IsNullOrEmpty(existingTemplate))
            {
                Template = existingTemplate;
            }
            loadingTemplate = false;
            // Runs after the flag is cleared, so the rebuilt state is validated exactly once.
            ValidateTemplate();
        }

        /// <summary>
        /// The list of templates has been updated.
        /// </summary>
        public void OnTemplatesRefreshed()
        {
            SELDEVEXSetupDialog parent = ParentDialog;
            if (parent?.AreTemplatesLoaded == true)
            {
                _ = parent.TemplateNames;
            }

            // Read before clearing, because clearing the items drops the selection.
            string existing = Template;
            loadingTemplate = true;
            uxTemplate.Items.Clear();
            if (parent?.AreTemplatesLoaded == true)
            {
                // The no-template entry always goes first, followed by the dialog's names in their
                // order. If templates are not loaded, the list stays empty apart from a restored
                // previous choice.
                uxTemplate.Items.Add(Resources.SELDEVEXToolbarNoTemplate);
                uxTemplate.Items.AddRange(parent.TemplateNames.ToArray());
            }
            if (!string.IsNullOrEmpty(existing))
            {
                Template = existing;
            }
            loadingTemplate = false;
            ValidateTemplate();
        }

        /// <inheritdoc />
        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            uxTemplate.Enabled = IsSelected;
            if (IsSelected)
            {
                Height = uxContainer.Bottom;
            }
            else
            {
                Height = CollapsedHeight;
            }

            ValidateTemplate();
        }

        private void HandleTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes made while the list is rebuilt are ignored here; the rebuilding
            // method validates afterwards.
            if (!loadingTemplate)
            {
                ValidateTemplate();
                OnValueChanged();
            }
        }

        private void ValidateTemplate()
        {
            SELDEVEXSetupDialog dialog = ParentDialog;
            string errorMessage = string.Empty;
            bool isValidationLoader = false;
            // A missing parent dialog is treated the same as templates that are still loading.
            if (dialog != null && dialog.AreTemplatesLoaded)
            {
                if (string.IsNullOrEmpty(Template))
                {
                    errorMessage = Resources.SELDEVEX_NoTemplateSelected;
                }
                else if (Template != Resources.SELDEVEXToolbarNoTemplate && !dialog.TemplateNames.Contains(Template))
                {
                    // The no-template entry skips the existence check because it is not one of the
                    // dialog's names.
                    errorMessage = string.Format(Resources.TemplateDoesntExist, Template);
                }
            }
            else
            {
                isValidationLoader = true;
                errorMessage = Resources.SELDEVEX_StillLoadingTemplates_Validation;
            }

            uxValidation.IsLoading = isValidationLoader;
            uxValidation.ErrorMessage = errorMessage;
            // A deselected filter and a still-loading list both count as valid, even when a
            // message is shown. Otherwise the filter is valid only when there is no error message.
            IsValid = !IsSelected || isValidationLoader || string.IsNullOrEmpty(uxValidation.ErrorMessage);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplateFilter));
            uxTemplate = new Obnevio.UI.ComboBoxEx();
            uxErrorValidationStrip = new System.Windows.Forms.ContextMenuStrip(components);
            uxErrorLabel = new System.Windows.Forms.ToolStripMenuItem();
            uxValidation = new Obnevio.UI.ValidationButton();
            uxContainer = new Obnevio.UI.FlowPanel();
            this.uxErrorValidationStrip.SuspendLayout();
            this.uxContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxTemplate
            // 
            resources.ApplyResources(this.uxTemplate, "uxTemplate");
            this.uxTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxTemplate.DropDownWidth = 258;
            this.uxTemplate.FormattingEnabled = true;
            this.uxTemplate.InstructionTextColor = System.Drawing.SystemColors.GrayText;
            this.uxTemplate.IsDataLoaded = false;
            this.uxTemplate.Name = "uxTemplate";
            this.uxTemplate.UseDisplayNameAttributeToDisplay = false;
            this.uxTemplate.UserDelayLoadData = null;
            this.uxTemplate.SelectedIndexChanged += new System.EventHandler(this.HandleTemplate_SelectedIndexChanged);
            // 
            // uxErrorValidationStrip
            // 
            this.uxErrorValidationStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxErrorLabel});
            this.uxErrorValidationStrip.Name = "errorValidationStrip";
            this.uxErrorValidationStrip.ShowImageMargin = false;
            resources.ApplyResources(this.uxErrorValidationStrip, "uxErrorValidationStrip");
            // 
            // uxErrorLabel
            // 
            resources.ApplyResources(this.uxErrorLabel, "uxErrorLabel");
            this.uxErrorLabel.Name = "uxErrorLabel";
            // 
            // uxValidation
            // 
            this.uxValidation.DisabledAlpha = ((byte)(200));
            resources.ApplyResources(this.uxValidation, "uxValidation");
            this.uxValidation.Name = "uxValidation";
            this.uxValidation.RightToLeftLayout = false;
            // 
            // uxContainer
            // 
            resources.ApplyResources(this.uxContainer, "uxContainer");
            this.uxContainer.ArrangeByTabOrder = true;
            this.uxContainer.Controls.Add(this.uxTemplate);
            this.uxContainer.Controls.Add(this.uxValidation);
            this.uxContainer.Name = "uxContainer";
            this.uxContainer.ResizeControlsToFitHorizontally = ((Obnevio.UI.FlowPanel.AutoResize)((Obnevio.UI.FlowPanel.AutoResize.InputControlWhenAlone | Obnevio.UI.FlowPanel.AutoResize.InputControlWhenMultiline)));
            // 
            // TemplateFilter
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxContainer);
            this.Name = "TemplateFilter";
            this.Controls.SetChildIndex(this.uxContainer, 0);
            this.uxErrorValidationStrip.ResumeLayout(false);
            this.uxContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private Obnevio.UI.ComboBoxEx uxTemplate;
        private System.Windows.Forms.ContextMenuStrip uxErrorValidationStrip;
        private System.Windows.Forms.ToolStripMenuItem uxErrorLabel;
        private Obnevio.UI.ValidationButton uxValidation;
        private Obnevio.UI.FlowPanel uxContainer;

        #endregion
    }
}
