/*
 * Edits the output fields of a DataOutputFieldProcessAction held in Value through a read-only grid
 * in which each row's Tag carries its DataOutputField. Load rebuilds the rows from the action.
 * Save clears the action's OutputFields and refills them from the rows in grid order, so Add and
 * Remove change only the grid until Save runs, while Edit assigns Value on the tagged field object
 * itself. The Add and Edit dialogs get tokens, and for Add also candidate fields, from an
 * IDesigner service fetched from Provider and cached until the context changes. The three buttons
 * are sized and placed in code to share the control's width, mirrored in right-to-left layout.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;
using Obnevio.UI.EditPanel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

namespace Obnevio.QuickFields.Processes.Revision.UI
{
    public partial class LookupOutputActionControl : EditPanelControlBase
    {
        private LookupOutputActionControl.IDesigner currentDesigner;

        /// <summary>
        /// Lets OnResize lay out buttons only after InitializeComponent has finished; the
        /// constructor then runs the layout once itself.
        /// </summary>
        private bool initialized = false;

        public interface IDesigner : IEditPanelControlDesigner
        {
            /// <summary>
            /// Both methods fill the caller's list in place rather than returning one.
            /// </summary>
            void RequestFields(IList<object> fields);
            void RequestTokens(IList<TokenListMenuItem> tokens);
        }

        public LookupOutputActionControl()
        {
            InitializeComponent();
            this.initialized = true;
            UpdateButtonLayout();
        }

        /// <summary>
        /// Fetched on first access once Provider exists and cached; OnContextChanged clears it.
        /// </summary>
        protected virtual IDesigner CurrentDesigner
        {
            get
            {
                if (this.currentDesigner == null && this.Provider != null)
                {
                    this.currentDesigner = (IDesigner)Provider.GetService(typeof(IDesigner));
                }
                return this.currentDesigner;
            }
        }
        protected virtual DataOutputFieldProcessAction CurrentValue
        {
            // A null Value yields null, in which case Load adds no rows and Save changes nothing;
            // a Value of another type throws.
            get { return (DataOutputFieldProcessAction)Value; }
        }

        public override void Load()
        {
            base.Load();
            // Cleared first so repeated loads, such as from RefreshValue or OnValueChanged, do not
            // duplicate rows.
            uxOutputValues.Rows.Clear();

            DataOutputFieldProcessAction action = CurrentValue;
            if (action != null)
            {
                foreach (DataOutputField field in action.OutputFields)
                {
                    AddOutputFieldToGrid(field);
                }
            }

            // Selecting a row raises SelectionChanged, whose handler runs UpdateUI, so UpdateUI is
            // called directly only on the other branch, for example an empty grid, where Edit and
            // Remove end up disabled.
            if (uxOutputValues.Rows.Count > 0 && uxOutputValues.SelectedRows.Count == 0)
            {
                // select the first row
                uxOutputValues.Rows[0].Selected = true;
            }
            else
            {
                UpdateUI();
            }
        }
        /// <summary>
        /// Rebuilds from the action, so rows added or removed since the last Save are discarded.
        /// </summary>
        public override void RefreshValue()
        {
            Load();
        }
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }

        public override void Save()
        {
            DataOutputFieldProcessAction action = CurrentValue;
            if (action != null)
            {
                // The list is rebuilt in full, so row order becomes field order and rows whose Tag
                // is not a DataOutputField are left out.
                action.OutputFields.Clear();

                foreach (DataGridViewRow row in uxOutputValues.Rows)
                {
                    DataOutputField field = GetOutputField(row);
                    if (field != null)
                    {
                        action.OutputFields.Add(field);
                    }
                }
            }
        }

        protected virtual DataGridViewRow GetSelectedRow()
        {
            if (uxOutputValues.SelectedRows.Count > 0)
            {
                return uxOutputValues.SelectedRows[0];
            }
            return null;
        }
        protected virtual DataOutputField GetSelectedField()
        {
            DataGridViewRow row = GetSelectedRow();
            if (row != null)
            {
                return row.Tag as DataOutputField;
            }
            return null;
        }
        protected virtual DataOutputField GetOutputField(DataGridViewRow row)
        {
            return (row.Tag) as DataOutputField;
        }
        /// <summary>
        /// Column 0 shows the field name and column 1 its value; the name cell is left as is when
        /// Field is null.
        /// </summary>
        protected virtual void UpdateSelectedRowCells()
        {
            DataGridViewRow row = GetSelectedRow();
            if (row != null)
            {
                DataOutputField field = row.Tag as DataOutputField;
                if (field != null)
                {
                    if (field.Field != null)
                    {
                        row.Cells[0].Value = field.Field.Name;
                    }
                    row.Cells[1].Value = field.Value;
                }
            }
        }
        /// <summary>
        /// Add depends only on ReadOnly; Edit and Remove also need a selected row.
        /// </summary>
        protected virtual void UpdateUI()
        {
            bool hasSelection = uxOutputValues.SelectedRows.Count > 0;

            uxAddButton.Enabled = !ReadOnly;
            uxEditButton.Enabled = hasSelection && !ReadOnly;
            uxRemoveButton.Enabled = hasSelection && !ReadOnly;
        }
        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            UpdateUI();
        }
        protected override void OnContextChanged()
        {
            this.currentDesigner = null;
            base.OnContextChanged();
        }
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            UpdateButtonLayout();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (this.initialized)
            {
                this.UpdateButtonLayout();
            }
        }

        /// <summary>
        /// Three equal widths from the control width minus the margins between buttons. For
        /// example, Width 300 with every margin 3: left to right, (300 - (3 + 6 + 3)) / 3 = 96, so
        /// Add sits at 0, Edit at 96 + 3 + 3 = 102 and Remove at 198 + 6 = 204. Integer division
        /// can leave up to 2 pixels unused at the far end.
        /// </summary>
        protected virtual void UpdateButtonLayout()
        {
            int buttonNewWidth;

            if (RightToLeft == RightToLeft.Yes)
            {
                buttonNewWidth = (Width - (uxAddButton.Margin.Left + uxEditButton.Margin.Horizontal + uxRemoveButton.Margin.Right)) / 3;
            }
            else
            {
                buttonNewWidth = (Width - (uxAddButton.Margin.Right + uxEditButton.Margin.Horizontal + uxRemoveButton.Margin.Left)) / 3;
            }

            uxAddButton.Width = buttonNewWidth;
            uxEditButton.Width = buttonNewWidth;
            uxRemoveButton.Width = buttonNewWidth;

            if (RightToLeft == RightToLeft.Yes)
            {
                // Mirrored: Add is flush with the right edge and the others step leftward; with
                // the same numbers, Add at 204, Edit at 102 and Remove at 0.
                uxAddButton.Left = Width - uxAddButton.Width;
                uxEditButton.Left = uxAddButton.Left - uxAddButton.Margin.Left - uxEditButton.Margin.Right - uxEditButton.Width;
                uxRemoveButton.Left = uxEditButton.Left - uxEditButton.Margin.Left - uxRemoveButton.Margin.Right - uxRemoveButton.Width;
            }
            else
            {
                uxAddButton.Left = 0;
                uxEditButton.Left = uxAddButton.Right + uxAddButton.Margin.Right + uxEditButton.Margin.Left;
                uxRemoveButton.Left = uxEditButton.Right + uxEditButton.Margin.Right + uxRemoveButton.Margin.Left;
            }
        }

        private void AddOutputFieldToGrid(DataOutputField outputField)
        {
            // Fields with a null Field get no row, so if one comes from the action in Load, the
            // next Save drops it from OutputFields.
            if (outputField.Field != null)
            {
                DataGridViewRow row = new DataGridViewRow();
                row.Tag = outputField;
                // Values fill the first two columns in order; the filler column gets none.
                row.CreateCells(uxOutputValues, outputField.Field.Name, outputField.Value);
                uxOutputValues.Rows.Add(row);
            }
        }
        private void HandleRemoveButtonClicked(object sender, EventArgs e)
        {
            DataGridViewRow row = GetSelectedRow();
            if (row != null)
            {
                // Removes only the grid row; the field leaves the action when Save next runs.
                uxOutputValues.Rows.RemoveAt(row.Index);
            }
        }
        private void HandleEditButtonClicked(object sender, EventArgs e)
        {
            DataOutputField outputField = GetSelectedField();
            if (outputField != null)
            {
                using (ConfigureOutputFieldForm dialog = new ConfigureOutputFieldForm())
                {
                    dialog.SetOutputField(outputField);

                    List<TokenListMenuItem> tokens = new List<TokenListMenuItem>();
                    if (CurrentDesigner != null)
                    {
                        CurrentDesigner.RequestTokens(tokens);
                    }
                    // RightToLeftLayout is always on; whether the dialog is mirrored follows the
                    // RightToLeft value copied from this control.
                    dialog.RightToLeftLayout = true;
                    dialog.RightToLeft = this.RightToLeft;

                    dialog.SetTokens(tokens);

                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        DataOutputField result = dialog.Result;
                        // Only Value is copied from the dialog's result, so the edited row keeps
                        // its original field object and field.
                        outputField.Value = result.Value;
                        UpdateSelectedRowCells();
                    }
                }
            }
        }
        private void HandleAddButonClicked(object sender, EventArgs e)
        {
            using (ConfigureOutputFieldForm dialog = new ConfigureOutputFieldForm())
            {
                List<TokenListMenuItem> tokens = new List<TokenListMenuItem>();
                List<object> fields = new List<object>();

                // Without a designer, the dialog gets empty token and field lists.
                if (CurrentDesigner != null)
                {
                    CurrentDesigner.RequestTokens(tokens);
                    CurrentDesigner.RequestFields(fields);
                    FilterFields(fields);
                }

                dialog.RightToLeftLayout = true;
                dialog.RightToLeft = this.RightToLeft;

                dialog.SetTokens(tokens);
                dialog.SetFields(fields.ToArray());

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    DataOutputField result = dialog.Result;
                    AddOutputFieldToGrid(result);
                }
            }
        }
        /// <summary>
        /// Drops candidates that are not FieldProperties or whose name matches a field already in
        /// the grid, ignoring case; for example, a grid row for "Amount" removes a candidate named
        /// "amount".
        /// </summary>
        private void FilterFields(List<object> fields)
        {
            //Remove any existing fields
            Dictionary<string, bool> existingFields = new Dictionary<string, bool>();
            foreach (DataGridViewRow row in uxOutputValues.Rows)
            {
                if (row.Tag is DataOutputField)
                {
                    DataOutputField outputField = (DataOutputField)row.Tag;
                    existingFields.Add(outputField.Field.Name.ToLowerInvariant(), true);
                }
            }

            // Walks backwards so RemoveAt does not shift entries that have not yet been checked.
            for (int i = fields.Count - 1; i >= 0; i--)
            {
                FieldProperties field = fields[i] as FieldProperties;
                if (field == null || existingFields.ContainsKey(field.Name.ToLowerInvariant()))
                {
                    fields.RemoveAt(i);
                }
            }
        }
        private void HandleSelectionChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }
    }
}
