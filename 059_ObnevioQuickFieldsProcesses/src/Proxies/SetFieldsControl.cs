using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.UI;
using Obnevio.UI;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel.SELDEVEX;
using Obnevio.BatchProcessor.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Allows the user to specify a series of fields and their values.
    /// </summary>
    public partial class SetFieldsControl : ProcessingBaseControl, IHeightDependsOnWidth
    {
        private IFieldValidator validator;

        /// <summary>
        /// Validates the values of a field. A value that is the name of one of the tokens (in any
        /// case) is taken as that token, as a value in token syntax is, and is not validated.
        /// </summary>
        private bool ValidateField(FieldProperties field, object[] value, List<FieldValidationError> errors, IList<string> tokenNames)
        {
            object[] checkedValue = Array.ConvertAll(value, v => v is string && tokenNames.Contains(((string)v).Trim().ToLowerInvariant()) ? "%(" + ((string)v).Trim() + ")" : v);
            return this.validator.ValidateField(field, checkedValue, errors);
        }

        #region properties

        /// <summary>
        /// Get or set the AssignFieldsAction defined by this instance.
        /// </summary>
        public override SELDEVEXPostProcessBase Action
        {
            get
            {
                // A new action is built on every read from the current rows.
                return new AssignFieldsAction()
                {
                    Fields = this.Fields
                };
            }
            set
            {
                var assignFieldsAction = (AssignFieldsAction)value;
                var actionFields = assignFieldsAction.Fields;
                // The incoming list is copied so the action's own list isn't held.
                // UpdateFieldControls then clones each field into the row Tags.
                this.Fields = new List<PostProcessField>(actionFields);
            }
        }

        private List<PostProcessField> Fields
        {
            get
            {
                // A new list is built from the row Tags on every read, so changing the returned
                // list doesn't add or remove rows.
                List<PostProcessField> fields = new List<PostProcessField>();
                for (int i = 0; i < this.uxAssignFields.ControlCount; i++)
                {
                    var control = (FieldValueLinkLabel)this.uxAssignFields.GetControl(i);
                    var field = (PostProcessField)control.Tag;
                    fields.Add(field);
                }
                return fields;
            }
            set
            {
                // Store the name, value and multivalue status of each field in our control.
                this.UpdateFieldControls(value);
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Create a new instance of this control associated with the specified parent setup dialog.
        /// </summary>
        /// <param name="parentDialog">The dialog that contains this control.</param>
        public SetFieldsControl(SELDEVEXSetupDialog parentDialog)
            : base(parentDialog)
        {
            this.InitializeComponent();

            this.validator = new FieldValidation();

            this.SetImage(this.uxAssignFieldsLabel);

            this.uxAssignFields.HeightChanged += this.HandleAssignFields_HeightChanged;

            // This makes the host call Activate before the step is added, so the user picks fields
            // at once.
            this.ActivateBeforeAdding = true;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Display an interface that lets the user change the fields and values that are currently defined by this control.
        /// </summary>
        /// <returns>True if the user clicked the OK button</returns>
        public override bool Activate()
        {
            var dialog = this.ParentDialog;
            if (dialog == null)
            {
                return false;
            }

            // Field metadata must be available before the editor opens. A false result here
            // cancels the activation.
            if (!this.ShowWaitingForMetadataDialog(false))
            {
                return false;
            }

            using (var form = new EditFieldsForm())
            {
                form.HelpTopicID = "SELDEVEX Post-Processing";
                // Callback to get list of fields from a QuickFields template
                form.OnGetFieldsFromTemplate = (template) => dialog.GetFieldsByTemplate(template);

                // Build a list of the existing fields to start the selection process
                Dictionary<string, PostProcessField> lookup = new Dictionary<string, PostProcessField>();
                List<string> existingNames = new List<string>();
                foreach (var existingField in this.Fields)
                {
                    existingNames.Add(existingField.Name);
                    // The lookup is keyed by lowercase name so fields picked again in the editor
                    // keep their values even if the case differs. If two existing fields differ
                    // only in case, the later one wins.
                    lookup[existingField.Name.ToLower()] = existingField;
                }

                form.SetAllFields(dialog.TemplateNames, dialog.Fields, existingNames, null);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Build final list of fields.
                    List<string> finalNames = new List<string>();
                    List<PostProcessField> finalFields = new List<PostProcessField>();
                    foreach (var selectedField in form.Fields)
                    {
                        finalNames.Add(selectedField.Name);
                        // Existing fields keep their entered values, and only the multivalue flag
                        // and type are refreshed from the selection.
                        if (lookup.ContainsKey(selectedField.Name.ToLower()))
                        {
                            // Field exists, so update its type
                            // and add it to the final list in case it was removed.
                            var finalField = lookup[selectedField.Name.ToLower()];
                            finalField.IsMultiValued = selectedField.IsMultiValued;
                            finalField.FieldType = selectedField.Type;
                            finalFields.Add(finalField);
                        }
                        else
                        {
                            // Build a new field definition because this is a new one.
                            var newField = new PostProcessField();
                            newField.FieldType = selectedField.Type;
                            newField.IsMultiValued = selectedField.IsMultiValued;
                            newField.Name = selectedField.Name;
                            finalFields.Add(newField);
                        }
                    }

                    // Determine if the list of fields has changed.
                    bool fieldsChanged = !existingNames.HasSameContents(finalNames, false, false);
                    if (fieldsChanged)
                    {
                        this.Fields = finalFields;

                        // Immediately validate the fields.
                        this.Validate();

                        // Let the hosting dialog know we've visibly changed things.
                        this.MarkModified();
                    }

                    // The method returns true whenever OK is clicked, even if nothing changed.
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Respond to a change of connection by revalidating this control.
        /// </summary>
        public override void OnConnectionChanged()
        {
            base.OnConnectionChanged();
            this.Validate();
        }

        /// <summary>
        /// Respond to the refreshing of database/user definitions by refreshing the value lookup
        /// menus that we are showing.
        /// </summary>
        /// <param name="type">Which metadata types were refreshed?</param>
        public override void OnMetadataRefreshed(SELDEVEXConnectionControl.MetadataType type)
        {
            base.OnMetadataRefreshed(type);
            // Only a field metadata refresh can change the definitions the rows depend on, so
            // other refreshes are ignored here.
            if (type == SELDEVEXConnectionControl.MetadataType.Fields)
            {
                this.RefreshFieldDefinitions();
                this.Validate();
            }
        }

        /// <summary>
        /// Get the height required for this control to display all of its contents, assuming the specified width is available.
        /// </summary>
        /// <param name="proposedWidth">The width that might be available.</param>
        /// <returns>The height required of this control to display all of its contents assuming the specified width is available.</returns>
        public int GetHeight(int proposedWidth)
        {
            // Get the height of all controls.
            int customPropertyHeight = this.uxAssignFields.GetHeight(proposedWidth - this.uxAssignFields.Margin.Horizontal);

            // The total height is the panel's top offset plus its content height plus its bottom
            // margin. For example, a Top of 30, content of 100 and a bottom margin of 3 give 133.
            int newHeight = this.uxAssignFields.Top + customPropertyHeight + this.uxAssignFields.Margin.Bottom;

            return newHeight;
        }
        #endregion

        #region private/protected methods

        /// <summary>
        /// Ensure that this control is valid.
        /// </summary>
        protected override void Validate()
        {
            var errors = new List<string>();
            var dialog = this.ParentDialog;
            var isLoading = false;
            if (dialog == null || !dialog.AreFieldsLoaded)
            {
                isLoading = true;
                // With no dialog or unloaded fields, per-field checks are skipped and only the
                // loading message is reported.
                errors.Add(Resources.SELDEVEX_StillLoadingFields_Validation);
            }

            else
            {
                // Go through each of the values to see if they are valid for the associated fields.
                for (int i = 0; i < this.uxAssignFields.ControlCount; i++)
                {
                    var valueControl = (FieldValueLinkLabel)this.uxAssignFields.GetControl(i);
                    var field = (PostProcessField)valueControl.Tag;

                    // A null Field means no repository definition matched this row's name, and
                    // this is reported as an error even when values are set.
                    if (valueControl.Field == null)
                    {
                        errors.Add(string.Format(Resources.SELDEVEX_Filter_FieldNotFound, field.Name));
                    }
                    else
                    {
                        // Missing values are validated as an empty array so the validator always
                        // gets a non-null input.
                        object[] fieldValue = field.Values != null ? field.Values.ToArray() : new object[] { };
                        // Make sure the value is valid for this field.
                        var fieldErrors = new List<FieldValidationError>();
                        if (!this.ValidateField(valueControl.Field, fieldValue, fieldErrors, TokenNames))
                        {
                            // A failed validation that adds no error messages adds nothing to the
                            // list, so the control can still count as valid.
                            if (fieldErrors.Count > 0)
                            {
                                foreach (var fieldError in fieldErrors)
                                {
                                    // Save the field name at the beginning of the message so that the user knows what caused this problem.
                                    errors.Add(string.Format("{0}: {1}", field.Name, fieldError.Message));
                                }
                            }
                        }
                    }
                }
            }

            this.uxValidation.IsLoading = isLoading;
            this.uxValidation.ErrorMessages = errors.ToArray();

            // Loading errors are shown on the validation button but never mark the control
            // invalid. This keeps the host from blocking while field metadata is still arriving.
            this.IsValid = errors.Count == 0 || isLoading;
        }
        #endregion

        #region Event Handlers and Callbacks
        private void HandleAssignFields_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            // The control resizes itself to the width it already has whenever the list grows or
            // shrinks.
            this.Height = this.GetHeight(this.Width);
        }

        private void HandleEdit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Activate();
        }
        #endregion

        #region helper methods

        private void UpdateFieldControls(List<PostProcessField> fields)
        {
            // Controls holds a label and a value control for each field, so halving the count
            // gives the number of rows. Three fields give six controls and a count of 3.
            int originalControlCount = this.uxAssignFields.Controls.Count / 2;

            this.uxAssignFields.SuspendLayout();

            // Add or remove controls as needed.
            if (fields.Count < originalControlCount)
            {
                // Trailing rows past the new field count are cleared from the panel before being
                // disposed. Rows below the new count are kept and reused by the data loop further
                // down.
                for (int i = fields.Count; i < originalControlCount; i++)
                {
                    var label = this.uxAssignFields.GetLabel(i);
                    var control = (FieldValueLinkLabel)this.uxAssignFields.GetControl(i);
                    this.uxAssignFields.SetLabel(i, null);
                    this.uxAssignFields.SetControl(i, null);
                    label.Dispose();
                    // Unhooking the handler on a control that is about to be disposed keeps it
                    // from reaching Validate or MarkModified after its row is gone.
                    control.ValueChanged -= this.HandleControl_ValueChanged;
                    control.Dispose();
                }
            }
            else
            {
                // Create as many controls as we need to accomodate all of the fields.
                for (int i = originalControlCount; i < fields.Count; i++)
                {
                    // Align things so that the first element has no vertical margin.
                    int labelMargin = i == 0 ? 0 : 3;

                    // Create a label.
                    var label = new Label();
                    label.Margin = new Padding(0, labelMargin, 0, 0);
                    label.AutoSize = true;
                    // The label to be displayed for inclusion in the FlowPanelWithLabels
                    label.UseMnemonic = false;
                    this.uxAssignFields.SetLabel(i, label);

                    // Create a field value control.
                    var valueControl = new FieldValueLinkLabel();
                    valueControl.AutoSize = false;
                    valueControl.AutoSizeHeight = true;
                    valueControl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                    valueControl.TabStop = true;
                    valueControl.SpaceClicksLink = true;

                    // Set the value control's margin. Indent it a bit, align top with the label, and create a
                    // bit of vertical space for this control and the next.
                    valueControl.Margin = new Padding(12, labelMargin, 0, 0);

                    // Set the blank value text. This is displayed when there is no value specified for a field, and the field is
                    // not restricted to a specific list of values.
                    valueControl.BlankValueText = Resources.SELDEVEX_FieldValueNotSet;
                    valueControl.ValueChanged += this.HandleControl_ValueChanged;
                    valueControl.Tokens = new List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>(ProcessingBaseControl.BaseTokens);

                    this.uxAssignFields.SetControl(i, valueControl);
                }
            }

            // Set the data for each control.
            for (int i = 0; i < fields.Count; i++)
            {
                var label = this.uxAssignFields.GetLabel(i);
                var valueControl = (FieldValueLinkLabel)this.uxAssignFields.GetControl(i);
                label.Text = fields[i].Name;
                // The Tag holds a clone, so edits made through HandleControl_ValueChanged change
                // the copy and not the caller's list. The Fields getter reads these Tags back.
                valueControl.Tag = fields[i].Clone();
                valueControl.AllowMultipleValues = fields[i].IsMultiValued;
                valueControl.Value = fields[i].Values != null ? fields[i].Values.ToArray() : new string[] { };
            }

            // Newly created or reused rows have no field definition yet, so lookups run only after
            // every Tag has been set.
            this.RefreshFieldDefinitions();
            this.uxAssignFields.ResumeLayout(true);
        }

        private void RefreshFieldDefinitions()
        {
            // Get the current metadata and field definitions.
            var dialog = this.ParentDialog;
            List<FieldProperties> fields = null;
            var waitingForData = true;
            if (dialog != null && dialog.AreFieldsLoaded)
            {
                fields = dialog.Fields;
                waitingForData = false;
            }

            // Go through each of the controls.
            for (int i = 0; i < this.uxAssignFields.ControlCount; i++)
            {
                // Get the control and its associated data.
                var valueControl = (FieldValueLinkLabel)this.uxAssignFields.GetControl(i);
                // While metadata is loading, each row shows the loading text and is disabled, so
                // values can't be edited against definitions that haven't arrived.
                valueControl.FieldNullText = waitingForData ? Resources.SELDEVEX_LoadingField : Resources.SELDEVEX_FieldNotFound;
                valueControl.Enabled = !waitingForData;
                var field = (PostProcessField)valueControl.Tag;
                // The name match here is case-sensitive, while Activate matches existing fields
                // case-insensitively. A stored name that differs only in case leaves Field null
                // and shows the not-found text.
                valueControl.Field = fields != null ? (from x in fields where string.Equals(x.Name, field.Name) select x).FirstOrDefault() : null;
            }
        }

        private void HandleControl_ValueChanged(object sender, EventArgs e)
        {
            var senderControl = (FieldValueLinkLabel)sender;
            var action = (PostProcessField)senderControl.Tag;
            var newValues = new List<string>(senderControl.Value);
            // The values are compared with both flags set to true, and an edit that produces
            // matching contents neither revalidates nor marks the step modified.
            if (!newValues.HasSameContents(action.Values, true, true))
            {
                action.Values = newValues;
                this.Validate();

                // Note that we've made a change.
                this.MarkModified();
            }
        }
        #endregion
    }
}
