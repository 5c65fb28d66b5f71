/*
 * Edits the field/value pairs held by a DataOutputFieldProcessAction through a three-column grid
 * of field, value text and a custom-painted delete cell. Load copies the action's OutputFields
 * into grid rows, and Save rebuilds that list from the rows in grid order, so the grid holds the
 * working state between the two calls. The field combo box, the token text box and the grid
 * selection mirror one another, and the loadingText flag keeps those updates from feeding back
 * into each other. Fields and tokens come from an IDesigner service that is fetched lazily from
 * Provider and dropped whenever the context changes.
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
    /// This control allows an administrator to edit a set of name/value mappings. The names and values is typically used to set field
    /// names and values.
    /// </summary>
    public class OutputFieldActionControl : EditPanelControlBase
    {
        #region Private Members

        /// <summary>
        /// Cached designer service. It stays null until CurrentDesigner finds one and is reset by
        /// OnContextChanged.
        /// </summary>
        private IDesigner currentDesigner;
        /// <summary>
        /// True while code copies values between the grid, combo box and text box, so the change
        /// handlers this triggers do not write those values back.
        /// </summary>
        private bool loadingText;

        /// <summary>
        /// 16x16 bitmap drawn in every delete cell. It is created in the constructor and released
        /// in Dispose.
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
        /// Creates a new instance of the OutputFieldActionControl.
        /// </summary>
        public OutputFieldActionControl()
            : base()
        {
            InitializeComponent();

            uxValueText.ResolveTokens += uxValueText_ResolveTokens;

            // The icon only serves to produce a 16x16 bitmap, so it is disposed at once while the
            // bitmap is kept.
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

            // Clearing first makes a reload replace the grid rather than append to it, and any
            // grid edits not yet saved are lost.
            uxOutputFields.Rows.Clear();

            foreach (DataOutputField field in CurrentValue.OutputFields)
            {
                // The third cell belongs to the delete button column and holds no data.
                uxOutputFields.Rows.Add(new object[] { field.Field, field.Value, string.Empty });
            }

            UpdateUI();
        }

        /// <summary>
        /// Raised when the control needs to save it's values to the current field.
        /// </summary>
        public override void Save()
        {
            base.Save();

            // Copies the text box into the selected row first, so a value still only in the editor
            // is not lost.
            if (!loadingText && uxOutputFields.SelectedRows.Count > 0)
            {
                uxOutputFields.SelectedRows[0].Cells[1].Value = uxValueText.Text;
            }

            // The list is rebuilt from scratch in grid row order. A first cell that is not
            // FieldProperties becomes a null field.
            CurrentValue.OutputFields.Clear();
            foreach (DataGridViewRow row in uxOutputFields.Rows)
            {
                DataOutputField newField = new DataOutputField(row.Cells[0].Value as FieldProperties, row.Cells[1].Value as string);
                CurrentValue.OutputFields.Add(newField);
            }
        }

        public override void RefreshValue()
        {
            Load();
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reloading here discards grid edits that Save has not yet written.
            Load();
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            // Dropping the cached designer makes the next CurrentDesigner read query the new
            // Provider, and the token cache is then rebuilt so tokens resolve against it.
            currentDesigner = null;

            uxValueText.ResetTokenCache();
            uxValueText.ReparseTokens();
        }

        #endregion

        #region Private/Protected Methods

        protected void UpdateUI()
        {
            bool found = false;
            foreach (DataGridViewRow row in uxOutputFields.Rows)
            {
                // This uses Equals, like the check in HandleFieldsSelectedChanged.
                if (object.Equals(row.Cells[0].Value, uxFields.SelectedItem))
                {
                    found = true;
                    break;
                }
            }

            // Add is enabled only when a field is picked and no row holds it yet, so the button
            // never creates a second row for one field. For example, picking the field already in
            // row 2 disables Add.
            uxAddButton.Enabled = uxFields.SelectedItem != null && !found;
            // The value editor is usable whenever a field is picked, whether or not that field
            // already has a row.
            uxValueToken.Enabled = uxFields.SelectedItem != null;
        }

        private void HandleDelayLoadFields(object sender, ComboBoxEx.DelayLoadEventArgs e)
        {
            // Without a designer nothing is added to the field list.
            if (CurrentDesigner != null)
            {
                CurrentDesigner.RequestFields(e);
            }
        }

        private void HandleFieldsSelectedChanged(object sender, EventArgs e)
        {
            // Set before touching the text box or the grid selection, so HandleValueTextChanged
            // and HandleGridSelectionChanged ignore the changes made here.
            loadingText = true;

            foreach (DataGridViewRow row in uxOutputFields.Rows)
            {
                if (((FieldProperties)row.Cells[0].Value).Equals((FieldProperties)uxFields.SelectedItem))
                {
                    // For a field that already has a row, its stored value is shown and that row
                    // is selected.
                    uxValueText.Text = row.Cells[1].Value as string;
                    row.Selected = true;

                    UpdateUI();
                    // Reset here because the early return skips the reset at the end.
                    loadingText = false;

                    return;
                }
            }

            // When no row holds this field, nothing is selected and the editor starts empty, ready
            // for Add.
            uxOutputFields.ClearSelection();
            uxValueText.Text = string.Empty;

            loadingText = false;
            UpdateUI();
        }

        private void HandleAddFieldClicked(object sender, EventArgs e)
        {
            // The new row takes the current editor text as its value.
            int index = uxOutputFields.Rows.Add(new object[] { uxFields.SelectedItem, uxValueText.Text, string.Empty });
            // Runs after the add, so Add becomes disabled for the field now in the grid.
            UpdateUI();

            if (index != -1)
            {
                // Selecting the row fires HandleGridSelectionChanged, which shows this row in the
                // combo box and editor.
                uxOutputFields.Rows[index].Selected = true;
            }
        }

        private void HandleGridSelectionChanged(object sender, EventArgs e)
        {
            // Skipped when HandleFieldsSelectedChanged caused the selection change, which avoids a
            // loop between the two handlers.
            if (!loadingText)
            {
                loadingText = true;

                if (uxOutputFields.SelectedRows.Count > 0)
                {
                    // Setting the combo box raises HandleFieldsSelectedChanged, which finds this
                    // same row again.
                    uxFields.SelectedItem = uxOutputFields.SelectedRows[0].Cells[0].Value;
                    uxValueText.Text = uxOutputFields.SelectedRows[0].Cells[1].Value as string;
                }
                else
                {
                    // With no row selected, both the combo box and the editor are cleared.
                    uxFields.SelectedItem = null;
                    uxValueText.Text = string.Empty;
                }

                loadingText = false;
                UpdateUI();
            }
        }

        private void HandleValueTextChanged(object sender, System.EventArgs e)
        {
            // Keeps the selected row's value in step with each edit, and is skipped while values
            // are being loaded into the text box.
            if (!loadingText && uxOutputFields.SelectedRows.Count > 0)
            {
                uxOutputFields.SelectedRows[0].Cells[1].Value = uxValueText.Text;
            }
        }

        private void HandleGetTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
        {
            // e.Value stays unset when no designer is available.
            if (CurrentDesigner != null)
            {
                List<ControlWithTokens.TokenListMenuItem> tokens = new List<ControlWithTokens.TokenListMenuItem>();
                CurrentDesigner.RequestTokens(tokens);
                e.Value = tokens.ToArray();
            }
        }

        /// <summary>
        /// Deletes the row when the user clicks on the DeleteButtonColumn.
        /// </summary>
        private void uxOutputFields_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 2 is the delete column. RowIndex -1 is the header row, so header clicks
            // delete nothing.
            if (e.ColumnIndex == 2 && e.RowIndex >= 0)
            {
                uxOutputFields.Rows.RemoveAt(e.RowIndex);
            }
        }

        private void uxOutputFields_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Only data cells of the delete column are custom drawn. Setting e.Handled stops the
            // grid from painting its default button over them.
            if (e.ColumnIndex == 2 && e.RowIndex >= 0)
            {
                if (hotRowIndex == e.RowIndex)
                {
                    // The highlight is inset 2 pixels at the left and top and 3 at the right and
                    // bottom. A 40x22 cell gives a 35x17 box at offset (2,2).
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
            if (e.ColumnIndex == 2)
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
            // Leaving any cell clears the highlight and the pressed look, so moving off a delete
            // cell resets it.
            hotRowIndex = -1;
            pressed = false;
            uxOutputFields.InvalidateCell(e.ColumnIndex, e.RowIndex);
        }
        
        private void uxOutputFields_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 2)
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

        void uxValueText_ResolveTokens(object sender, Obnevio.UI.TokenTextBox.ResolveTokensEventArgs e)
        {
            List<ControlWithTokens.TokenListMenuItem> tokens = new List<ControlWithTokens.TokenListMenuItem>();
            // e.Tokens is always set, and is an empty list when there is no designer.
            if (CurrentDesigner != null)
            {
                CurrentDesigner.RequestTokens(tokens);
            }
            e.Tokens = tokens;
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

        protected virtual DataOutputFieldProcessAction CurrentValue
        {
            get
            {
                // A Value of another type makes this cast throw, while null passes through as
                // null.
                return (DataOutputFieldProcessAction)Value;
            }
        }
        #endregion

        #region Designer Interface

        /// <summary>
        /// Service this control requests through Provider. RequestFields adds the selectable fields
        /// to the given list, and RequestTokens adds the token menu items used by the value editor.
        /// </summary>
        public interface IDesigner : Obnevio.ComponentModel.IEditPanelControlDesigner
        {
            void RequestFields(IList<object> fields);
            void RequestTokens(IList<ControlWithTokens.TokenListMenuItem> tokens);
        }

        #endregion

        #region Disposer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The control owns the bitmap made in the constructor. Setting it to null keeps a
            // second Dispose call from releasing it twice.
            if (deleteImage != null)
            {
                deleteImage.Dispose();
                deleteImage = null;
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputFieldActionControl));
            this.uxOutputFields = new System.Windows.Forms.DataGridView();
            this.Field = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxDeleteButtonColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.uxAddButton = new System.Windows.Forms.Button();
            this.uxFields = new Obnevio.UI.ComboBoxEx();
            this.uxValueToken = new Obnevio.UI.ControlWithTokens();
            this.uxValueText = new Obnevio.UI.TokenTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxOutputFields)).BeginInit();
            this.uxValueToken.SuspendLayout();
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
            this.Column4,
            this.uxDeleteButtonColumn});
            this.uxOutputFields.MultiSelect = false;
            this.uxOutputFields.Name = "uxOutputFields";
            this.uxOutputFields.RowHeadersVisible = false;
            this.uxOutputFields.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.uxOutputFields.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.uxOutputFields_CellClick);
            this.uxOutputFields.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.uxOutputFields_CellMouseDown);
            this.uxOutputFields.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.uxOutputFields_CellMouseEnter);
            this.uxOutputFields.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.uxOutputFields_CellMouseLeave);
            this.uxOutputFields.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.uxOutputFields_CellMouseUp);
            this.uxOutputFields.SelectionChanged += new System.EventHandler(this.HandleGridSelectionChanged);
            // 
            // Field
            // 
            resources.ApplyResources(this.Field, "Field");
            this.Field.Name = "Field";
            this.Field.ReadOnly = true;
            // 
            // Column4
            // 
            this.Column4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Column4, "Column4");
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            // 
            // uxDeleteButtonColumn
            // 
            this.uxDeleteButtonColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.uxDeleteButtonColumn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.uxDeleteButtonColumn, "uxDeleteButtonColumn");
            this.uxDeleteButtonColumn.Name = "uxDeleteButtonColumn";
            this.uxDeleteButtonColumn.ReadOnly = true;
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
            this.uxFields.DropDownWidth = 200;
            this.uxFields.FormattingEnabled = true;
            this.uxFields.InstructionTextColor = System.Drawing.SystemColors.GrayText;
            this.uxFields.IsDataLoaded = false;
            this.uxFields.Name = "uxFields";
            this.uxFields.ShouldDelayLoad = true;
            this.uxFields.ShowMessageBoxOnDelayLoadError = true;
            this.uxFields.UseDisplayNameAttributeToDisplay = false;
            this.uxFields.UserDelayLoadData = null;
            this.uxFields.DelayLoadData += new System.EventHandler<Obnevio.UI.ComboBoxEx.DelayLoadEventArgs>(this.HandleDelayLoadFields);
            this.uxFields.SelectedIndexChanged += new System.EventHandler(this.HandleFieldsSelectedChanged);
            // 
            // uxValueToken
            // 
            resources.ApplyResources(this.uxValueToken, "uxValueToken");
            this.uxValueToken.ArrangeByTabOrder = true;
            this.uxValueToken.BackColor = System.Drawing.Color.Transparent;
            this.uxValueToken.Controls.Add(this.uxValueText);
            this.uxValueToken.InputControl = this.uxValueText;
            this.uxValueToken.IsValidationWarning = false;
            this.uxValueToken.Name = "uxValueToken";
            this.uxValueToken.ResizeControlsToFitHorizontally = ((Obnevio.UI.FlowPanel.AutoResize)(((Obnevio.UI.FlowPanel.AutoResize.Inflate | Obnevio.UI.FlowPanel.AutoResize.Shrink) 
            | Obnevio.UI.FlowPanel.AutoResize.Wrap)));
            this.uxValueToken.ShowTokenDialogItem = true;
            this.uxValueToken.ValidationErrors = null;
            // 
            // uxValueText
            // 
            this.uxValueText.AllowDrop = true;
            resources.ApplyResources(this.uxValueText, "uxValueText");
            this.uxValueText.CaptionText = null;
            this.uxValueText.Name = "uxValueText";
            this.uxValueText.SupportsTokenEditor = true;
            this.uxValueText.UseInternalContextMenu = true;
            this.uxValueText.TextChanged += new System.EventHandler(this.HandleValueTextChanged);
            // 
            // OutputFieldActionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxValueToken);
            this.Controls.Add(this.uxAddButton);
            this.Controls.Add(this.uxFields);
            this.Controls.Add(this.uxOutputFields);
            this.Name = "OutputFieldActionControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxOutputFields)).EndInit();
            this.uxValueToken.ResumeLayout(false);
            this.uxValueToken.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;

        #region Designer Generated

        #pragma warning disable 1591, 0108
        private System.Windows.Forms.DataGridView uxOutputFields;
        private System.Windows.Forms.Button uxAddButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn Field;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewButtonColumn uxDeleteButtonColumn;
        private Obnevio.UI.ComboBoxEx uxFields;
        private Obnevio.UI.ControlWithTokens uxValueToken;
        private Obnevio.UI.TokenTextBox uxValueText;
        #pragma warning restore 1591, 0108
        #endregion

        #endregion
    }
}
