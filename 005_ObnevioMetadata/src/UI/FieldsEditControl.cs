namespace Obnevio.Metadata.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Obnevio.Metadata.ComponentModel;
    using Obnevio.Metadata.UI.Properties;

    /// <summary>
    /// The fields page: the template name, the repository's templates to choose from, and one
    /// FieldEditControl for each field of the ObnevioTemplateField value's template and each other
    /// field it holds (one per value for a multi-valued field, plus an empty one
    /// that takes a new value). Each edit is written to the field at once and every field is
    /// checked with FieldValidation; IsValid is false while any field breaks its rules.
    /// </summary>
    public class FieldsEditControl : MetadataEditPanelControlBase
    {
        private Label uxTemplate;
        private ComboBox uxTemplates;
        private LinkLabel uxAddRemove;
        private TableLayoutPanel uxFields;
        private ErrorProvider uxErrors;
        /// <summary>
        /// Each field's editors in row order; every list holds at least one editor, which Validate
        /// relies on when it clamps an error index.
        /// </summary>
        private readonly Dictionary<ObnevioField, List<FieldEditControl>> editors = new Dictionary<ObnevioField, List<FieldEditControl>>();
        private readonly List<string> validationErrors = new List<string>();
        /// <summary>
        /// True while the editors are being rebuilt, so that their value changes are not written
        /// back to the fields.
        /// </summary>
        private bool loading;

        public FieldsEditControl()
        {
            this.SuspendLayout();
            this.uxErrors = new ErrorProvider();
            this.uxErrors.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.uxFields = new TableLayoutPanel();
            this.uxFields.Dock = DockStyle.Fill;
            this.uxFields.AutoScroll = true;
            this.uxFields.ColumnCount = 2;
            this.uxFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            this.uxFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.uxFields.Padding = new Padding(0, 0, 18, 0);
            this.uxAddRemove = new LinkLabel();
            this.uxAddRemove.Dock = DockStyle.Top;
            this.uxAddRemove.Text = Resources.FieldsEdit_AddRemove;
            this.uxAddRemove.Height = 20;
            this.uxAddRemove.LinkClicked += this.uxAddRemove_LinkClicked;
            this.uxTemplate = new Label();
            this.uxTemplate.Dock = DockStyle.Top;
            this.uxTemplate.Height = 22;
            this.uxTemplate.TextAlign = ContentAlignment.MiddleLeft;
            this.uxTemplates = new ComboBox();
            this.uxTemplates.Dock = DockStyle.Top;
            this.uxTemplates.DropDownStyle = ComboBoxStyle.DropDownList;
            this.uxTemplates.DisplayMember = "DisplayName";
            this.uxTemplates.SelectionChangeCommitted += this.uxTemplates_SelectionChangeCommitted;
            // Docked controls are laid out from the last added, so the page reads top down:
            // template name, template list, add/remove link, then the fields filling the rest.
            this.Controls.Add(this.uxFields);
            this.Controls.Add(this.uxAddRemove);
            this.Controls.Add(this.uxTemplates);
            this.Controls.Add(this.uxTemplate);
            this.Name = "FieldsEditControl";
            this.Size = new Size(400, 300);
            this.ResumeLayout(false);
        }

        [Browsable(false)]
        public override Type ExpectedValueType
        {
            get { return typeof(ObnevioTemplateField); }
        }

        /// <summary>
        /// Gets the edited template and fields.
        /// </summary>
        [Browsable(false)]
        public ObnevioTemplateField TemplateField
        {
            get { return this.Value as ObnevioTemplateField; }
        }

        /// <summary>
        /// Gets the editors of a field, in the order of its values.
        /// </summary>
        public IList<FieldEditControl> GetEditors(ObnevioField field)
        {
            List<FieldEditControl> list;
            return this.editors.TryGetValue(field, out list) ? list.AsReadOnly() : (IList<FieldEditControl>)new FieldEditControl[0];
        }

        protected override void OnValueChanged(MetadataValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            LoadValue();
        }

        protected override void UpdateValue()
        {
            LoadValue();
        }

        protected override void OnThemeChanged()
        {
            this.BackColor = Theme.PanelBackColor;
            this.ForeColor = Theme.PanelTextColor;
        }

        protected override ICollection<string> GetValidationErrors()
        {
            return this.validationErrors;
        }

        public override void LoadValue()
        {
            this.loading = true;
            this.uxFields.SuspendLayout();
            // The controls are copied first, because removing them while enumerating the live
            // collection would break the loop.
            foreach (Control control in this.uxFields.Controls.Cast<Control>().ToList())
            {
                this.uxFields.Controls.Remove(control);
                control.Dispose();
            }
            this.uxFields.RowStyles.Clear();
            this.uxFields.RowCount = 0;
            this.editors.Clear();
            ObnevioTemplateField templateField = this.TemplateField;
            if (templateField != null)
            {
                ObnevioTemplate template = templateField.Template;
                this.uxTemplate.Text = Resources.TemplateTitle + " " + (template == null ? Resources.NoTemplateName : template.DisplayName);
                // the templates the repository offers, first none
                if (this.uxTemplates.Items.Count == 0 && this.MetadataService != null)
                {
                    this.uxTemplates.Items.Add(new ObnevioTemplate());
                    this.uxTemplates.Items.AddRange(this.MetadataService.GetAllTemplates().ToArray());
                }
                this.uxTemplates.SelectedItem = this.uxTemplates.Items.Cast<ObnevioTemplate>().FirstOrDefault(t => template != null && t.Name == template.Name);
                // the template's fields, then the others the document holds
                foreach (ObnevioField field in (template == null ? new ObnevioField[0] : template.Fields).Concat(templateField.Fields))
                {
                    object[] values = field.FieldValue;
                    // A multi-valued field gets one editor per non-empty value plus a trailing
                    // empty one. Values {"a", "", "b"} give editors "a", "b" and an empty one. A
                    // single-valued field always gets one editor.
                    int count = field.IsMultiValued ? values.Count(v => !IsEmpty(v)) + 1 : 1;
                    int used = 0;
                    for (int i = 0; i < count; i++)
                    {
                        object value = null;
                        if (field.IsMultiValued)
                        {
                            // Empty values are skipped; once they run out, value stays null and
                            // the last editor starts empty.
                            while (used < values.Length && IsEmpty(values[used]))
                                used++;
                            if (used < values.Length)
                                value = values[used++];
                        }
                        else if (values.Length > 0)
                        {
                            value = values[0];
                        }
                        AddEditor(field, value, i == 0);
                    }
                }
            }
            else
            {
                this.uxTemplate.Text = Resources.TemplateTitle + " " + Resources.NoTemplateName;
            }
            this.uxFields.ResumeLayout(true);
            this.loading = false;
            // After a load, required fields that are still empty are not marked, though they still
            // make the page invalid.
            Validate(false);
        }

        public override void SaveValue()
        {
            // The keys are copied because StoreField raises ValueChanged, and a handler that
            // reloads the page would clear the dictionary during the loop.
            foreach (ObnevioField field in this.editors.Keys.ToList())
                StoreField(field);
            Validate(true);
        }

        public override void EditValue()
        {
            EditProperty();
        }

        public override void EditProperty()
        {
            FieldEditControl first = this.editors.Values.SelectMany(list => list).FirstOrDefault();
            if (first != null)
                first.Select();
        }

        private static bool IsEmpty(object value)
        {
            // Only null and the empty string count as empty; whitespace is a value.
            return value == null || (value is string && ((string)value).Length == 0);
        }

        private void AddEditor(ObnevioField field, object value, bool showLabel)
        {
            FieldEditControl editor = new FieldEditControl(field);
            editor.Dock = DockStyle.Top;
            editor.Margin = new Padding(3, 2, 3, 2);
            editor.Value = value == null ? string.Empty : value.ToString();
            editor.ValueChanged += (sender, e) => this.Editor_ValueChanged(field, editor);
            List<FieldEditControl> list;
            if (!this.editors.TryGetValue(field, out list))
            {
                list = new List<FieldEditControl>();
                this.editors.Add(field, list);
            }
            list.Add(editor);
            Label label = new Label();
            label.AutoSize = false;
            label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label.Height = 24;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Text = showLabel ? (field.IsRequired ? Resources.Required_Field + field.DisplayName : field.DisplayName) : string.Empty;
            // The post-increment gives the old count as the new row. With 3 rows the editor goes
            // to row 3 and RowCount becomes 4.
            int row = this.uxFields.RowCount++;
            this.uxFields.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.uxFields.Controls.Add(label, 0, row);
            this.uxFields.Controls.Add(editor, 1, row);
        }

        private void Editor_ValueChanged(ObnevioField field, FieldEditControl editor)
        {
            if (this.loading)
                return;
            StoreField(field);
            // A multi-valued field always keeps one empty editor at the end for the next value.
            List<FieldEditControl> list = this.editors[field];
            // Only a value typed into the last editor adds another. An earlier editor that is
            // cleared stays until the next load, and StoreField leaves its value out.
            if (field.IsMultiValued && list[list.Count - 1] == editor && !IsEmpty(editor.Value))
            {
                this.uxFields.SuspendLayout();
                InsertEditorAfter(field, editor);
                this.uxFields.ResumeLayout(true);
            }
            Validate(true);
        }

        private void InsertEditorAfter(ObnevioField field, FieldEditControl editor)
        {
            // Rows after the editor move one down; the new row takes the freed place.
            TableLayoutPanelCellPosition position = this.uxFields.GetPositionFromControl(editor);
            int newRow = position.Row + 1;
            foreach (Control control in this.uxFields.Controls.Cast<Control>().ToList())
            {
                TableLayoutPanelCellPosition cell = this.uxFields.GetPositionFromControl(control);
                if (cell.Row >= newRow)
                    this.uxFields.SetRow(control, cell.Row + 1);
            }
            // RowCount is lowered to the freed row so that AddEditor's increment lands there, then
            // set one above its old value. With the editor in row 2 of 5 rows, rows 3 and 4 move
            // to 4 and 5, the new editor takes row 3, and the count ends at 6.
            int rowCount = this.uxFields.RowCount;
            this.uxFields.RowCount = newRow;
            this.loading = true;
            // AddEditor appends to the field's list, and a row is only inserted after the last
            // editor, so list order still matches row order. The AutoSize row style it appends
            // fits any row.
            AddEditor(field, null, false);
            this.loading = false;
            this.uxFields.RowCount = rowCount + 1;
        }

        /// <summary>
        /// Writes the values of a field's editors to the field; a multi-valued field leaves its
        /// empty editors out.
        /// </summary>
        private void StoreField(ObnevioField field)
        {
            List<FieldEditControl> list = this.editors[field];
            List<object> values = new List<object>();
            foreach (FieldEditControl editor in list)
            {
                string text = editor.Value == null ? string.Empty : editor.Value.ToString();
                // Values go back as strings, whatever type they were loaded as; a single-valued
                // field keeps an empty string, a multi-valued one drops it.
                if (!field.IsMultiValued || text.Length > 0)
                    values.Add(text);
            }
            object[] newValue = values.ToArray();
            if (field.FieldValueChanged(newValue))
            {
                field.FieldValue = newValue;
                // The fields change in place: the container is told, and the editors stay as they are.
                if (this.TemplateField != null)
                    base.OnValueChanged(new MetadataValueChangedEventArgs(this.TemplateField, this.TemplateField));
            }
        }

        /// <summary>
        /// Checks every field's values and marks each editor that breaks a rule.
        /// </summary>
        private void Validate(bool showErrors)
        {
            this.validationErrors.Clear();
            FieldValidation validation = new FieldValidation(null);
            foreach (KeyValuePair<ObnevioField, List<FieldEditControl>> pair in this.editors)
            {
                List<FieldValidationError> errors = new List<FieldValidationError>();
                // The stored values are checked, not the editor text, so StoreField must run
                // before this.
                validation.ValidateField(pair.Key, pair.Key.FieldValue, errors, true);
                foreach (FieldEditControl editor in pair.Value)
                    this.uxErrors.SetError(editor, string.Empty);
                foreach (FieldValidationError error in errors)
                {
                    this.validationErrors.Add(pair.Key.DisplayName + ": " + error.Message);
                    // A required field's errors are marked only when showErrors is set, and other
                    // fields' errors always are. Every error counts against IsValid.
                    if (showErrors || !pair.Key.IsRequired)
                    {
                        // The error index is clamped to the editors: -1 marks the first, and 5
                        // with two editors marks the second.
                        int index = Math.Min(Math.Max(error.Index, 0), pair.Value.Count - 1);
                        this.uxErrors.SetError(pair.Value[index], error.Message);
                    }
                }
            }
            // Only the first error becomes the message; IsValid stays false while any error
            // remains.
            this.ValidationMessage = this.validationErrors.Count > 0 ? this.validationErrors[0] : null;
            this.IsValid = this.validationErrors.Count == 0;
        }

        /// <summary>The chosen template and its fields replace the document's.</summary>
        private void uxTemplates_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ObnevioTemplateField templateField = this.TemplateField;
            ObnevioTemplate template = this.uxTemplates.SelectedItem as ObnevioTemplate;
            if (templateField == null || template == null)
                return;
            Dictionary<string, int> groups;
            List<string> required;
            // A template with Id 0 gets no fields; for any other the full field list is fetched.
            // The groups and required names are not used here.
            template.Fields = template.Id == 0 ? new List<ObnevioField>() : this.MetadataService.GetFullTemplateFields(template.Id, out groups, out required);
            templateField.Template = template;
            // The document's other fields that the new template defines by name are dropped, so no
            // field is shown twice.
            templateField.Fields = templateField.Fields.Where(f => !template.Fields.Any(t => t.Name == f.Name)).ToList();
            LoadValue();
            base.OnValueChanged(new MetadataValueChangedEventArgs(templateField, templateField));
        }

        private void uxAddRemove_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ObnevioTemplateField templateField = this.TemplateField;
            if (templateField == null)
                return;
            // Template fields map to false and the document's own fields to true; a field in both
            // ends as true.
            Dictionary<ObnevioField, bool> fields = new Dictionary<ObnevioField, bool>();
            if (templateField.Template != null)
            {
                foreach (ObnevioField field in templateField.Template.Fields)
                    fields[field] = false;
            }
            foreach (ObnevioField field in templateField.Fields)
                fields[field] = true;
            using (ChooseFieldsDialog dialog = new ChooseFieldsDialog(fields))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    templateField.Fields = new List<ObnevioField>(dialog.SelectedFields);
                    LoadValue();
                    base.OnValueChanged(new MetadataValueChangedEventArgs(templateField, templateField));
                }
            }
        }
    }
}
