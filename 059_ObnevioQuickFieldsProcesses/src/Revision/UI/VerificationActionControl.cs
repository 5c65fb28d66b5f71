/*
 * Edits the verification fields of a DataVerificationProcessAction through a four-column grid of
 * field, two check boxes for ClearData and MarkField, and a custom-painted delete cell. Load
 * copies VerificationFields into rows, and Save rebuilds the list from the rows in grid order. A
 * field is picked from a combo box whose list comes from an IDesigner service, minus the fields
 * already in the grid, and is added as a row with both flags off. Check-box toggling and row
 * deletion both happen in the cell click handler, and the read-only state disables adding, picking
 * and editing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI.EditPanel;
using Obnevio.UI;

namespace Obnevio.QuickFields.Processes.Revision.UI
{
    /// <summary>
    /// This control lets the user declare known fields whose field data could be cleared or by a field whose Mark On
    /// Verification property is true.
    /// </summary>
    public class VerificationActionControl : EditPanelControlBase
    {
        #region Private Members

        /// <summary>
        /// Designer service cached by CurrentDesigner and cleared in OnContextChanged.
        /// </summary>
        private IDesigner currentDesigner;
        private bool loadingText;

        /// <summary>
        /// 16x16 bitmap drawn centred in every delete cell.
        /// </summary>
        private Image deleteImage;
        /// <summary>
        /// True between a mouse-down in the delete column and the next mouse-up or cell leave; it
        /// selects the darker highlight.
        /// </summary>
        private bool pressed;
        /// <summary>
        /// Row whose delete cell is under the pointer, or -1 when there is none.
        /// </summary>
        private int hotRowIndex = -1;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of the VerificationActionControl.
        /// </summary>
        public VerificationActionControl()
            : base()
        {
            InitializeComponent();

            using (Icon delete = new Icon(Resources.DeleteIcon, 16, 16))
            {
                deleteImage = delete.ToBitmap();
            }

            uxOutputFields.CellPainting += uxOutputFields_CellPainting;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Raised when the control needs to load the current field in either new or existing
        /// embedding mode.
        /// </summary>
        public override void Load()
        {
            base.Load();

            uxOutputFields.Rows.Clear();

            foreach (DataVerificationField field in CurrentValue.VerificationFields)
            {
                // Cells 1 and 2 hold the two flags as bools. Save unboxes them, so every row must
                // keep a bool there.
                uxOutputFields.Rows.Add(new object[] { field.Field, field.ClearData, field.MarkField });
            }

            UpdateUI();
        }

        /// <summary>
        /// Raised when the control needs to save it's values to the current field.
        /// </summary>
        public override void Save()
        {
            base.Save();

            // The list is rebuilt in grid row order. A flag cell holding anything but a bool makes
            // the unboxing below throw.
            CurrentValue.VerificationFields.Clear();
            foreach (DataGridViewRow row in uxOutputFields.Rows)
            {
                DataVerificationField newField = new DataVerificationField(row.Cells[0].Value as FieldProperties, (bool)row.Cells[1].Value, (bool)row.Cells[2].Value);
                CurrentValue.VerificationFields.Add(newField);
            }
        }

        public override void RefreshValue()
        {
            Load();
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reloading discards grid edits that Save has not yet written.
            Load();
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            // Forces the next CurrentDesigner read to query the new Provider.
            currentDesigner = null;
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();

            // Matches UpdateUI's rule and also applies the read-only state to the combo box and
            // grid. A read-only grid also blocks HandleOutputFields_CellClick and the hover
            // highlight.
            uxAddButton.Enabled = uxFields.SelectedItem != null && !this.ReadOnly;
            uxFields.Enabled = !this.ReadOnly;
            uxOutputFields.ReadOnly = this.ReadOnly;
        }

        /// <summary>
        /// Gets the desired height of the control. This is needed because this control is scrollable
        /// and window forms do not have a good way of determining the desired size of a scrollable control.
        /// Only the height is needed since the containing window will stretch the width to fit.
        /// </summary>
        /// <param name="proposedWidth"></param>
        /// <returns>The desired height of the control.</returns>
        public override int GetHeight(int proposedWidth)
        {
            // A fixed 137 pixels for the grid, button and spacing, plus the instructions label
            // measured 3 pixels wider. A label 40 pixels high gives 177.
            int height = 137; //Standard Height (inc. spacings between)
            height += uxInstructions.GetHeight(proposedWidth + 3); // Instructions + a few pixels to avoid scrolling bars.
            return height;
        }

        #endregion

        #region Private/Protected Methods

        protected void UpdateUI()
        {
            // Add needs a picked field and a writable control.
            uxAddButton.Enabled = uxFields.SelectedItem != null && !this.ReadOnly;
        }

        private void HandleDelayLoadFields(object sender, ComboBoxEx.DelayLoadEventArgs e)
        {
            if (CurrentDesigner != null)
            {
                // The designer fills the list first, then every field already in the grid is
                // removed so it is not offered again. For example, with five fields offered and
                // two rows present, three remain.
                CurrentDesigner.RequestFields(e);

                foreach (DataGridViewRow row in uxOutputFields.Rows)
                {
                    e.Remove(row.Cells[0].Value);
                }
            }
        }


        private void HandleFieldsSelectedChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void HandleAddFieldClicked(object sender, EventArgs e)
        {
            // The new row starts with both flags set to false as bools, which Save relies on when
            // it unboxes them.
            int index = uxOutputFields.Rows.Add(new object[] { uxFields.SelectedItem, false, false });
            // Clearing the combo box leaves no field picked, so the UpdateUI run by the following
            // row selection disables Add.
            uxFields.SelectedItem = null;

            uxOutputFields.Rows[index].Selected = true; 
        }

        private void HandleGridSelectionChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void HandleDeleteValue_Click(object sender, EventArgs e)
        {
            // Removes the selected row, if there is one, then refreshes the Add button.
            if (uxOutputFields.SelectedRows.Count > 0)
            {
                uxOutputFields.Rows.RemoveAt(uxOutputFields.SelectedRows[0].Index);
            }

            UpdateUI();
        }

        /// <summary>
        /// Deletes the row when the user clicks on the DeleteButtonColumn.
        /// </summary>
        private void HandleOutputFields_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A read-only grid ignores every click.
            if (!uxOutputFields.ReadOnly)
            {
                // A click on column 1 or 2 flips that row's flag. Header clicks have RowIndex -1
                // and are skipped.
                if (e.RowIndex >= 0 && (e.ColumnIndex == 1 || e.ColumnIndex == 2))
                {
                    DataGridViewRow row = uxOutputFields.Rows[e.RowIndex];
                    row.Cells[e.ColumnIndex].Value = !(bool)row.Cells[e.ColumnIndex].Value;
                }
                else if (e.RowIndex >= 0 && e.ColumnIndex == 3)
                {
                    // Column 3 is the delete column.
                    uxOutputFields.Rows.RemoveAt(e.RowIndex);
                }
            }
        }

        private void uxOutputFields_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Only data cells of the delete column are custom drawn. Setting e.Handled stops the
            // grid from painting its default button over them.
            if (e.ColumnIndex == 3 && e.RowIndex >= 0)
            {
                // The highlight shows only while the grid is editable, matching the click handler,
                // which deletes nothing when the grid is read-only.
                if (hotRowIndex == e.RowIndex && !uxOutputFields.ReadOnly)
                {
                    Rectangle newRect = new Rectangle(e.CellBounds.X + 2, e.CellBounds.Y + 2, e.CellBounds.Width - 5, e.CellBounds.Height - 5);
                    e.Graphics.FillRectangle((pressed) ? Brushes.DarkGray : Brushes.LightGray, newRect);

                    e.Paint(e.CellBounds, DataGridViewPaintParts.Border);
                }
                else
                {
                    e.PaintBackground(e.CellBounds, true);
                }

                // Centres the bitmap: a 40-pixel-wide cell and a 16-pixel image give x = X + 12.
                int x = e.CellBounds.X + (e.CellBounds.Width - deleteImage.Width) / 2;
                int y = e.CellBounds.Y + (e.CellBounds.Height - deleteImage.Height) / 2;

                e.Graphics.DrawImage(deleteImage, x, y, deleteImage.Width, deleteImage.Height);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keep track of the graphics to show.
        /// </summary>
        private void uxOutputFields_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Only the delete column becomes hot; entering any other cell leaves hotRowIndex
            // unchanged.
            if (e.ColumnIndex == 3)
            {
                hotRowIndex = e.RowIndex;
                uxOutputFields.InvalidateCell(e.ColumnIndex, e.RowIndex);
            }
        }

        /// <summary>
        /// Keep track of the graphics to remove/hide.
        /// </summary>
        private void uxOutputFields_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            // Leaving any cell clears the highlight and the pressed look.
            hotRowIndex = -1;
            pressed = false;
            uxOutputFields.InvalidateCell(e.ColumnIndex, e.RowIndex);
        }

        private void uxOutputFields_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 3)
            {
                // pressed is set only in the delete column, so the darker fill appears only there.
                pressed = true;
                uxOutputFields.InvalidateCell(e.ColumnIndex, e.RowIndex);
            }
        }

        private void uxOutputFields_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Releasing the button anywhere clears the pressed look.
            pressed = false;
            uxOutputFields.InvalidateCell(e.ColumnIndex, e.RowIndex);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Fetched from Provider on first use and then cached. It stays null when there is no
        /// Provider or the Provider offers no IDesigner, so callers check for null.
        /// </summary>
        protected virtual IDesigner CurrentDesigner
        {
            get
            {
                if (currentDesigner == null && Provider != null)
                {
                    currentDesigner = Provider.GetService(typeof(IDesigner)) as IDesigner;
                }
                return currentDesigner;
            }
        }

        protected virtual DataVerificationProcessAction CurrentValue
        {
            get
            {
                // A Value of another type makes this cast throw, while null passes through as
                // null.
                return (DataVerificationProcessAction)Value;
            }
        }
        #endregion

        #region Designer Interface

        /// <summary>
        /// Service requested through Provider. RequestFields adds the selectable fields to the
        /// given list, which HandleDelayLoadFields then filters against the grid.
        /// </summary>
        public interface IDesigner : Obnevio.ComponentModel.IEditPanelControlDesigner
        {
            void RequestFields(IList<object> fields);
        }

        #endregion

        #region Disposer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region InitializeComponent

        /// <summary>
        /// Private method needed to make the designer work.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VerificationActionControl));
            this.uxOutputFields = new System.Windows.Forms.DataGridView();
            this.Field = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.uxDeleteButtonColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.uxAddButton = new System.Windows.Forms.Button();
            this.uxFields = new Obnevio.UI.ComboBoxEx();
            this.uxInstructions = new Obnevio.UI.AutoSizingLabel();
            ((System.ComponentModel.ISupportInitialize)(this.uxOutputFields)).BeginInit();
            this.SuspendLayout();
            // 
            // uxOutputFields
            // 
            this.uxOutputFields.AllowUserToAddRows = false;
            this.uxOutputFields.AllowUserToDeleteRows = false;
            this.uxOutputFields.AllowUserToOrderColumns = true;
            this.uxOutputFields.AllowUserToResizeRows = false;
            resources.ApplyResources(this.uxOutputFields, "uxOutputFields");
            this.uxOutputFields.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxOutputFields.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Field,
            this.Column1,
            this.Column2,
            this.uxDeleteButtonColumn});
            this.uxOutputFields.MultiSelect = false;
            this.uxOutputFields.Name = "uxOutputFields";
            this.uxOutputFields.RowHeadersVisible = false;
            this.uxOutputFields.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.uxOutputFields.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.uxOutputFields_CellMouseUp);
            this.uxOutputFields.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.uxOutputFields_CellMouseLeave);
            this.uxOutputFields.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.uxOutputFields_CellMouseDown);
            this.uxOutputFields.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.uxOutputFields_CellMouseEnter);
            this.uxOutputFields.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.HandleOutputFields_CellClick);
            this.uxOutputFields.SelectionChanged += new System.EventHandler(this.HandleGridSelectionChanged);
            // 
            // Field
            // 
            this.Field.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Field, "Field");
            this.Field.Name = "Field";
            // 
            // Column1
            // 
            this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            // 
            // uxDeleteButtonColumn
            // 
            this.uxDeleteButtonColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.uxDeleteButtonColumn, "uxDeleteButtonColumn");
            this.uxDeleteButtonColumn.Name = "uxDeleteButtonColumn";
            this.uxDeleteButtonColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // uxAddButton
            // 
            resources.ApplyResources(this.uxAddButton, "uxAddButton");
            this.uxAddButton.Name = "uxAddButton";
            this.uxAddButton.UseVisualStyleBackColor = true;
            this.uxAddButton.Click += new System.EventHandler(this.HandleAddFieldClicked);
            // 
            // uxFields
            // 
            this.uxFields.AlwaysDelayLoad = true;
            resources.ApplyResources(this.uxFields, "uxFields");
            this.uxFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxFields.FormattingEnabled = true;
            this.uxFields.IsDataLoaded = false;
            this.uxFields.Name = "uxFields";
            this.uxFields.ShouldDelayLoad = true;
            this.uxFields.ShowMessageBoxOnDelayLoadError = true;
            this.uxFields.UserDelayLoadData = null;
            this.uxFields.SelectedIndexChanged += new System.EventHandler(this.HandleFieldsSelectedChanged);
            this.uxFields.DelayLoadData += new System.EventHandler<Obnevio.UI.ComboBoxEx.DelayLoadEventArgs>(this.HandleDelayLoadFields);
            // 
            // uxInstructions
            // 
            resources.ApplyResources(this.uxInstructions, "uxInstructions");
            this.uxInstructions.Name = "uxInstructions";
            // 
            // VerificationActionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxInstructions);
            this.Controls.Add(this.uxAddButton);
            this.Controls.Add(this.uxFields);
            this.Controls.Add(this.uxOutputFields);
            this.Name = "VerificationActionControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxOutputFields)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;

        #region Designer Generated

        #pragma warning disable 1591, 0108
        private System.Windows.Forms.DataGridView uxOutputFields;
        private System.Windows.Forms.Button uxAddButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn Field;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column2;
        private System.Windows.Forms.DataGridViewButtonColumn uxDeleteButtonColumn;
        private Obnevio.UI.ComboBoxEx uxFields;
        private Obnevio.UI.AutoSizingLabel uxInstructions;
        #pragma warning restore 1591, 0108
        #endregion

        #endregion
    }
}
