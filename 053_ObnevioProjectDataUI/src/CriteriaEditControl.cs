/*
 * Edits a Criteria value in one of two modes picked in the lookup combo. In simple mode a table
 * and a grid of column/value criteria are shown; in custom-query mode a query text and its
 * parameter list are shown. Every real change goes through an IDesigner taken from the Provider,
 * with a fallback that refuses everything. Load copies the value into the controls while isLoading
 * stops HandleTableChanged from clearing criteria. UpdateUI then recomputes which panel shows and
 * which buttons are enabled. The three buttons share the control's width, and their order is
 * mirrored for right-to-left.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Utility;
using Obnevio.UI;

namespace Obnevio.Project.Data.UI
{
    public partial class CriteriaEditControl : Obnevio.UI.EditPanel.EditPanelControlBase, ICustomRtl, ICustomSelectionFocus
    {
        /// <summary>
        /// The lookup combo holds one Display item per value, and IsCustomQuery reads the mode back
        /// from whichever item is selected.
        /// </summary>
        private enum LookupType
        {
            Simple,
            CustomQuery
        }

        /// <summary>
        /// Callbacks that do the actual editing. Each bool result tells the control whether to
        /// update its grid and call MarkModified.
        /// </summary>
        public interface IDesigner : IEditPanelControlDesigner
        {
            bool IsAdapterSet { get; }

            bool AllowCustomQueries { get; }

            TableCollection RequestTableList(bool refresh);

            bool AddNewCriterion(Criteria criteria, out Criterion criterion);

            bool RemoveCriterion(Criteria criteria, Criterion criterion);

            bool EditCriterion(Criteria criteria, Criterion criterion);

            bool ShowCustomQueryEditor(Criteria criteria, bool readOnly);

            bool TestQuery(IWin32Window parent, Criteria criteria);
            
            void Refresh();
        }

        /// <summary>
        /// Fallback used when the provider gives no IDesigner. Every member reports false or an
        /// empty table list, so add, edit and remove do nothing, and the table and lookup combos
        /// stay disabled.
        /// </summary>
        private class Designer : IDesigner
        {
            public bool IsAdapterSet
            {
                get { return false; }
            }

            public bool AllowCustomQueries
            {
                get { return false; }
            }

            public TableCollection RequestTableList(bool refresh)
            {
                return TableCollection.Empty;
            }

            public bool AddNewCriterion(Criteria collection, out Criterion criterion)
            {
                criterion = null;
                return false;
            }

            public bool RemoveCriterion(Criteria collection, Criterion criterion)
            {
                return false;
            }

            public bool EditCriterion(Criteria collection, Criterion criterion)
            {
                return false;
            }

            public bool ShowCustomQueryEditor(Criteria criteria, bool readOnly)
            {
                return false;
            }

            public bool TestQuery(IWin32Window parent, Criteria criteria)
            {
                return false;
            }

            public void Refresh()
            {
            }
        }

        /// <summary>
        /// Cached designer. OnContextChanged clears it, and Load clears it when it holds the
        /// fallback, so the next CurrentDesigner read asks the provider again.
        /// </summary>
        private IDesigner designer = null;
        /// <summary>
        /// Resolved lazily and cached, and never null. The service is requested under
        /// IEditPanelControlDesigner and cast to IDesigner; a service that is not an IDesigner
        /// gives the fallback.
        /// </summary>
        protected IDesigner CurrentDesigner
        {
            get
            {
                // exit early
                if (designer != null)
                {
                    return designer;
                }
                // get the designer from the provider
                if (this.Provider != null)
                {
                    designer = this.Provider.GetService(typeof(IEditPanelControlDesigner)) as IDesigner;
                }
                if (designer == null)
                {
                    designer = new Designer();
                }
                return designer;
            }
        }

        /// <summary>
        /// Null when Value is not a Criteria, in which case Load returns without touching the
        /// controls.
        /// </summary>
        protected Criteria Criteria
        {
            get { return Value as Criteria; }
        }

        /// <summary>
        /// True while the controls are being filled from code, so that a selection made by code is
        /// not handled as a user's table change.
        /// </summary>
        private bool isLoading;

        #region Private Members

        /// <summary>
        /// Last list returned by the designer for the table combo; stays empty until the first
        /// delayed load.
        /// </summary>
        private TableCollection tables = TableCollection.Empty;
        /// <summary>
        /// The setter acts only when the value changes, so the starting true means the layout is
        /// shifted only once a false arrives.
        /// </summary>
        private bool allowCustomQuery = true;

        #endregion

        #region Constructors

        public CriteriaEditControl()
        {
            InitializeComponent();

            // Options are added in enum order; the IsCustomQuery setter finds its item by value,
            // not by index.
            uxLookupType.Items.Add(new Display<LookupType>(LookupType.Simple, Resources.LookupTableColumnsOption));
            uxLookupType.Items.Add(new Display<LookupType>(LookupType.CustomQuery, Resources.LookupCustomQueryOption));
            // The icon is disposed on leaving the block; the bitmap made from it stays on the
            // button.
            using (System.Drawing.Icon refreshIcon = new System.Drawing.Icon(Resources.Refresh, 16, 16))
            {
                uxRefreshDatabaseTables.Image = refreshIcon.ToBitmap();
            }
            // Set before the first layout so that resizes raised while InitializeComponent ran did
            // not try to place the buttons.
            initialized = true;
            UpdateButtonLayout();
        }

        #endregion


        #region EditPanelControlBase Overrides

        public override Type ExpectedValueType
        {
            get { return typeof(Criteria); }
        }

        #endregion

        #region IRtl Members

        protected override bool RightToLeftAutoLayout
        {
            get { return true; }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// False until the constructor has built the child controls; OnResize checks it before
        /// laying out the buttons.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Hiding the lookup row also forces simple mode and pulls the simple panel up; showing it
        /// pushes the panel down again.
        /// </summary>
        public bool AllowCustomQuery
        {
            get { return allowCustomQuery; }
            set
            {
                if (allowCustomQuery != value)
                {
                    allowCustomQuery = value;

                    // The field is assigned first, so when this raises the combo's selection event
                    // and UpdateUI runs, AllowCustomQuery sees no change and does not recurse.
                    if (!value)
                    {
                        IsCustomQuery = false;
                    }
                    uxCustomQueryLabel.Visible = allowCustomQuery;
                    uxLookupType.Visible = allowCustomQuery;
                    // Height of the lookup row including margins. For example, Bottom 27, margin 3
                    // and panel margin 3 give 33: hiding moves the panel up 33 and shrinks the
                    // control by 33.
                    int adj = uxLookupType.Bottom + uxLookupType.Margin.Bottom + uxSimplePanel.Margin.Top;
                    if (allowCustomQuery)
                    {
                        this.Height += adj;
                        uxSimplePanel.Location = new System.Drawing.Point(0, uxSimplePanel.Location.Y + adj);
                    }
                    else
                    {
                        uxSimplePanel.Location = new System.Drawing.Point(0, uxSimplePanel.Location.Y - adj);
                        this.Height -= adj;
                    }
                }
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Derived only from the combo selection, with no item counting as simple. The setter also
        /// runs when nothing is selected, so simple gets selected explicitly. Selecting an item
        /// raises SelectedIndexChanged, which reaches UseCustomQueryChanged.
        /// </summary>
        private bool IsCustomQuery
        {
            get
            {                
                Display<LookupType> selected = uxLookupType.SelectedItem as Display<LookupType>;
                if (selected == null)
                {
                    return false;
                }

                return (selected.Value == LookupType.CustomQuery);
            }
            set
            {
                if ((uxLookupType.SelectedItem == null) || (IsCustomQuery != value))
                {
                    foreach (Display<LookupType> item in uxLookupType.Items)
                    {
                        if (item.Value == (value ? LookupType.CustomQuery : LookupType.Simple))
                        {
                            uxLookupType.SelectedItem = item;
                            break;
                        }
                    }
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// In custom-query mode focus is left where it is; otherwise it goes to the table combo.
        /// </summary>
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            if (IsCustomQuery)
            {
                return;
            }
            this.uxTables.Focus();
        }

        /// <summary>
        /// Moves keyboard focus one step on: from the table combo into the grid or buttons, from
        /// the grid to Add, and from anywhere else to the next property.
        /// </summary>
        public override void EditValue()
        {
            if (IsCustomQuery)
            {
                return;
            }

            if (this.uxTables.ContainsFocus)
            {
                EditProperty();
            }
            else if (this.uxCriteriaTable.ContainsFocus)
            {
                this.uxAddButton.Focus();
            }
            else
            {
                base.SelectNextProperty();
            }

        }

        /// <summary>
        /// With rows but no selection, row 0 is selected and the grid focused. For example, with 3
        /// rows and none selected, the first call selects row 0 and the next call focuses Edit.
        /// With no rows, Add is focused.
        /// </summary>
        public override void EditProperty()
        {
            if ((this.uxCriteriaTable.Rows.Count > 0) && (this.uxCriteriaTable.SelectedRows.Count == 0))
            {
                this.uxCriteriaTable.Rows[0].Selected = true;
                this.uxCriteriaTable.Focus();
                return;
            }

            if (this.uxCriteriaTable.SelectedRows.Count > 0)
            {
                this.uxEditButton.Focus();
                return;
            }

            this.uxAddButton.Focus();
        }
        
        /// <summary>
        /// The fallback is dropped so the provider is asked again, since it may now offer a
        /// designer. Edit and Remove start disabled until a row is selected. The custom-query state
        /// is filled before the tables, and both run under isLoading.
        /// </summary>
        public override void Load()
        {
            if (this.designer is Designer)
            {
                this.designer = null;
            }
            Criteria collection = this.Criteria;
            if (collection == null)
            {
                return;
            }
            isLoading = true;
            // Without an adapter the table and lookup combos are locked, whatever ReadOnly is.
            if (this.CurrentDesigner.IsAdapterSet)
            {
                uxTables.InstructionText = Resources.SelectATable;
                uxLookupType.Enabled = !ReadOnly;
                this.uxTables.Enabled = !ReadOnly;                
                this.uxTables.SelectedItem = null;
                this.uxAddButton.Enabled = false;
            }
            else
            {
                uxTables.InstructionText = Resources.ConfigureSource;
                uxLookupType.Enabled = false;
                this.uxTables.Enabled = false;
                this.uxTables.SelectedItem = null;
                this.uxAddButton.Enabled = false;
            }
            
            this.uxEditButton.Enabled = false;
            this.uxRemoveButton.Enabled = false;
            this.UpdateCustomQueryInUI();
            this.UpdateTablesInUI(collection);
            isLoading = false;
        }

        /// <summary>
        /// The value is reloaded into the controls before the base class handles the refresh.
        /// </summary>
        public override void RefreshValue()
        {
            this.Load();
            base.RefreshValue();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// When editable, the query box and parameter grid act as hand-cursor click targets that
        /// open the editor, so they are kept out of tab order. When read-only they become tab stops
        /// with row selection, the link reads View, and Test is hidden.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            this.uxCriteriaTable.Enabled = !this.ReadOnly;
            uxLookupType.Enabled = !this.ReadOnly;

            this.uxRefreshDatabaseTables.Enabled = !this.ReadOnly;
            this.uxCustomQuery.TabStop = this.ReadOnly;
            this.uxEditCustomQuery.Text = this.ReadOnly ? Resources.ViewQuery : Resources.EditQuery;
            this.uxTestCustomQuery.Visible = !this.ReadOnly;
            this.uxCustomParameters.TabStop = this.ReadOnly;
            this.uxCustomParameters.Cursor = this.ReadOnly ? Cursors.Default : Cursors.Hand;
            this.uxCustomParameters.MultiSelect = this.ReadOnly;
            this.uxCustomParameters.SelectionMode = this.ReadOnly ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect;
            UpdateUI();
        }

        /// <summary>
        /// Forgets the designer and marks the tables as not loaded, so the next drop-down raises
        /// DelayLoadData against the designer for the new context.
        /// </summary>
        protected override void OnContextChanged()
        {
            this.designer = null;
            this.uxTables.IsDataLoaded = false;
            this.uxAddButton.Enabled = false;
            base.OnContextChanged();
        }

        /// <summary>
        /// The base class runs first, so Value already holds the new object when Load reads it.
        /// </summary>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        #endregion

        #region Protected Methods

        protected void AddItemToCriteriaTable(Criterion criterion)
        {
            AddItemToCriteriaTable(criterion, false);
        }

        /// <summary>
        /// The row's Tag keeps the Criterion, so the Edit and Remove handlers can map a selected
        /// row back to its object. The cells follow the grid's column order: Column, then Value.
        /// </summary>
        protected virtual void AddItemToCriteriaTable(Criterion criterion, bool select)
        {
            int index = this.uxCriteriaTable.Rows.Add(criterion.Column, criterion.Value);
            this.uxCriteriaTable.Rows[index].Tag = criterion;
            if (select)
            {
                this.uxCriteriaTable.Rows[index].Selected = true;
            }
        }

        /// <summary>
        /// Re-reads the same Criterion object after the designer has edited it.
        /// </summary>
        protected virtual void UpdateItem(DataGridViewRow row, Criterion criterion)
        {
            row.SetValues(criterion.Column, criterion.Value);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// A row is added only when the designer reports success and hands back a criterion; the
        /// new row is selected, which enables Edit and Remove.
        /// </summary>
        protected void HandleAddButtonClicked(object sender, EventArgs e)
        {
            IDesigner d = CurrentDesigner;
            Criterion criterion = null;
            if (d.AddNewCriterion(this.Criteria, out criterion) && (criterion != null))
            {
                this.AddItemToCriteriaTable(criterion, true);
                this.MarkModified();
            }
        }

        /// <summary>
        /// The grid allows only one selected row, so SelectedRows[0] is the row being edited.
        /// </summary>
        protected void HandleEditButtonClicked(object sender, EventArgs e)
        {
            IDesigner d = CurrentDesigner;
            if (this.uxCriteriaTable.SelectedRows.Count > 0)
            {
                DataGridViewRow row = this.uxCriteriaTable.SelectedRows[0];
                Criterion criterion = row.Tag as Criterion;
                if (d.EditCriterion(this.Criteria, criterion))
                {
                    this.UpdateItem(row, criterion);
                    this.MarkModified();
                }
            }
        }

        /// <summary>
        /// The row also goes when the designer reports false but the criterion is no longer in the
        /// collection, which keeps the grid matching the Criteria.
        /// </summary>
        protected void HandleRemoveButtonClicked(object sender, EventArgs e)
        {
            IDesigner d = CurrentDesigner;
            if (this.uxCriteriaTable.SelectedRows.Count > 0)
            {
                DataGridViewRow row = this.uxCriteriaTable.SelectedRows[0];
                Criterion criterion = row.Tag as Criterion;
                if (d.RemoveCriterion(this.Criteria, criterion))
                {
                    this.uxCriteriaTable.Rows.Remove(row);
                    this.MarkModified();
                }
                else if (!this.Criteria.Contains(criterion))
                {
                    this.uxCriteriaTable.Rows.Remove(row);
                    this.MarkModified();
                }
            }
        }

        /// <summary>
        /// A user's switch to a different table drops every existing criterion and the grid rows
        /// before storing the new table. Picking the same table again, or a selection made while
        /// loading, changes nothing but the enabled states.
        /// </summary>
        protected void HandleTableChanged(object sender, EventArgs e)
        {
            if (!isLoading)
            {
                if (!Table.Equals(this.Criteria.Table, this.uxTables.SelectedItem as Table))
                {
                    this.Criteria.Clear();
                    this.Criteria.Table = this.uxTables.SelectedItem as Table;
                    this.uxCriteriaTable.Rows.Clear();
                    this.MarkModified();
                }
            }
            UpdateUI();
        }

        /// <summary>
        /// Raised by the table combo's delayed load. An empty list cancels the load, so the combo
        /// keeps only the current table.
        /// </summary>
        protected void HandleLoadTables(object sender, ComboBoxEx.DelayLoadEventArgs e)
        {
            IDesigner d = CurrentDesigner;
            tables = d.RequestTableList(false);
            if (tables.IsEmpty)
            {
                e.Cancel = true;
                return;
            }
            e.AddRange(tables.ToArray());
        }

        protected virtual void HandleSelectionChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// After the designer refreshes, the combo is emptied and left to reload on the next
        /// drop-down. The current table is shown again through a new Criteria holding a Table built
        /// only from its name. Errors go to a message box, and the finally block always restores
        /// the flag and the cursor.
        /// </summary>
        private void HandleRefreshClicked(object sender, EventArgs e)
        {
            try
            {
                this.isLoading = true;
                Cursor.Current = Cursors.WaitCursor;
                this.uxTables.IsDataLoaded = false;
                this.CurrentDesigner.Refresh();
                this.uxTables.Items.Clear();
                Criteria criteria = (Criteria)Value;
                if (criteria.Table != null)
                {
                    Criteria tempCriteria = new Criteria(criteria) {  Table = new Table(criteria.Table.Name) };
                    this.UpdateTablesInUI(tempCriteria);
                }                
            }
            catch (Exception exc)
            {
                RtlMessageBox.ShowError(
                    this, 
                    exc.Message,
                    BaseProject.Name
                    );
            }
            finally
            {
                this.isLoading = false;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// The combo holds just the current table until a drop-down triggers the delayed load. The
        /// grid is rebuilt from the criteria's items. Exceptions are swallowed so that UpdateUI
        /// still runs.
        /// </summary>
        private void UpdateTablesInUI(Criteria criteria)
        {
            try
            {
                Table table = criteria.Table;
                this.uxTables.Items.Clear();
                this.uxTables.IsDataLoaded = false;
                this.uxCriteriaTable.Rows.Clear();
                if (table != null)
                {
                    this.uxTables.Items.Add(table);
                    this.uxTables.SelectedItem = table;
                }

                foreach (Criterion row in criteria)
                {
                    this.AddItemToCriteriaTable(row);
                }
            }
            catch
            { }
            UpdateUI();
        }
        /// <summary>
        /// Called after every change. AllowCustomQuery is synced first because it can force simple
        /// mode, so isCustom is read after it. Add needs a selected table; Edit and Remove need a
        /// selected row; all three are off when read-only or in custom mode.
        /// </summary>
        private void UpdateUI()
        {
            if (CurrentDesigner != null)
            {
                this.AllowCustomQuery = this.CurrentDesigner.AllowCustomQueries;
            }
            bool isCustom = IsCustomQuery;
            this.uxCustomPanel.Visible = isCustom;
            this.uxSimplePanel.Visible = !isCustom;
            this.uxLookupType.Enabled = CurrentDesigner.IsAdapterSet && !ReadOnly;
            this.uxAddButton.Enabled = (this.uxTables.SelectedItem != null) && !ReadOnly && !isCustom;
            this.uxRemoveButton.Enabled = (this.uxCriteriaTable.SelectedRows.Count > 0) && !ReadOnly && !isCustom;
            this.uxEditButton.Enabled = (this.uxCriteriaTable.SelectedRows.Count > 0) && !ReadOnly && !isCustom;                        
            this.uxTables.Enabled = CurrentDesigner.IsAdapterSet && !isCustom && !ReadOnly;            
        }

        /// <summary>
        /// Setting the mode can raise the lookup combo's selection event. Parameters are listed
        /// only when query text exists; the selection the grid makes when rows are added is then
        /// cleared. Otherwise a placeholder text is shown.
        /// </summary>
        private void UpdateCustomQueryInUI()
        {
            IsCustomQuery = this.Criteria.HasCustomQuery;
            this.uxCustomParameters.Rows.Clear();

            if (!string.IsNullOrEmpty(this.Criteria.CustomCriteriaQuery))
            {
                this.uxCustomQuery.Text = this.Criteria.CustomCriteriaQuery;
                foreach (InputParameter param in this.Criteria.CustomCriteriaParameters)
                {
                    this.uxCustomParameters.Rows.Add(param.Name, param.Value);
                }
                foreach (DataGridViewCell cell in this.uxCustomParameters.SelectedCells)
                {
                    cell.Selected = false;
                }
            }
            else
            {
                this.uxCustomQuery.Text = Resources.NotSpecified;
            }
        }

        /// <summary>
        /// Stores the mode chosen in the combo on the Criteria, then refreshes the query view and
        /// the enabled states.
        /// </summary>
        private void UseCustomQueryChanged(object sender, EventArgs e)
        {
            if (this.Criteria != null)
            {
                this.Criteria.HasCustomQuery = IsCustomQuery;
                this.UpdateCustomQueryInUI();
                this.MarkModified();
                UpdateUI();
            }
        }

        /// <summary>
        /// Only in simple mode, and only if the Criteria still has a custom query, it clears the
        /// query text and its parameters.
        /// </summary>
        private void SaveCustomQueryState()
        {
            if (!IsCustomQuery)
            {
                if (this.Criteria.HasCustomQuery)
                {
                    this.Criteria.CustomCriteriaQuery = string.Empty;
                    this.Criteria.CustomCriteriaParameters.Clear();
                }
            }
        }

        private void HandleCustomQueryClicked(object sender, EventArgs e)
        {
            this.EditCustomQuery();
        }

        /// <summary>
        /// The editor opens in both modes, but only a successful edit while not read-only marks the
        /// value modified and redisplays the query.
        /// </summary>
        private void EditCustomQuery()
        {
            if (CurrentDesigner != null)
            {
                if (CurrentDesigner.ShowCustomQueryEditor(this.Criteria, ReadOnly))
                {
                    if (!ReadOnly)
                    {
                        this.MarkModified();
                        this.UpdateCustomQueryInUI();
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook, called after each change this control makes to the Criteria.
        /// </summary>
        protected virtual void MarkModified()
        {
        }

        /// <summary>
        /// While editable, a clicked cell is deselected at once so the grid shows no selection; the
        /// Click handler then opens the editor.
        /// </summary>
        private void uxCustomParameters_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (!ReadOnly && e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                this.uxCustomParameters[e.ColumnIndex, e.RowIndex].Selected = false;
            }
        }

        /// <summary>
        /// While editable, a click anywhere on the parameter grid clears its selection and opens
        /// the query editor.
        /// </summary>
        private void uxCustomParameters_Click(object sender, EventArgs e)
        {
            if (!ReadOnly)
            {
                foreach (DataGridViewCell cell in uxCustomParameters.SelectedCells)
                {
                    cell.Selected = false;
                }
                EditCustomQuery();
            }
        }
        #endregion

        /// <summary>
        /// Shared by both Test links; the result is ignored, and exceptions are reported through
        /// the project's error display.
        /// </summary>
        private void HandleTestQuery(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                this.designer.TestQuery(this, this.Criteria);
            }
            catch (Exception exc)
            {
                BaseProject.ShowErrorMessage(exc, false);
            }
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            this.UpdateButtonLayout();
        }

        /// <summary>
        /// The width left after the margins between the buttons is split three ways, minus 1. For
        /// example, width 300 with margins 3, 6 and 3 gives 95 each. Left to right places them at
        /// 0, 101 and 202. Right to left places Add at 205, Edit at 104 and Remove at 3. The top is
        /// kept from Add.
        /// </summary>
        protected virtual void UpdateButtonLayout()
        {
            int width;
            if (this.RightToLeft == RightToLeft.Yes)
            {
                width = (this.Width - (this.uxAddButton.Margin.Left + this.uxEditButton.Margin.Horizontal + this.uxRemoveButton.Margin.Right)) / 3 - 1;
            }
            else
            {
                width = (this.Width - (this.uxAddButton.Margin.Right + this.uxEditButton.Margin.Horizontal + this.uxRemoveButton.Margin.Left)) / 3 - 1;
            }
            this.uxAddButton.Width = width;
            this.uxEditButton.Width = width;
            this.uxRemoveButton.Width = width;
            int top = this.uxAddButton.Top;
            if (this.RightToLeft == RightToLeft.Yes)
            {                
                this.uxAddButton.Location = new System.Drawing.Point(
                    this.Width - this.uxAddButton.Width,
                    top
                    );
                this.uxEditButton.Location = new System.Drawing.Point(
                    this.uxAddButton.Left - this.uxAddButton.Margin.Left - this.uxEditButton.Margin.Right - this.uxEditButton.Width,
                    top
                    );
                this.uxRemoveButton.Location = new System.Drawing.Point(
                    this.uxEditButton.Left - this.uxEditButton.Margin.Left - this.uxRemoveButton.Margin.Right - this.uxRemoveButton.Width,
                    top
                    );
            }
            else
            {
                this.uxAddButton.Location = new System.Drawing.Point(
                    0,
                    top
                    );
                this.uxEditButton.Location = new System.Drawing.Point(
                    this.uxAddButton.Right + this.uxAddButton.Margin.Right + this.uxEditButton.Margin.Left,
                    top
                    );
                this.uxRemoveButton.Location = new System.Drawing.Point(
                    this.uxEditButton.Right + this.uxEditButton.Margin.Right + this.uxRemoveButton.Margin.Left,
                    top
                    );
            }
        }

        /// <summary>
        /// The initialized check keeps this from placing the buttons before the constructor has
        /// finished.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (initialized)
            {
                this.UpdateButtonLayout();
            }
        }
    }

    #region System generated designer file
    partial class CriteriaEditControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button uxRemoveButton;
        private System.Windows.Forms.Button uxEditButton;
        private System.Windows.Forms.Button uxAddButton;
        /// <summary>
        /// One row per criterion, with the Criterion kept in the row's Tag; editing only goes
        /// through the buttons.
        /// </summary>
        private System.Windows.Forms.DataGridView uxCriteriaTable;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        /// <summary>
        /// Delay-loading combo: IsDataLoaded false makes it raise DelayLoadData, which fills it
        /// from the designer.
        /// </summary>
        private Obnevio.UI.ComboBoxEx uxTables;
        private System.Windows.Forms.LinkLabel uxEditCustomQuery;

        /// <summary>
        /// Sizes and positions come from the resources; each event is wired here to its handler
        /// above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CriteriaEditControl));
            this.uxRemoveButton = new System.Windows.Forms.Button();
            this.uxEditButton = new System.Windows.Forms.Button();
            this.uxAddButton = new System.Windows.Forms.Button();
            this.uxCriteriaTable = new System.Windows.Forms.DataGridView();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxTables = new Obnevio.UI.ComboBoxEx();
            this.uxEditCustomQuery = new System.Windows.Forms.LinkLabel();
            this.uxSimplePanel = new System.Windows.Forms.Panel();
            this.uxRefreshDatabaseTables = new System.Windows.Forms.Button();
            this.uxTestSimple = new Obnevio.UI.EvsaTroLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.uxCustomPanel = new System.Windows.Forms.Panel();
            this.uxTestCustomQuery = new System.Windows.Forms.LinkLabel();
            this.uxCustomParameters = new System.Windows.Forms.DataGridView();
            this.uxName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxParametersLabel = new System.Windows.Forms.Label();
            this.uxCustomQuery = new Obnevio.UI.SelneDorBox();
            this.uxQueryLabel = new System.Windows.Forms.Label();
            this.uxLookupType = new Obnevio.UI.ComboBoxEx();
            this.uxCustomQueryLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.uxCriteriaTable)).BeginInit();
            this.uxSimplePanel.SuspendLayout();
            this.uxCustomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxCustomParameters)).BeginInit();
            this.SuspendLayout();
            // 
            // uxRemoveButton
            // 
            resources.ApplyResources(this.uxRemoveButton, "uxRemoveButton");
            this.uxRemoveButton.Name = "uxRemoveButton";
            this.uxRemoveButton.UseVisualStyleBackColor = true;
            this.uxRemoveButton.Click += new System.EventHandler(this.HandleRemoveButtonClicked);
            // 
            // uxEditButton
            // 
            resources.ApplyResources(this.uxEditButton, "uxEditButton");
            this.uxEditButton.Name = "uxEditButton";
            this.uxEditButton.UseVisualStyleBackColor = true;
            this.uxEditButton.Click += new System.EventHandler(this.HandleEditButtonClicked);
            // 
            // uxAddButton
            // 
            resources.ApplyResources(this.uxAddButton, "uxAddButton");
            this.uxAddButton.Name = "uxAddButton";
            this.uxAddButton.UseVisualStyleBackColor = true;
            this.uxAddButton.Click += new System.EventHandler(this.HandleAddButtonClicked);
            // 
            // uxCriteriaTable
            // 
            this.uxCriteriaTable.AllowUserToAddRows = false;
            this.uxCriteriaTable.AllowUserToDeleteRows = false;
            this.uxCriteriaTable.AllowUserToResizeColumns = false;
            this.uxCriteriaTable.AllowUserToResizeRows = false;
            resources.ApplyResources(this.uxCriteriaTable, "uxCriteriaTable");
            this.uxCriteriaTable.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.uxCriteriaTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxCriteriaTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column2,
            this.Column3});
            this.uxCriteriaTable.MultiSelect = false;
            this.uxCriteriaTable.Name = "uxCriteriaTable";
            this.uxCriteriaTable.ReadOnly = true;
            this.uxCriteriaTable.RowHeadersVisible = false;
            this.uxCriteriaTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.uxCriteriaTable.SelectionChanged += new System.EventHandler(this.HandleSelectionChanged);
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // Column3
            // 
            this.Column3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            // 
            // uxTables
            // 
            resources.ApplyResources(this.uxTables, "uxTables");
            this.uxTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxTables.FormattingEnabled = true;
            this.uxTables.InstructionTextColor = System.Drawing.SystemColors.GrayText;
            this.uxTables.IsDataLoaded = false;
            this.uxTables.Name = "uxTables";
            this.uxTables.ShouldDelayLoad = true;
            this.uxTables.ShowMessageBoxOnDelayLoadError = true;
            this.uxTables.UseInternalContextMenu = false;
            this.uxTables.UserDelayLoadData = null;
            this.uxTables.SelectedIndexChanged += new System.EventHandler(this.HandleTableChanged);
            this.uxTables.DelayLoadData += new EventHandler<ComboBoxEx.DelayLoadEventArgs>(this.HandleLoadTables);
            // 
            // uxEditCustomQuery
            // 
            resources.ApplyResources(this.uxEditCustomQuery, "uxEditCustomQuery");
            this.uxEditCustomQuery.Name = "uxEditCustomQuery";
            this.uxEditCustomQuery.TabStop = true;
            this.uxEditCustomQuery.Click += new System.EventHandler(this.HandleCustomQueryClicked);
            // 
            // uxSimplePanel
            // 
            resources.ApplyResources(this.uxSimplePanel, "uxSimplePanel");
            this.uxSimplePanel.Controls.Add(this.uxRefreshDatabaseTables);
            this.uxSimplePanel.Controls.Add(this.uxTestSimple);
            this.uxSimplePanel.Controls.Add(this.label1);
            this.uxSimplePanel.Controls.Add(this.uxTables);
            this.uxSimplePanel.Controls.Add(this.uxAddButton);
            this.uxSimplePanel.Controls.Add(this.uxCriteriaTable);
            this.uxSimplePanel.Controls.Add(this.uxEditButton);
            this.uxSimplePanel.Controls.Add(this.uxRemoveButton);
            this.uxSimplePanel.Name = "uxSimplePanel";
            // 
            // uxRefreshDatabaseTables
            // 
            resources.ApplyResources(this.uxRefreshDatabaseTables, "uxRefreshDatabaseTables");
            this.uxRefreshDatabaseTables.FlatAppearance.BorderSize = 0;
            this.uxRefreshDatabaseTables.Name = "uxRefreshDatabaseTables";
            this.uxRefreshDatabaseTables.Click += new System.EventHandler(this.HandleRefreshClicked);
            // 
            // uxTestSimple
            // 
            resources.ApplyResources(this.uxTestSimple, "uxTestSimple");
            this.uxTestSimple.LookStupidLikeStandardLinkLabel = true;
            this.uxTestSimple.Name = "uxTestSimple";
            this.uxTestSimple.SpaceClicksLink = true;
            this.uxTestSimple.UseSystemPainting = true;
            this.uxTestSimple.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleTestQuery);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxCustomPanel
            // 
            resources.ApplyResources(this.uxCustomPanel, "uxCustomPanel");
            this.uxCustomPanel.Controls.Add(this.uxTestCustomQuery);
            this.uxCustomPanel.Controls.Add(this.uxCustomParameters);
            this.uxCustomPanel.Controls.Add(this.uxParametersLabel);
            this.uxCustomPanel.Controls.Add(this.uxCustomQuery);
            this.uxCustomPanel.Controls.Add(this.uxQueryLabel);
            this.uxCustomPanel.Controls.Add(this.uxEditCustomQuery);
            this.uxCustomPanel.Name = "uxCustomPanel";
            // 
            // uxTestCustomQuery
            // 
            resources.ApplyResources(this.uxTestCustomQuery, "uxTestCustomQuery");
            this.uxTestCustomQuery.Name = "uxTestCustomQuery";
            this.uxTestCustomQuery.TabStop = true;
            this.uxTestCustomQuery.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleTestQuery);
            // 
            // uxCustomParameters
            // 
            this.uxCustomParameters.AllowUserToAddRows = false;
            this.uxCustomParameters.AllowUserToDeleteRows = false;
            this.uxCustomParameters.AllowUserToResizeRows = false;
            resources.ApplyResources(this.uxCustomParameters, "uxCustomParameters");
            this.uxCustomParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxCustomParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxName,
            this.uxValue});
            this.uxCustomParameters.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxCustomParameters.MultiSelect = false;
            this.uxCustomParameters.Name = "uxCustomParameters";
            this.uxCustomParameters.ReadOnly = true;
            this.uxCustomParameters.RowHeadersVisible = false;
            this.uxCustomParameters.RowTemplate.DividerHeight = 1;
            this.uxCustomParameters.StandardTab = true;
            this.uxCustomParameters.TabStop = false;
            this.uxCustomParameters.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.uxCustomParameters_CellMouseClick);
            this.uxCustomParameters.Click += new System.EventHandler(this.uxCustomParameters_Click);
            // 
            // uxName
            // 
            this.uxName.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.uxName, "uxName");
            this.uxName.Name = "uxName";
            this.uxName.ReadOnly = true;
            // 
            // uxValue
            // 
            this.uxValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.uxValue, "uxValue");
            this.uxValue.Name = "uxValue";
            this.uxValue.ReadOnly = true;
            // 
            // uxParametersLabel
            // 
            resources.ApplyResources(this.uxParametersLabel, "uxParametersLabel");
            this.uxParametersLabel.AutoEllipsis = true;
            this.uxParametersLabel.Name = "uxParametersLabel";
            // 
            // uxCustomQuery
            // 
            resources.ApplyResources(this.uxCustomQuery, "uxCustomQuery");
            this.uxCustomQuery.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxCustomQuery.Name = "uxCustomQuery";
            this.uxCustomQuery.ReadOnly = true;
            this.uxCustomQuery.TabStop = false;
            this.uxCustomQuery.UseInternalContextMenu = true;
            this.uxCustomQuery.Click += new System.EventHandler(this.HandleCustomQueryClicked);
            // 
            // uxQueryLabel
            // 
            resources.ApplyResources(this.uxQueryLabel, "uxQueryLabel");
            this.uxQueryLabel.AutoEllipsis = true;
            this.uxQueryLabel.Name = "uxQueryLabel";
            // 
            // uxLookupType
            // 
            this.uxLookupType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxLookupType.FormattingEnabled = true;
            resources.ApplyResources(this.uxLookupType, "uxLookupType");
            this.uxLookupType.InstructionTextColor = System.Drawing.SystemColors.GrayText;
            this.uxLookupType.IsDataLoaded = false;
            this.uxLookupType.Name = "uxLookupType";
            this.uxLookupType.ShouldDelayLoad = true;
            this.uxLookupType.ShowMessageBoxOnDelayLoadError = true;
            this.uxLookupType.UseInternalContextMenu = false;
            this.uxLookupType.UserDelayLoadData = null;
            this.uxLookupType.SelectedIndexChanged += new System.EventHandler(this.UseCustomQueryChanged);
            // 
            // uxCustomQueryLabel
            // 
            resources.ApplyResources(this.uxCustomQueryLabel, "uxCustomQueryLabel");
            this.uxCustomQueryLabel.Name = "uxCustomQueryLabel";
            // 
            // CriteriaEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxCustomQueryLabel);
            this.Controls.Add(this.uxLookupType);
            this.Controls.Add(this.uxSimplePanel);
            this.Controls.Add(this.uxCustomPanel);
            this.Name = "CriteriaEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxCriteriaTable)).EndInit();
            this.uxSimplePanel.ResumeLayout(false);
            this.uxSimplePanel.PerformLayout();
            this.uxCustomPanel.ResumeLayout(false);
            this.uxCustomPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxCustomParameters)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Label uxCustomQueryLabel;
        /// <summary>
        /// Shown only in custom-query mode; UpdateUI keeps exactly one of the two panels visible.
        /// </summary>
        private Panel uxCustomPanel;
        private Label uxParametersLabel;
        private SelneDorBox uxCustomQuery;
        private Label uxQueryLabel;
        private DataGridView uxCustomParameters;
        /// <summary>
        /// Its SelectedIndexChanged runs UseCustomQueryChanged, which stores the chosen mode on the
        /// Criteria.
        /// </summary>
        private ComboBoxEx uxLookupType;
        private LinkLabel uxTestCustomQuery;
        private DataGridViewTextBoxColumn uxName;
        private DataGridViewTextBoxColumn uxValue;
        /// <summary>
        /// Moved vertically by the AllowCustomQuery setter when the lookup row is shown or hidden.
        /// </summary>
        private Panel uxSimplePanel;
        private EvsaTroLabel uxTestSimple;
        private Label label1;
        private Button uxRefreshDatabaseTables;

    }
}
