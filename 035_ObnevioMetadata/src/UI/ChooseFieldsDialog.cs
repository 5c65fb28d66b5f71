using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.Metadata.ComponentModel;
using dataGridViewEx = Obnevio.Metadata.UI.DataGridView.DataGridViewEx;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// A dialog for picking fields
    /// </summary>
    [HelpTopic(HelpId = 100)]
    public partial class ChooseFieldsDialog : FormWithLocalizer
    {
        /// <summary>
        /// Number of ticked rows. The handlers below keep it in step with column 0, so SelectedAll
        /// is worked out without scanning the grid.
        /// </summary>
        private int selectedCount;
        private int fieldCount;
        /// <summary>
        /// Gets whether all fields are selected
        /// </summary>
        private bool SelectedAll
        {
            get
            {
                return uxSelectAll.Checked;
            }
            set
            {
                // Only acts on a real change. Detaching stops uxSelectAll_CheckedChanged from
                // rewriting every row, which would untick all fields when one is unticked.
                if (uxSelectAll.Checked != value)
                {
                    // We don't want the checked changed event handler to fire
                    uxSelectAll.CheckedChanged -=
                        new System.EventHandler(this.uxSelectAll_CheckedChanged);
                    uxSelectAll.Checked = value;
                    uxSelectAll.CheckedChanged +=
                        new System.EventHandler(this.uxSelectAll_CheckedChanged);
                }
            }
        }

        /// <summary>
        /// Gets the selected fields
        /// </summary>
        public ICollection<ObnevioField> SelectedFields
        {
            get
            {
                List<ObnevioField> selectedFields = new List<ObnevioField>();
                foreach (DataGridViewRow row in uxFields.Rows)
                {
                    if ((bool)row.Cells[0].Value)
                    {
                        selectedFields.Add(row.Tag as ObnevioField);
                    }
                }
                return selectedFields;
            }
        }

        /// <summary>
        /// Create an instance of the ChooseFieldsDialog.
        /// </summary>
        /// <param name="fields">The fields that are displayed in the dialog.</param>
        public ChooseFieldsDialog(IDictionary<ObnevioField, bool> fields)
        {
            InitializeComponent();

            // Keep track for each field whether it is selected and
            // how may fields are in the list
            fieldCount = fields.Count;
            bool allSelected = false;

            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (KeyValuePair<ObnevioField, bool> field in fields)
            {
                // Add row to table (Tag holds field)
                DataGridViewRow row = new DataGridViewRow();
                row.Tag = field.Key;
                // Cells go in column order: 0 is the checkbox, 1 the name and 2 the type. The
                // comparer and SelectedFields rely on these indices.
                DataGridViewCheckBoxCell colSelected = new DataGridViewCheckBoxCell();
                colSelected.Value = field.Value;
                row.Cells.Add(colSelected);
                DataGridViewTextBoxCell colName = new DataGridViewTextBoxCell();
                colName.Value = field.Key.DisplayName;
                row.Cells.Add(colName);
                colName = new DataGridViewTextBoxCell();
                colName.Value = field.Key.GetFieldTypeString();
                row.Cells.Add(colName);
                rows.Add(row);

                // Update selected
                allSelected = field.Value;
                if (field.Value)
                {
                    selectedCount++;
                }
            }

            // sort
            rows.Sort(new FieldRowComparer());
            // Rows are added before the handlers are attached, so filling the grid raises no
            // CellValueChanged that would count the selected fields a second time.
            uxFields.Rows.AddRange(rows.ToArray());

            // Setup event handlers after table has been populated
            uxFields.CellContentClick +=
                new System.Windows.Forms.DataGridViewCellEventHandler(this.uxFields_CellContentClick);
            uxFields.CellValueChanged +=
                new System.Windows.Forms.DataGridViewCellEventHandler(this.uxFields_CellValueChanged);
            uxFields.KeyDown +=
                new System.Windows.Forms.KeyEventHandler(this.uxFields_KeyDown);
            // allSelected holds only the last field's flag, so the count check is what decides.
            // With no fields the box starts unticked.
            SelectedAll = allSelected && (selectedCount == fieldCount);
        }

        /// <summary>
        /// Committing the edit raises CellValueChanged at once, so the count and the select-all box
        /// update on each click.
        /// </summary>
        private void uxFields_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // If the column is a check box and there has been a change in
            // a button, commit the change.  We don't want the user to have to commit
            // the change by clicking on a different cell first.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 &&
                e.ColumnIndex == uxFieldSelected.Index && uxFields.IsCurrentCellDirty)
            {
                uxFields.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void uxFields_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Update selected checkbox based on selected fields
            if (e.ColumnIndex == 0)
            {
                // Each change toggles one checkbox, so the count moves by exactly one. With 3 of 4
                // ticked, ticking the fourth makes it 4 and ticks the box.
                if ((bool)uxFields.Rows[e.RowIndex].Cells[0].Value)
                {
                    selectedCount++;
                }
                else
                {
                    selectedCount--;
                }
            }
            this.SelectedAll = (selectedCount == fieldCount);
        }

        private void uxFields_KeyDown(object sender, KeyEventArgs e)
        {
            // If Enter is pressesd, press the OK button.  Otherwise the DataGridView captures
            // the Enter key.
            if (e.KeyCode == Keys.Return)
            {
                uxOK.PerformClick();
            }
        }

        private void uxSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // The event handler should be turned off while selecting all field, we will simply
            // update selected count once at the end.
            uxFields.CellValueChanged -= new System.Windows.Forms.DataGridViewCellEventHandler(this.uxFields_CellValueChanged);
            // SelectedAll already reports the new Checked state. The count is set directly because
            // CellValueChanged is detached while every row is rewritten.
            if (this.SelectedAll)
            {
                selectedCount = fieldCount;
            }
            else
            {
                selectedCount = 0;
            }
            foreach (DataGridViewRow row in uxFields.Rows)
            {
                row.Cells[0].Value = this.SelectedAll;
            }

            uxFields.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.uxFields_CellValueChanged);
        }

        private void uxHelp_Click(object sender, System.EventArgs e)
        {
            MetadataHelpProvider.ShowHelp(this);
        }

        /// <summary>
        ///Indicate the control has a help system associated with it.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            // Register the control with the help provider.
            if (!MetadataHelpProvider.IsControlRegistered(this))
            {
                MetadataHelpProvider.RegisterControl(this);
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
            // Unregistration runs on both the disposing and finalizer paths, after the base form
            // is disposed.
            MetadataHelpProvider.UnregisterControl(this);
        }
