using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.Collections;
using Obnevio.QuickFields.UI;
using Obnevio.UI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static Obnevio.UI.ControlWithTokens;
using static Obnevio.UI.LfMaskedField;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// The fields filter of a SELDEVEX setup: the entries' field values must meet one condition
    /// per chosen field.
    /// </summary>
    public class FieldsFilter2 : FilterBaseControl, ILFCEFilterControl
    {
        private readonly Button uxChooseFields;
        private readonly FieldFilterList uxFields;

        public FieldsFilter2()
        {
            uxFields = new FieldFilterList();
            uxFields.AutoSizeHeight = true;
            // The list starts below the collapsed header. UpdateHeight places the button below the
            // list.
            uxFields.Location = new System.Drawing.Point(16, CollapsedHeight + 4);
            uxFields.Width = 400;
            uxFields.Name = "uxFields";
            uxFields.ItemAdded += (sender, e) => OnValueChanged();
            uxFields.ItemRemoved += (sender, e) => OnValueChanged();
            uxFields.ItemValueChanged += (sender, e) => OnValueChanged();
            uxFields.HeightChanged += (sender, e) => UpdateHeight();
            // Validity matters only while the filter is selected; an unselected filter is always
            // valid.
            uxFields.IsValidChanged += (sender, e) => IsValid = !IsSelected || uxFields.IsValid;
            uxFields.BeforeFieldControlProcessesKeyDown += (sender, e) => BeforeFieldControlProcessesKeyDown?.Invoke(sender, e);
            uxFields.FieldControlHasTokenEquivalent += (sender, e) => FieldControlHasTokenEquivalent?.Invoke(sender, e);

            uxChooseFields = new Button();
            uxChooseFields.AutoSize = true;
            uxChooseFields.Name = "uxChooseFields";
            uxChooseFields.Text = Resources.SELDEVEX_Fields;
            uxChooseFields.Click += HandleChooseFields_Click;

            Controls.Add(uxFields);
            Controls.Add(uxChooseFields);
            FilterName = Resources.SELDEVEX_FilterByFields;
            // Applies the initial IsSelected to visibility, height and validity.
            OnIsSelectedChanged();
        }

        public event EventHandler<BeforeProcessingKeyDownEventArgs> BeforeFieldControlProcessesKeyDown;

        public event EventHandler<HasTokenEquivalentEventArgs> FieldControlHasTokenEquivalent;

        /// <summary>
        /// The tokens the field value editors offer.
        /// </summary>
        public List<TokenListMenuItem> Tokens
        {
            get { return uxFields.Tokens; }
            set { uxFields.Tokens = value; }
        }

        /// <inheritdoc/>
        public override bool IsConfigured => uxFields.ItemCount > 0;

        /// <inheritdoc/>
        public override void GetValue(SELDEVEXFilter value)
        {
            List<FieldFilter> fields = new List<FieldFilter>(uxFields.Values);
            // The fields are stored even when the filter is off, so they come back when it is
            // selected again.
            value.UseFieldsFilter = IsSelected && fields.Count > 0;
            value.Fields = fields;
        }

        /// <inheritdoc/>
        public override void SetValue(SELDEVEXFilter value)
        {
            // A filter marked in use but without fields shows as unselected.
            IsSelected = value.UseFieldsFilter && value.Fields != null && value.Fields.Count > 0;
            uxFields.Values = value.Fields != null ? value.Fields.ToArray() : new FieldFilter[0];
            // New rows need the repository's fields before they can be validated.
            OnFieldsRefreshed();
        }

        /// <summary>
        /// Called when the fields are loaded from the repository.
        /// </summary>
        public void OnFieldsRefreshed()
        {
            SELDEVEXSetupDialog dialog = ParentDialog;
            // Fields not loaded yet are passed as null, which marks every row as loading.
            uxFields.RefreshFields(dialog != null && dialog.AreFieldsLoaded ? dialog.Fields : null);
        }

        /// <summary>
        /// Called when the connection changed: the fields count as loading until they are
        /// refreshed.
        /// </summary>
        public void OnConnectionChanged()
        {
            uxFields.RefreshFields(null);
        }

        /// <inheritdoc/>
        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            uxFields.Visible = IsSelected;
            uxChooseFields.Visible = IsSelected;
            UpdateHeight();
            IsValid = !IsSelected || uxFields.IsValid;
        }

        private void UpdateHeight()
        {
            uxChooseFields.Location = new System.Drawing.Point(16, uxFields.Bottom + 4);
            // The height ends at the button while selected. Otherwise only the collapsed header
            // shows.
            Height = IsSelected ? uxChooseFields.Bottom : CollapsedHeight;
        }

        /// <summary>
        /// The fields chosen again keep their conditions; newly chosen ones start without values.
        /// </summary>
        private void HandleChooseFields_Click(object sender, EventArgs e)
        {
            SELDEVEXSetupDialog dialog = ParentDialog;
            // Fields can only be chosen once the repository's fields are loaded.
            if (dialog == null || !dialog.AreFieldsLoaded)
                return;

            using (EditFieldsForm form = new EditFieldsForm())
            {
                form.OnGetFieldsFromTemplate = (template) => dialog.GetFieldsByTemplate(template);
                // Earlier conditions are matched by name regardless of case. With duplicate names,
                // the last one wins.
                Dictionary<string, FieldFilter> oldFields = new Dictionary<string, FieldFilter>(StringComparer.CurrentCultureIgnoreCase);
                List<string> oldNames = new List<string>();
                foreach (FieldFilter field in uxFields.Values)
                {
                    oldNames.Add(field.Name);
                    oldFields[field.Name] = field;
                }

                form.SetAllFields(dialog.TemplateNames, dialog.Fields, oldNames, null);
                if (form.ShowDialog() != DialogResult.OK)
                    return;

                List<string> names = new List<string>();
                List<FieldFilter> chosen = new List<FieldFilter>();
                foreach (FieldProperties field in form.Fields)
                {
                    names.Add(field.Name);
                    FieldFilter filter;
                    // A newly chosen field starts with Equals and no values.
                    if (!oldFields.TryGetValue(field.Name, out filter))
                    {
                        filter = new FieldFilter();
                        filter.Name = field.Name;
                        filter.IsMultiValued = field.IsMultiValued;
                        filter.ConditionType = ConditionOperator.Equals;
                        filter.Values = new List<string>();
                    }
                    chosen.Add(filter);
                }

                // Rows are replaced only when the chosen names differ from the current ones, so an
                // unchanged choice keeps the rows and raises no change.
                if (!oldNames.HasSameContents(names, false, false))
                {
                    uxFields.Values = chosen.ToArray();
                    // The new rows need their repository fields and a fresh validation.
                    OnFieldsRefreshed();
                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// One field condition per row, each row checked against the repository's fields.
        /// </summary>
        private class FieldFilterList : MultivaluedControlBase<FieldFilter>
        {
            private List<TokenListMenuItem> tokens = new List<TokenListMenuItem>();
            private bool isValid = true;

            public event EventHandler IsValidChanged;

            public event EventHandler<BeforeProcessingKeyDownEventArgs> BeforeFieldControlProcessesKeyDown;

            public event EventHandler<HasTokenEquivalentEventArgs> FieldControlHasTokenEquivalent;

            public FieldFilterList()
            {
                ItemSpacing = 0;
            }

            public List<TokenListMenuItem> Tokens
            {
                get { return tokens; }
                set
                {
                    tokens = value;
                    // Rows already shown get the new list too. Each row's value control must be a
                    // FieldFilterControl2, or the cast throws.
                    foreach (MultivaluedItemBase<FieldFilter> item in Controls)
                    {
                        ((FieldFilterControl2)item.ValueControl).Tokens = value;
                    }
                }
            }

            public bool IsValid
            {
                get { return isValid; }
                private set
                {
                    // Raised only on a real change.
                    if (isValid != value)
                    {
                        isValid = value;
                        IsValidChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }

            /// <summary>
            /// Gives each row the repository's field of its name; null fields mark the rows as
            /// loading.
            /// </summary>
            public void RefreshFields(List<FieldProperties> fields)
            {
                foreach (MultivaluedItemBase<FieldFilter> item in Controls)
                {
                    FieldFilterControl2 control = (FieldFilterControl2)item.ValueControl;
                    FieldProperties found = null;
                    if (fields != null)
                    {
                        foreach (FieldProperties field in fields)
                        {
                            // Names match regardless of case; the first match wins.
                            if (string.Equals(field.Name, control.FieldName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                found = field;
                                break;
                            }
                        }
                    }
                    // A null list marks a row as loading. A loaded list without the name leaves
                    // Field null without loading, which Validate reports as not found.
                    control.FieldIsLoading = fields == null;
                    control.Field = found;
                }
                // Every row is checked again, since a row's validity depends on its field.
                ValidateAll();
            }

            protected override Control CreateValueControl()
            {
                FieldFilterControl2 control = new FieldFilterControl2();
                control.Tokens = tokens;
                control.BeforeFieldControlProcessesKeyDown += (sender, e) => BeforeFieldControlProcessesKeyDown?.Invoke(sender, e);
                control.FieldControlHasTokenEquivalent += (sender, e) => FieldControlHasTokenEquivalent?.Invoke(sender, e);
                return control;
            }

            /// <summary>
            /// A row is valid when its field exists, its operator suits the field and it has the
            /// values its operator needs; a row whose field is still loading counts as valid.
            /// </summary>
            protected override void Validate(MultivaluedItemBase<FieldFilter> item)
            {
                FieldFilterControl2 control = (FieldFilterControl2)item.ValueControl;
                FieldFilter value = control.Value;
                List<string> errors = new List<string>();
                if (control.Field == null)
                {
                    // A loading row still gets its message, but UpdateIsValid does not count it
                    // against the list.
                    errors.Add(control.FieldIsLoading ? Resources.SELDEVEX_StillLoadingFields_Validation : string.Format(Resources.SELDEVEX_Filter_FieldNotFound, control.FieldName));
                }
                else if (!FieldFilterControl2.IsOperatorSupported(value.ConditionType, value.IsMultiValued, value.FieldType))
                {
                    errors.Add(Resources.SELDEVEX_Filter_OperatorNotSupported);
                }
                else
                {
                    FieldFilterControl2.ValueStyle style = FieldFilterControl2.GetValueStyle(value.ConditionType);
                    // Empty values do not count. For example, values "5" and "" give 1, too few
                    // for an operator that needs two values.
                    int filled = value.Values.FindAll(x => !string.IsNullOrEmpty(x)).Count;
                    if (style == FieldFilterControl2.ValueStyle.Single && filled == 0)
                        errors.Add(Resources.SELDEVEX_NoFieldValue);
                    else if (style == FieldFilterControl2.ValueStyle.Double && filled < 2)
                        errors.Add(Resources.SELDEVEX_NeedBothFieldValues);
                    else if (style == FieldFilterControl2.ValueStyle.Multiple && filled == 0)
                        errors.Add(Resources.SELDEVEX_NoFieldValues);
                }
                control.ValidationErrors = errors.ToArray();
                // The list's validity is worked out again over all rows after each row is checked.
                UpdateIsValid();
            }

            private void UpdateIsValid()
            {
                bool valid = true;
                foreach (MultivaluedItemBase<FieldFilter> item in Controls)
                {
                    FieldFilterControl2 control = (FieldFilterControl2)item.ValueControl;
                    string[] errors = control.ValidationErrors;
                    // A loading row counts as valid even when it has errors.
                    valid &= errors == null || errors.Length == 0 || control.FieldIsLoading;
                }
                IsValid = valid;
            }
        }
    }
}
