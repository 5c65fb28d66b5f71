/*
 * Shows a modal list of script events in a grid and lets the caller read back either one chosen
 * event or a set of checked ones. Callers set AllowNullEvent, AvailableEvents and AllowMultiple,
 * may preselect with SelectedEvent or SelectedEvents, call ShowDialog, and then read the matching
 * property. SelectedEvent answers only in single mode, and SelectedEvents only in multiple mode.
 * Each grid row keeps its event in Tag. The optional leading "no event" row has a null Tag, which
 * is how the getters tell it apart. The nested grid turns Enter into a click on the form's accept
 * button.
 */
namespace Obnevio.QuickFields.Scripting
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;
    using Obnevio.Project;

    /// <summary>
    /// Represents a dialog box that prompts the user to select a script event.
    /// </summary>
    [HelpTopic(Keyword = "")]
    public class EventIdDialog : Form
    {
        /// <summary>
        /// Underlying field for the Events property.
        /// </summary>
        private QFScriptEvent[] events;

        /// <summary>
        /// Underlying field for the AllowMultiple property.
        /// </summary>
        private bool allowMultiple;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The grid that lists the events.
        /// </summary>
        private EventIdDialog.EventIdDataGrid uxEvents;

        /// <summary>
        /// The Cancel button.
        /// </summary>
        private Button uxCancel;

        /// <summary>
        /// The OK button.
        /// </summary>
        private Button uxOK;

        /// <summary>
        /// The Help button.
        /// </summary>
        private Button uxHelp;

        /// <summary>
        /// The check box column.
        /// </summary>
        private DataGridViewCheckBoxColumn uxCheckedColumn;

        /// <summary>
        /// The name column.
        /// </summary>
        private DataGridViewTextBoxColumn uxNameColumn;

        /// <summary>
        /// The event ID column.
        /// </summary>
        private DataGridViewTextBoxColumn uxIdColumn;

        /// <summary>
        /// The description column.
        /// </summary>
        private DataGridViewTextBoxColumn uxDescriptionColumn;

        /// <summary>
        /// Underlying field for the AllowNullEvent property.
        /// </summary>
        private bool allowNullEvent = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventIdDialog"/> class.
        /// </summary>
        public EventIdDialog()
        {
            this.InitializeComponent();

            // Pinning the check box values to real booleans lets SelectedEvents and
            // ProcessDialogKey unbox cell values with a plain (bool) cast.
            this.uxCheckedColumn.TrueValue = true;
            this.uxCheckedColumn.FalseValue = false;

            // The caption starts in its single-selection wording because allowMultiple starts
            // false; the AllowMultiple setter switches it later.
            this.Text = Resources.EventSelection_Single;

            // InitializeComponent leaves Host null, so Enter only triggers the OK button once this
            // link is made.
            this.uxEvents.Host = this;

            // The check keeps the dialog from being registered with DordaRio twice; Dispose
            // unregisters it.
            if (!DordaRio.IsControlRegistered(this))
            {
                DordaRio.RegisterControl(this);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether multiple items may be selected.  When multiple items may be selected,
        /// the SelectedEvents property is used.  When multiple items may not be selected, the SelectedEvent property is used.
        /// </summary>
        public bool AllowMultiple
        {
            get
            {
                return this.allowMultiple;
            }

            set
            {
                // Only a real change updates the caption and the check box column's visibility, so
                // the column shows only while several events may be chosen.
                if (this.allowMultiple != value)
                {
                    this.allowMultiple = value;

                    this.Text = this.allowMultiple ? Resources.EventSelection_Multiple : Resources.EventSelection_Single;

                    this.uxCheckedColumn.Visible = this.allowMultiple;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether including an empty event as a selectable option.
        /// </summary>
        public bool AllowNullEvent
        {
            get
            {
                return this.allowNullEvent;
            }

            set
            {
                // Rebuilding here adds or removes the leading empty row at once. While no events
                // have been set there is nothing to rebuild, and a later AvailableEvents
                // assignment applies the flag.
                if (this.allowNullEvent != value)
                {
                    this.allowNullEvent = value;

                    if (this.events != null)
                    {
                        this.PopulateDataGrid();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the available events.
        /// </summary>
        public QFScriptEvent[] AvailableEvents
        {
            get
            {
                return this.events;
            }

            set
            {
                // The comparison is by reference, so assigning the same array again does not
                // rebuild the grid. A rebuild clears all rows, which drops any current selection
                // and check marks.
                if (this.events != value)
                {
                    this.events = value;

                    this.PopulateDataGrid();
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected events.
        /// </summary>
        public QFScriptEvent[] SelectedEvents
        {
            get
            {
                // Collects rows whose check box is ticked and whose Tag holds an event, so a
                // ticked empty row is skipped; in single mode the answer is null.
                if (this.AllowMultiple)
                {
                    System.Collections.Generic.List<QFScriptEvent> events = new System.Collections.Generic.List<QFScriptEvent>();

                    foreach (DataGridViewRow row in this.uxEvents.Rows)
                    {
                        if ((bool)row.Cells[0].Value && row.Tag != null)
                        {
                            events.Add((QFScriptEvent)row.Tag);
                        }
                    }

                    return events.ToArray();
                }
                else
                {
                    return null;
                }
            }

            set
            {
                // Matching is by EventId; matching rows are selected and checked, and other check
                // box values are left as they are.
                this.uxEvents.ClearSelection();

                // Each row is compared with every requested event, so a row is matched if any
                // entry shares its EventId; a null value leaves only the cleared selection.
                if (value != null)
                {
                    foreach (DataGridViewRow row in this.uxEvents.Rows)
                    {
                        if (row.Tag is QFScriptEvent)
                        {
                            foreach (QFScriptEvent evt in value)
                            {
                                if (value != null && ((QFScriptEvent)row.Tag).EventId == evt.EventId)
                                {
                                    row.Selected = true;
                                    row.Cells[0].Value = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected event.
        /// </summary>
        public QFScriptEvent SelectedEvent
        {
            get
            {
                // Reads the first selected row. The empty row's null Tag makes the result null,
                // the same result as having no selection.
                if (!this.AllowMultiple && this.uxEvents.SelectedRows.Count > 0)
                {
                    return this.uxEvents.SelectedRows[0].Tag as QFScriptEvent;
                }
                else
                {
                    return null;
                }
            }

            set
            {
                // Example: with events A and B and a value whose EventId equals B's, B's row is
                // selected and becomes current; a value whose EventId matches no row leaves
                // nothing selected.
                this.uxEvents.ClearSelection();

                if (value != null)
                {
                    foreach (DataGridViewRow row in this.uxEvents.Rows)
                    {
                        if (row.Tag is QFScriptEvent)
                        {
                            if (((QFScriptEvent)row.Tag).EventId == value.EventId)
                            {
                                row.Selected = true;
                                // The current cell goes on the name column because column 0, the
                                // check box column, may be hidden, and a current cell cannot sit
                                // in an invisible column.
                                this.uxEvents.CurrentCell = row.Cells[1];
                            }
                        }
                    }
                }
                else
                {
                    // A null value maps to the leading empty row when one exists; otherwise
                    // clearing the current cell leaves no row highlighted.
                    if (this.AllowNullEvent)
                    {
                        foreach (DataGridViewRow row in this.uxEvents.Rows)
                        {
                            if (row.Tag == null)
                            {
                                row.Selected = true;
                                this.uxEvents.CurrentCell = row.Cells[1];
                            }
                        }
                    }
                    else
                    {
                        this.uxEvents.CurrentCell = null;
                    }
                }
            }
        }

        /// <inheritdoc/>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // In multiple mode the Space key sets check marks itself. The new state is the inverse
            // of the current row's mark and is applied to every selected row; for example, if the
            // current row is ticked, all selected rows become unticked. Returning true keeps the
            // key from going on.
            if (this.AllowMultiple && keyData == Keys.Space && this.uxEvents.CurrentRow != null && this.uxEvents.SelectedRows.Count > 0)
            {
                bool check = (bool)this.uxEvents.CurrentRow.Cells[0].Value;

                foreach (DataGridViewRow row in this.uxEvents.SelectedRows)
                {
                    row.Cells[0].Value = !check;
                }

                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Populates the data grid view.
        /// </summary>
        private void PopulateDataGrid()
        {
            // populate the grid with the available events
            this.uxEvents.Rows.Clear();

            if (this.events != null && this.events.Length > 0)
            {
                foreach (QFScriptEvent evt in this.events)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    // Cells follow the column order: an unticked check box, display name, event
                    // ID, then description. The event itself goes in Tag for the selection
                    // properties.
                    row.CreateCells(this.uxEvents, false, evt.DisplayName, evt.EventId, evt.Description);
                    row.Tag = evt;

                    this.uxEvents.Rows.Add(row);
                }
            }

            // sort the data grid
            this.uxEvents.Sort(this.uxNameColumn, ListSortDirection.Ascending);

            // The empty row is inserted at index 0 after sorting, so it stays on top instead of
            // being sorted by its name. Its Tag stays null and its ID cell is empty.
            if (this.AllowNullEvent)
            {
                // add an empty event
                DataGridViewRow newRow = new DataGridViewRow();
                newRow.CreateCells(this.uxEvents, false, Resources.Scripting_NoEvent_Name, string.Empty, Resources.Scripting_NoEvent_Desc);
                this.uxEvents.Rows.Insert(0, newRow);
            }
        }

        /// <summary>
        /// Raised when the user clicks the Help button.
        /// </summary>
        private void Help_Click(object sender, EventArgs e)
        {
            DordaRio.ShowHelp(this);
        }

        /// <summary>
        /// Raised when the underlying data grid view's SelectionChanged event is raised.
        /// </summary>
        private void Events_SelectionChanged(object sender, EventArgs e)
        {
            // OK is enabled only while a row is selected, so accepting always has a row behind it,
            // though that row may be the empty one.
            this.uxOK.Enabled = this.uxEvents.SelectedRows.Count > 0;
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // Unregisters before the components are disposed, undoing the registration made in the
            // constructor.
            DordaRio.UnregisterControl(this);

            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EventIdDialog));
            this.uxEvents = new EventIdDialog.EventIdDataGrid();
            this.uxCheckedColumn = new DataGridViewCheckBoxColumn();
            this.uxNameColumn = new DataGridViewTextBoxColumn();
            this.uxIdColumn = new DataGridViewTextBoxColumn();
            this.uxDescriptionColumn = new DataGridViewTextBoxColumn();
            this.uxCancel = new Button();
            this.uxOK = new Button();
            this.uxHelp = new Button();
            ((ISupportInitialize)this.uxEvents).BeginInit();
            this.SuspendLayout();

            // uxEvents
            this.uxEvents.AllowUserToAddRows = false;
            this.uxEvents.AllowUserToDeleteRows = false;
            this.uxEvents.AllowUserToResizeRows = false;
            resources.ApplyResources(this.uxEvents, "uxEvents");
            this.uxEvents.BackgroundColor = SystemColors.Window;
            this.uxEvents.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.uxEvents.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxEvents.Columns.AddRange(new DataGridViewColumn[] { this.uxCheckedColumn, this.uxNameColumn, this.uxIdColumn, this.uxDescriptionColumn });
            this.uxEvents.Host = null;
            this.uxEvents.MultiSelect = false;
            this.uxEvents.Name = "uxEvents";
            this.uxEvents.RowHeadersVisible = false;
            this.uxEvents.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.uxEvents.SelectionChanged += new EventHandler(this.Events_SelectionChanged);

            // uxCheckedColumn
            this.uxCheckedColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.uxCheckedColumn.FillWeight = 1f;
            resources.ApplyResources(this.uxCheckedColumn, "uxCheckedColumn");
            this.uxCheckedColumn.Name = "uxCheckedColumn";
            this.uxCheckedColumn.Resizable = DataGridViewTriState.False;
            this.uxCheckedColumn.SortMode = DataGridViewColumnSortMode.Automatic;

            // uxNameColumn
            this.uxNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.uxNameColumn, "uxNameColumn");
            this.uxNameColumn.Name = "uxNameColumn";
            this.uxNameColumn.ReadOnly = true;

            // uxIdColumn
            this.uxIdColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.uxIdColumn, "uxIdColumn");
            this.uxIdColumn.Name = "uxIdColumn";
            this.uxIdColumn.ReadOnly = true;

            // uxDescriptionColumn
            this.uxDescriptionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.uxDescriptionColumn, "uxDescriptionColumn");
            this.uxDescriptionColumn.Name = "uxDescriptionColumn";
            this.uxDescriptionColumn.ReadOnly = true;

            // uxCancel
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;

            // uxOK
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;

            // uxHelp
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new EventHandler(this.Help_Click);

            // EventIdDialog
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxEvents);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EventIdDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((ISupportInitialize)this.uxEvents).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Represents a data grid view for the EventIdDialog class.
        /// </summary>
        private class EventIdDataGrid : DataGridView
        {
            /// <summary>
            /// Underlying field for the Host property.
            /// </summary>
            private EventIdDialog host;

            /// <summary>
            /// Gets or sets the host Form for this data grid view.
            /// </summary>
            public EventIdDialog Host
            {
                get
                {
                    return this.host;
                }

                set
                {
                    this.host = value;
                }
            }

            /// <inheritdoc/>
            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                // A DataGridView normally uses Enter to move to the next row. Here, when a host is
                // set, Enter clicks the host's accept button, the OK button, so pressing Enter
                // confirms the dialog; other keys get the base handling.
                if (keyData == Keys.Return && this.host != null && this.host.AcceptButton != null)
                {
                    this.host.AcceptButton.PerformClick();
                    return true;
                }
                else
                {
                    return base.ProcessCmdKey(ref msg, keyData);
                }
            }
        }
    }
}
