using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.UI;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Dialog that assigns a template and fields to a document or document class. The lists of templates and
    /// fields, and what choosing one does, come from its owner through the events; the dialog keeps the
    /// assigned fields with their designs. Derived dialogs add tabs to <see cref="TabControl"/>.
    /// </summary>
    public class ManageMetadataDialog : Form
    {
        /// <summary>A template the user chose.</summary>
        public class TemplateEventArgs : EventArgs
        {
            public TemplateEventArgs(TemplateProperties value) { Value = value; }
            public TemplateProperties Value { get; }
        }

        /// <summary>A field the user chose.</summary>
        public class TemplateFieldEventArgs : EventArgs
        {
            public TemplateFieldEventArgs(FieldProperties value) { Value = value; }
            public FieldProperties Value { get; }
        }

        /// <summary>Gives the fields of a template.</summary>
        public delegate IList<FieldProperties> FieldsFromTemplateHandler(TemplateProperties template);

        /// <summary>
        /// The entries here and the items in uxAssigned are kept in the same order.
        /// AddAssignedField removes from both by one index, so adding or removing on only one side
        /// breaks replacement.
        /// </summary>
        readonly List<Pair<FieldProperties, BPFieldDesign>> assigned = new List<Pair<FieldProperties, BPFieldDesign>>();
        readonly TabControl tabControl = new TabControl();
        readonly PictureBox uxImage = new PictureBox();
        readonly Label uxInstructions = new Label();
        readonly Label uxWarning = new Label();
        readonly ComboBoxEx uxTemplates = new ComboBoxEx();
        readonly ComboBoxEx uxFields = new ComboBoxEx();
        readonly Button uxAddField = new Button();
        readonly Button uxRemoveField = new Button();
        readonly Button uxReset = new Button();
        readonly ListView uxAssigned = new ListView();
        readonly CheckBox uxFieldTokens = new CheckBox();
        TemplateProperties assignedTemplate = new TemplateProperties();
        bool readOnlyDesign;
        /// <summary>
        /// Set while the template selection is changed from code, so that change raises no
        /// TemplateAssigned.
        /// </summary>
        bool filling;

        public event EventHandler<ComboBoxEx.DelayLoadEventArgs> TemplatesRequested;
        public event EventHandler<ComboBoxEx.DelayLoadEventArgs> FieldsRequested;
        public event EventHandler<TemplateEventArgs> TemplateAssigned;
        public event EventHandler<TemplateFieldEventArgs> FieldAssigned;
        public event FieldsFromTemplateHandler FieldsFromTemplateRequested;
        public event EventHandler ResetRequested;

        public ManageMetadataDialog()
        {
            Size = new Size(560, 480);
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;

            TabPage fieldsPage = new TabPage("Fields");
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 6 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            uxImage.SizeMode = PictureBoxSizeMode.AutoSize;
            uxInstructions.AutoSize = true;
            uxWarning.AutoSize = true;
            uxWarning.ForeColor = Color.DarkRed;
            uxTemplates.DropDownStyle = ComboBoxStyle.DropDownList;
            uxTemplates.Dock = DockStyle.Fill;
            uxFields.DropDownStyle = ComboBoxStyle.DropDownList;
            uxFields.Dock = DockStyle.Fill;
            uxAddField.Text = "Add";
            uxRemoveField.Text = "Remove";
            uxReset.Text = "Reset";
            uxAssigned.View = View.Details;
            uxAssigned.FullRowSelect = true;
            uxAssigned.Dock = DockStyle.Fill;
            uxAssigned.Columns.Add("Field", 240);
            uxAssigned.Columns.Add("Type", 120);
            uxFieldTokens.Text = "Assign field tokens";
            uxFieldTokens.AutoSize = true;

            layout.Controls.Add(uxInstructions, 0, 0);
            layout.Controls.Add(uxImage, 1, 0);
            layout.Controls.Add(uxTemplates, 0, 1);
            layout.Controls.Add(uxReset, 1, 1);
            layout.Controls.Add(uxFields, 0, 2);
            layout.Controls.Add(uxAddField, 1, 2);
            layout.Controls.Add(uxAssigned, 0, 3);
            layout.Controls.Add(uxRemoveField, 1, 3);
            layout.Controls.Add(uxFieldTokens, 0, 4);
            layout.Controls.Add(uxWarning, 0, 5);
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // Only the assigned-fields row stretches. The rows above are sized to their content,
            // and the rows below have no style of their own.
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            fieldsPage.Controls.Add(layout);
            tabControl.TabPages.Add(fieldsPage);
            tabControl.Dock = DockStyle.Fill;

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button uxCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button uxOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(uxCancel);
            buttons.Controls.Add(uxOK);
            AcceptButton = uxOK;
            CancelButton = uxCancel;
            // The filled tabs are added before the bottom-docked buttons, so the buttons take
            // their strip first.
            Controls.Add(tabControl);
            Controls.Add(buttons);

            // Templates and fields are loaded only when a list is opened, and the owner supplies
            // them.
            uxTemplates.DelayLoadData += (s, e) => TemplatesRequested?.Invoke(this, e);
            uxFields.DelayLoadData += (s, e) => FieldsRequested?.Invoke(this, e);
            uxTemplates.SelectionChangeCommitted += (s, e) =>
            {
                TemplateProperties template = uxTemplates.SelectedItem as TemplateProperties;
                if (!filling && template != null)
                    TemplateAssigned?.Invoke(this, new TemplateEventArgs(template));
                // The selection goes back to assignedTemplate, so a choice lasts only if the
                // TemplateAssigned handler sets AssignedTemplate.
                SelectAssignedTemplate();
            };
            uxAddField.Click += (s, e) =>
            {
                FieldProperties field = uxFields.SelectedItem as FieldProperties;
                if (field != null)
                    FieldAssigned?.Invoke(this, new TemplateFieldEventArgs(field));
            };
            uxRemoveField.Click += (s, e) =>
            {
                // The selection is copied first, because removing items changes SelectedItems
                // during the loop.
                foreach (ListViewItem item in uxAssigned.SelectedItems.Cast<ListViewItem>().ToList())
                {
                    // The field is matched by reference to the object stored in the item's tag.
                    assigned.RemoveAll(p => p.First == item.Tag);
                    uxAssigned.Items.Remove(item);
                }
            };
            uxReset.Click += (s, e) => ResetRequested?.Invoke(this, EventArgs.Empty);
            tabControl.Selected += (s, e) => OnTabSelected(s, e);
        }

        /// <summary>A dialog for the item being edited.</summary>
        public ManageMetadataDialog(object contextInstance) : this()
        {
            ContextInstance = contextInstance;
        }

        public TabControl TabControl { get { return tabControl; } }
        public object ContextInstance { get; set; }
        public Image DialogImage { get { return uxImage.Image; } set { uxImage.Image = value; } }
        public string InstructionLabel { get { return uxInstructions.Text; } set { uxInstructions.Text = value; } }
        public string WarningText { get { return uxWarning.Text; } set { uxWarning.Text = value; } }
        public bool FieldTokensEnabled { get { return uxFieldTokens.Enabled; } set { uxFieldTokens.Enabled = value; } }
        public bool FieldTokensVisible { get { return uxFieldTokens.Visible; } set { uxFieldTokens.Visible = value; } }
        public bool SetFieldTokens { get { return uxFieldTokens.Checked; } set { uxFieldTokens.Checked = value; } }

        /// <summary>The template a reset goes back to.</summary>
        public TemplateProperties DefaultTemplate { get; set; }

        /// <summary>Template and fields can be looked at but not changed.</summary>
        public bool ReadOnlyDesign
        {
            get { return readOnlyDesign; }
            set
            {
                readOnlyDesign = value;
                // The read-only state turns off every control that changes the template or fields.
                // The field-token box is not affected.
                uxTemplates.Enabled = uxFields.Enabled = uxAddField.Enabled = uxRemoveField.Enabled = uxReset.Enabled = !value;
            }
        }

        public TemplateProperties AssignedTemplate
        {
            get { return assignedTemplate; }
            set
            {
                // A null value becomes an empty template, so assignedTemplate is never null for
                // IsTemplateField.
                assignedTemplate = value ?? new TemplateProperties();
                SelectAssignedTemplate();
            }
        }

        public int AssignedFieldCount { get { return assigned.Count; } }

        void SelectAssignedTemplate()
        {
            filling = true;
            // A template not yet in the loaded list is added, so that it can be shown as selected.
            if (!uxTemplates.Items.Contains(assignedTemplate))
                uxTemplates.Items.Add(assignedTemplate);
            uxTemplates.SelectedItem = assignedTemplate;
            filling = false;
        }

        /// <summary>The fields of a template, from the owner.</summary>
        public IList<FieldProperties> GetFieldsFromTemplate(TemplateProperties template)
        {
            // With no handler attached, the template's own Fields list is used.
            return FieldsFromTemplateRequested != null ? FieldsFromTemplateRequested(template) : template.Fields;
        }

        public void ClearAssignedFields()
        {
            assigned.Clear();
            uxAssigned.Items.Clear();
        }

        public void AddAssignedFields(IEnumerable<FieldProperties> fields)
        {
            AddAssignedFields(fields, true);
        }

        /// <summary>Adds the fields; a field of the same name already assigned is replaced, or kept when replaceExisting is false.</summary>
        public void AddAssignedFields(IEnumerable<FieldProperties> fields, bool replaceExisting)
        {
            // The fields are read in full before any change, so a lazy query over the assigned
            // fields sees a fixed set.
            foreach (FieldProperties field in fields.ToList())
                AddAssignedField(field, replaceExisting);
        }

        public void AddAssignedField(FieldProperties field, bool replaceExisting)
        {
            // Names are compared ordinally, ignoring case, so "DATE" replaces "Date". A replaced
            // field moves to the end of the list.
            int index = assigned.FindIndex(p => string.Equals(p.First.Name, field.Name, StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
            {
                if (!replaceExisting)
                    return;
                assigned.RemoveAt(index);
                // The same index applies to the view, because the list and the items are kept in
                // step.
                uxAssigned.Items.RemoveAt(index);
            }
            // Every added field gets a new design built from the field, so replacing a field
            // discards its earlier design.
            assigned.Add(new Pair<FieldProperties, BPFieldDesign>(field, new BPFieldDesign(field)));
            uxAssigned.Items.Add(new ListViewItem(new[] { field.Name, Convert.ToString(field.Type) }) { Tag = field });
        }

        public void UpdateAssignedField(FieldProperties field, BPFieldDesign design)
        {
            // The field is found by reference. A field that is not assigned is ignored.
            Pair<FieldProperties, BPFieldDesign> pair = assigned.Find(p => p.First == field);
            if (pair != null)
                pair.Second = design;
        }

        public IEnumerable<Pair<FieldProperties, BPFieldDesign>> GetDesignedFields()
        {
            // The list is a copy, but the pairs are the same objects that UpdateAssignedField
            // changes.
            return assigned.ToList();
        }

        public IEnumerable<FieldProperties> GetAssignedFields()
        {
            return assigned.Select(p => p.First).ToList();
        }

        /// <summary>The assigned fields that belong to the assigned template.</summary>
        public IEnumerable<FieldProperties> GetTemplateFields()
        {
            return GetAssignedFields().Where(IsTemplateField).ToList();
        }

        /// <summary>The assigned fields that do not belong to the assigned template.</summary>
        public IEnumerable<FieldProperties> GetIndependentAssignedFields()
        {
            return GetAssignedFields().Where(f => !IsTemplateField(f)).ToList();
        }

        bool IsTemplateField(FieldProperties field)
        {
            // Membership is by name, ignoring case, not by reference.
            return assignedTemplate.Fields.Any(f => string.Equals(f.Name, field.Name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Derived dialogs override this to react when one of their tabs is selected.
        /// </summary>
        protected virtual void OnTabSelected(object sender, TabControlEventArgs e)
        {
        }
    }
}
