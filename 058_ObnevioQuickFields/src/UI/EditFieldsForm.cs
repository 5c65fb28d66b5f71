/*
 * Shows a checkbox grid of fields and lets the user pick a set of them. A caller fills it with
 * SetAllFields before showing the form, then reads Fields after it closes. The name box, the
 * template list and the selected-only box hide rows without changing their check state. Every path
 * that changes checks also updates the OK button and the toggle-all box. The
 * programmaticCheckToggle flag stops these handlers from starting each other again.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI
{
    public partial class EditFieldsForm : Form
    {
        /// <summary>
        /// Given a template name, returns that template's fields; RefreshFilters uses them to
        /// decide which rows the template filter keeps.
        /// </summary>
        public delegate IList<FieldProperties> GetFieldsFromTemplateDelegate(string template);
        public GetFieldsFromTemplateDelegate OnGetFieldsFromTemplate;

        /// <summary>
        /// Keyed by field name, so Dictionary.Add throws if two non-table fields passed to
        /// SetAllFields share a name.
        /// </summary>
        private Dictionary<string, FieldProperties> allFields = new Dictionary<string,FieldProperties>();
        /// <summary>
        /// Stays true until OnLoad, so CellValueChanged ignores the check values written while
        /// SetAllFields adds rows before the form is shown.
        /// </summary>
        private bool isLoading = true;
        /// <summary>
        /// True when no listed field belongs to the current template, that is, when no checkbox was
        /// locked; CheckUIState then keeps OK enabled even with nothing checked.
        /// </summary>
        private bool hasOnlyAssignedFields = false;
        private static int ColumnForChecked = 0;
        private static int ColumnForName = 1;
        private string helpTopicID = String.Empty;
        /// <summary>
        /// Set while code writes check values or the toggle box, so CellValueChanged and
        /// uxToggleAll_CheckedChanged do not react to those writes.
        /// </summary>
        private bool programmaticCheckToggle;

        public EditFieldsForm()
        {
            InitializeComponent();

            uxFilterByField.Instructions = Resources.SearchByField;
            uxFilterByField.InstructionsColor = Color.DarkGray;
            uxFilterByTemplate.InstructionText = Resources.SearchByTemplate;
            uxFilterByTemplate.InstructionTextColor = Color.DarkGray;
            uxFilterByTemplate.InstructionTextFont = new Font(uxFilterByTemplate.InstructionTextFont, FontStyle.Italic);
            uxFilterByTemplate.LostFocus += new EventHandler(uxFilterByTemplate_LostFocus);
            // The blank entry at index 0 means no template filter: RefreshFilters treats an empty
            // selection as unfiltered, and RefreshTemplateInstructions clears a selection of this
            // entry.
            uxFilterByTemplate.Items.Add(String.Empty);

            DataGridViewAdvancedBorderStyle advancedBorderStyle = new DataGridViewAdvancedBorderStyle();
            advancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.None;
            uxCheckboxes.CellTemplate.AdjustCellBorderStyle(advancedBorderStyle, advancedBorderStyle, true, true, true, true);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set after base.OnLoad, so only check changes made after loading update the OK and
            // toggle state.
            isLoading = false;
        }

        public string HelpTopicID
        {
            get
            {
                return helpTopicID;
            }
            set
            {
                // DordaRio is only called when the value actually changes: a non-empty topic
                // registers the form, and an empty or null one unregisters it.
                if (helpTopicID != value)
                {
                    helpTopicID = value;
                    if (!string.IsNullOrEmpty(this.HelpTopicID))
                    {
                        DordaRio.RegisterControl(this, this.HelpTopicID);
                    }
                    else
                    {
                        DordaRio.UnregisterControl(this);
                    }
                }
            }
        }

        public List<FieldProperties> Fields
        {
            get
            {
                // Collects the Tag of each checked row in grid order, including rows that filters
                // have hidden. Locked rows count as well.
                List<FieldProperties> finalFields = new List<FieldProperties>();
                foreach (DataGridViewRow row in uxAllFields.Rows)
                {
                    if ((bool)row.Cells[ColumnForChecked].Value)
                    {
                        FieldProperties field = row.Tag as FieldProperties;
                        finalFields.Add(field);
                    }
                }

                return finalFields;
            }
        }

        public void SetAllFields(IEnumerable<string> templateNames, IEnumerable<FieldProperties> allFields, IEnumerable<string> selectedFields , TemplateProperties currentTemplate)
        {
            // Template names are appended after the blank entry added by the constructor.
            uxFilterByTemplate.Items.AddRange(templateNames.ToArray());
            hasOnlyAssignedFields = true;
            foreach (FieldProperties field in allFields)
            {
                // Table fields get no row, so they can never appear in Fields.
                if (field.Type == FieldType.Table)
                {
                    continue;
                }
                this.allFields.Add(field.Name, field);
                bool check = selectedFields.Any(x => x == field.Name);
                int index = uxAllFields.Rows.Add(new object[] { check, field.Name, field.Type.ToString() });
                // The row's Tag holds the FieldProperties that Fields later returns for it.
                uxAllFields.Rows[index].Tag = field;

                if ( currentTemplate != null && currentTemplate.Fields.Any(x => x.Name == field.Name))
                {
                    // A field already in the current template keeps whatever check it was given,
                    // because toggle-all, space and double-click all skip read-only checkbox
                    // cells.
                    uxAllFields[0, index].ReadOnly = true;
                    hasOnlyAssignedFields = false;
                }
          
            }
            // OK and the toggle box start from whether selectedFields is empty, not from which
            // rows were actually added.
            uxOK.Enabled = !selectedFields.IsEmpty();
            SetToggleAll(!(selectedFields.IsEmpty()));
        }

        private void uxAllFields_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!isLoading && !programmaticCheckToggle && e.ColumnIndex == ColumnForChecked)
            {
                // Checking a box always makes OK valid, so no scan is needed; an uncheck may have
                // removed the last check, so CheckUIState scans all rows.
                if ((bool)uxAllFields[e.ColumnIndex, e.RowIndex].Value)
                {
                    uxOK.Enabled = true;
                    SetToggleAll(true);
                }
                else
                {
                    CheckUIState();
                }                
            }

        }

        private void CheckUIState()
        {
            // OK depends on checks in any row, while the toggle box depends only on visible
            // checked rows. For example, a single checked row hidden by the name filter enables OK
            // but unchecks the toggle box. The break happens only after both flags are true.
            bool shouldEnableOk = false;
            bool foundVisibleItem = false;
            foreach (DataGridViewRow row in uxAllFields.Rows)
            {
                if ((bool)row.Cells[ColumnForChecked].Value)
                {
                    shouldEnableOk = true;
                    if (row.Visible)
                    {
                        foundVisibleItem = true;
                        break;
                    }
                }
            }
            uxOK.Enabled = shouldEnableOk || hasOnlyAssignedFields;
            SetToggleAll(foundVisibleItem);
        }

        private void uxAllFields_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (uxAllFields.IsCurrentCellDirty)
            {
               // Committing right away makes CellValueChanged fire when a checkbox is clicked, not
               // later when the cell loses focus.
               uxAllFields.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void uxFilterByField_SearchTextChanged(object sender, EventArgs e)
        {
            RefreshFilters();
        }

        private void uxFilterByTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshFilters();
        }

        private void uxFilterSelected_CheckedChanged(object sender, EventArgs e)
        {
            RefreshFilters();
        }

        private void RefreshFilters()
        {
            bool onlyShowSelectedFields = uxFilterSelected.Checked;
            string specifiedTemplate = uxFilterByTemplate.SelectedItem as string;
            // A null selection (after RefreshTemplateInstructions) or the blank entry both turn
            // the template filter off.
            bool filterByTemplate = !string.IsNullOrEmpty(specifiedTemplate);

            IList<FieldProperties> fieldsFromTemplate = null;
            if (filterByTemplate)
            {
                // Fetched once per refresh rather than once per row. With no delegate set, the
                // list is empty and choosing a template hides every row.
                fieldsFromTemplate = GetFieldsFromTemplate(specifiedTemplate);
            }

            string fieldSearchText = uxFilterByField.Text;
            bool filterByField = !string.IsNullOrEmpty(fieldSearchText);

            DataGridViewAutoSizeColumnMode[] autoSizes;
            uxAllFields.SuspendColumnAutoSizing(out autoSizes);
            uxAllFields.SuspendLayout();
            uxAllFields.SuspendDrawing();

            bool foundVisibleItem = false;
            foreach (DataGridViewRow row in uxAllFields.Rows)
            {
                // Filters apply in this order: selected-only, then name, then template. A row is
                // shown only if it passes all active ones; for example, searching "inv" keeps
                // "Invoice Number" because the name match ignores case.
                if (onlyShowSelectedFields && !(bool)row.Cells[ColumnForChecked].Value)
                {
                    row.Visible = false;
                    continue;
                }

                string fieldName = (string)row.Cells[ColumnForName].Value;
                if (filterByField && fieldName.IndexOf(fieldSearchText, StringComparison.CurrentCultureIgnoreCase) < 0)
                {
                    row.Visible = false;
                }
                else if (filterByTemplate && !fieldsFromTemplate.Any(x => x.Name == fieldName))
                {
                    row.Visible = false;
                }
                else
                {
                    row.Visible = true;
                    if ((bool)row.Cells[ColumnForChecked].Value)
                    {
                        foundVisibleItem = true;
                    }
                }
            }

            // After filtering, the toggle box shows whether any visible row is checked.
            if (foundVisibleItem)
            {
                SetToggleAll(true);
            }
            else
            {
                SetToggleAll(false);
            }

            uxAllFields.ResumeColumnAutoSizing(autoSizes);
            uxAllFields.ResumeLayout();
            uxAllFields.ResumeDrawing();
        }

        private IList<FieldProperties> GetFieldsFromTemplate(string template)
        {
            if (OnGetFieldsFromTemplate == null)
            {
                return new List<FieldProperties>();
            }

            return OnGetFieldsFromTemplate(template);
        }

        private void uxFilterByTemplate_LostFocus(object sender, EventArgs e)
        {
            RefreshTemplateInstructions();
        }

        private void uxFilterByTemplate_DropDownClosed(object sender, EventArgs e)
        {
            RefreshTemplateInstructions();
        }

        private void RefreshTemplateInstructions()
        {
            // Choosing the blank first entry clears the selection, so the combo box shows its
            // instruction text again; the resulting index change reruns RefreshFilters with no
            // template filter.
            if (uxFilterByTemplate.SelectedIndex == 0)
            {
                uxFilterByTemplate.SelectedItem = null;
            }
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {
            DordaRio.ShowHelp(this);
        }

        private void SetToggleAll(bool setToTrue)
        {
            // The flag makes uxToggleAll_CheckedChanged return early, so syncing the box never
            // checks or unchecks rows.
            programmaticCheckToggle = true;
            uxToggleAll.Checked = setToTrue;
            programmaticCheckToggle = false;
        }

        private void uxToggleAll_CheckedChanged(object sender, EventArgs e)
        {
            if (!programmaticCheckToggle)
            {
                programmaticCheckToggle = true;

                bool setToTrue = uxToggleAll.Checked;
                bool enableOK = false;
                foreach (DataGridViewRow row in uxAllFields.Rows)
                {
                    // Only visible, unlocked rows change, but OK is computed from every row, so
                    // hidden or locked checked rows still keep OK enabled.
                    if (row.Visible && !row.Cells[ColumnForChecked].ReadOnly)
                    {
                        row.Cells[ColumnForChecked].Value = setToTrue;
                    }
                    enableOK |= (bool)row.Cells[ColumnForChecked].Value;
                }

                uxOK.Enabled = enableOK;
                programmaticCheckToggle = false;
            }
            
        }

        private void uxAllFields_KeyUp(object sender, KeyEventArgs e)
        {
            // Allow user to select using space bar
            if (e.KeyData == Keys.Space)
            {
                DataGridViewCell selectedCell = uxAllFields.CurrentCell;
                if (selectedCell != null && selectedCell.ColumnIndex >= 0 && selectedCell.RowIndex >= 0)
                {
                    DataGridViewCell checkboxCell = uxAllFields.Rows[selectedCell.RowIndex].Cells[ColumnForChecked];
                    if (checkboxCell != null)
                    {
                        // Every selected row takes the opposite of the current row's old value.
                        // For example, if the current row is checked and another selected row is
                        // unchecked, both end up unchecked.
                        bool isChecked = (bool)checkboxCell.Value;
                        foreach (DataGridViewRow row in uxAllFields.SelectedRows)
                        {
                            if (row.Visible && !row.Cells[ColumnForChecked].ReadOnly)
                            {
                                row.Cells[ColumnForChecked].Value = !isChecked;
                            }
                        }

                        // If we are not deselecting an item, set the toggle all control to checked.
                        if (!isChecked)
                        {
                            uxOK.Enabled = true;
                            SetToggleAll(true);
                        }
                        else
                        {
                            CheckUIState();
                        }
                    }
                }
            }           
        }

        private void uxAllFields_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A header double-click gives row index -1 and is ignored; for other rows, the flip
            // goes through CellValueChanged, which updates OK and the toggle box.
            if (e.RowIndex < 0)
            {
                return;
            }
            var row = uxAllFields.Rows[e.RowIndex];
            if (row.Visible && !row.Cells[ColumnForChecked].ReadOnly)
            {
                row.Cells[ColumnForChecked].Value = !(bool)row.Cells[ColumnForChecked].Value;
            }            
        }

        protected override void Dispose(bool disposing)
        {
            // Unregisters the form from DordaRio on every call, whether or not disposing is true.
            DordaRio.UnregisterControl(this);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