#region Private Classes

        /// <summary>
        /// Compares rows based on the value of the 'Selected' column
        /// and then sorts by value of the 'Name' column.
        /// </summary>
        protected class FieldRowComparer : IComparer<DataGridViewRow>
        {
            /// <summary>
            /// Compares the row by whether the field is selected first
            /// and then sorts by value of the 'Name' column.
            /// </summary>
            /// <param name="x">First row to be compared</param>
            /// <param name="y">Second row to be compared</param>
            /// <returns>The comparison value</returns>
            public int Compare(DataGridViewRow x, DataGridViewRow y)
            {
                // Ticked rows sort before unticked ones, and ties fall back to a culture-sensitive
                // compare of the name column. (false, "Author") and (true, "Title") put Title
                // first.
                int comparisonResult = 0;

                bool isXSelected = (bool)x.Cells[0].Value;
                bool isYSelected = (bool)y.Cells[0].Value;
                if (isXSelected != isYSelected)
                {
                    if (isXSelected)
                    {
                        comparisonResult = -1;
                    }
                    else
                    {
                        comparisonResult = 1;
                    }
                }
                if (comparisonResult == 0)
                {
                    comparisonResult = string.Compare(x.Cells[1].Value.ToString(), y.Cells[1].Value.ToString());
                }

                return comparisonResult;
            }
        }
#endregion
    }
}
