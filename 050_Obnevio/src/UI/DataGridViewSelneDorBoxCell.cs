/*
 * Text cell that paints every part itself, without calling base.Paint. When its owning
 * DataGridViewSelneDorBoxColumn has PasswordColumn set, it shows eight asterisks in place of any
 * non-empty text. A single click starts editing. InitializeEditingControl then fills the editor
 * with the formatted value, copies the column's password setting and the cell's error text, and
 * subscribes to the grid's CellErrorTextChanged until DetachEditingControl unsubscribes, so error
 * changes reach the open editor. The mouse handlers drive a private MouseDown flag that hides the
 * focus rectangle while the left button is held on the cell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

namespace Obnevio.UI
{
    /// <summary>
    /// Text cell that shows masked text for password columns, draws its own focus rectangle and
    /// error icon, and edits through DataGridViewSelneDorBoxEditingControl.
    /// </summary>
    public class DataGridViewSelneDorBoxCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Set by a left press on this cell and cleared by any release over it; while it is true,
        /// Paint draws no focus rectangle.
        /// </summary>
        private bool mouseDown = false;

        /// <summary>
        /// Static type values returned by EditType, FormattedValueType and ValueType for every
        /// instance.
        /// </summary>
        private static Type defaultEditType = typeof(Obnevio.UI.DataGridViewSelneDorBoxEditingControl);
        private static Type defaultFormattedValueType = typeof(string);
        private static Type defaultValueType = typeof(string);

        public override Type EditType
        {
            get { return defaultEditType; }
        }

        public override Type FormattedValueType
        {
            get { return defaultFormattedValueType; }
        }

        public override Type ValueType
        {
            get { return defaultValueType; }
        }

        public bool PasswordColumn { get; set; }

        /// <summary>
        /// Invalidates only on a change, so the focus rectangle disappears once per press and
        /// returns once per release.
        /// </summary>
        private bool MouseDown
        {
            get
            {
                return this.mouseDown;
            }
            set
            {
                if (this.mouseDown != value)
                {
                    this.mouseDown = value;
                    this.DataGridView.InvalidateCell(this);
                }
            }
        }

        /// <summary>
        /// Single line with an end ellipsis, a literal '&amp;' and vertical centering; the text is
        /// right-aligned and laid out right to left when the grid is right to left.
        /// </summary>
        private TextFormatFlags Flags
        {
            get
            {
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
                if (this.DataGridView.RightToLeft == RightToLeft.Yes)
                {
                    flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }
                return flags;
            }
        }



        public DataGridViewSelneDorBoxCell()
        {

        }

        public override string ToString()
        {
            return "DataGridViewSelneDorBoxCell { ColumnIndex=" + ColumnIndex.ToString(CultureInfo.CurrentCulture) +
                ", RowIndex=" + RowIndex.ToString(CultureInfo.CurrentCulture) + " }";
        }

        protected override void Paint(Graphics graphics, 
            Rectangle clipBounds, Rectangle cellBounds, int rowIndex, 
            DataGridViewElementStates cellState, object value, object formattedValue, 
            string errorText, DataGridViewCellStyle cellStyle, 
            DataGridViewAdvancedBorderStyle advancedBorderStyle, 
            DataGridViewPaintParts paintParts)
        {
            // A zero-sized cell draws nothing.
            if (cellBounds.Height == 0 || cellBounds.Width == 0)
            {
                return;
            }
            // Uses cellState rather than the cell's Selected property for the background color.
            bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
            using (SolidBrush backBrush = new SolidBrush((selected) ? cellStyle.SelectionBackColor : cellStyle.BackColor))
            {
                if ((paintParts & DataGridViewPaintParts.Background) != 0)
                {
                    graphics.FillRectangle(backBrush, cellBounds);
                }

                if ((paintParts & DataGridViewPaintParts.Border) != 0)
                {
                    PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
                }

                // The focus rectangle goes only on the grid's current cell while the grid has
                // focus and no left press is held; in right-to-left layout it is shifted one pixel
                // right.
                if (DataGridView.CurrentCell == this && (paintParts & DataGridViewPaintParts.Focus) != 0 && DataGridView.Focused && !this.MouseDown)
                {
                    Rectangle focusRect = new Rectangle(cellBounds.X, cellBounds.Y, cellBounds.Width - 1, cellBounds.Height - 1);
                    if (this.DataGridView.RightToLeft == RightToLeft.Yes)
                    {
                        focusRect.X = cellBounds.X + 1;
                    }
                    ControlPaint.DrawFocusRectangle(graphics, focusRect, Color.Empty, backBrush.Color);
                }

                // Masking reads PasswordColumn from the owning column, so a cell in a column of
                // any other type never masks.
                DataGridViewSelneDorBoxColumn dataGridViewOwner = this.OwningColumn as DataGridViewSelneDorBoxColumn;

                if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0)
                {
                    const int boxMarginLeft = 3;

                    Rectangle r = new Rectangle(cellBounds.X + boxMarginLeft, cellBounds.Y, cellBounds.Width - 2 * boxMarginLeft, cellBounds.Height);
                    if (this.DataGridView.RightToLeft == RightToLeft.Yes)
                    {
                        r.X = cellBounds.X + boxMarginLeft;
                    }
                    string s = formattedValue as string;
                    // Any non-empty text becomes exactly eight asterisks, so "ab" and a
                    // 30-character value look the same and the length is not shown; empty or null
                    // text stays empty.
                    if (dataGridViewOwner != null && dataGridViewOwner.PasswordColumn && !string.IsNullOrEmpty(s))
                    {
                        s = new string('*', 8);
                    }

                    if (s == null)
                        s = string.Empty;

                    TextRenderer.DrawText(graphics, s, cellStyle.Font, r, (selected) ? cellStyle.SelectionForeColor : cellStyle.ForeColor, Flags);

                }

                // The icon is drawn only when the grid shows cell errors and the ErrorIcon part is
                // requested.
                if (this.DataGridView.ShowCellErrors && (paintParts & DataGridViewPaintParts.ErrorIcon) != 0)
                {
                    PaintErrorIcon(graphics, cellBounds, cellBounds, errorText);
                }
            }
        }

        protected override void PaintErrorIcon(Graphics graphics, Rectangle clipBounds, Rectangle cellValueBounds, string errorText)
        {
            // No error text means no icon, and a cell under 20 pixels wide or 19 pixels high is
            // too small to get one.
            if (string.IsNullOrEmpty(errorText))
            {
                return;
            }
            if (cellValueBounds.Width < 20 || cellValueBounds.Height < 19)
            {
                return;
            }
            const int horizontalOffset = 4;
            const int iconsWidth = 10;
            const int iconsHeight = 10;
            // Example: value bounds at X 0, Y 0, 100 wide and 22 high. Left to right, x = 100 - 4
            // - 12 = 84; right to left, x = 0 + 4 = 4. In integer math, y = 0 + (22 - 11) / 2 = 5.
            Rectangle iconBounds = new Rectangle((this.DataGridView.RightToLeft == RightToLeft.Yes) ? cellValueBounds.Left + horizontalOffset : (cellValueBounds.Right - horizontalOffset - 12), cellValueBounds.Y + (cellValueBounds.Height - (iconsHeight + 1)) / 2, iconsWidth, iconsHeight);

            Bitmap errorIcon = Obnevio.Resource.ValidationErrorMini;
            if (errorIcon != null)
            {
                // The bitmap is locked while it is drawn, and only its top-left 10-by-10 pixels
                // are copied.
                lock (errorIcon)
                {
                    graphics.DrawImage(errorIcon, iconBounds, 0, 0, iconsWidth, iconsHeight, GraphicsUnit.Pixel);
                }
            }
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && (e.ColumnIndex == ColumnIndex && e.RowIndex == RowIndex))
            {
                this.MouseDown = true;
            }
        }

        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.ColumnIndex == ColumnIndex && e.RowIndex == RowIndex)
            {
                this.MouseDown = false;
            }
        }

        protected override void OnClick(DataGridViewCellEventArgs e)
        {
            // BeginEdit(false) on each click opens the editor without selecting all the text, so
            // PrepareEditingControlForEdit puts the caret at the end.
            DataGridView.BeginEdit(false);
            base.OnClick(e);
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue,
                        DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            DataGridViewSelneDorBoxEditingControl ctl = this.DataGridView.EditingControl as DataGridViewSelneDorBoxEditingControl;
            // Takes initialFormattedValue rather than the raw Value.
            ctl.EditingControlFormattedValue = initialFormattedValue as string;
            // The error text present when editing starts is shown at once; later changes arrive
            // through ErrorTextChanged.
            ctl.SetErrorText(this.ErrorText);
            if (this.OwningColumn is DataGridViewSelneDorBoxColumn)
            {
                // The editor masks input with the system password char when the column has
                // PasswordColumn set; under other column types, the editor's setting is left as it
                // is.
                ctl.UseSystemPassword = ((DataGridViewSelneDorBoxColumn)this.OwningColumn).PasswordColumn;
            }
            // Paired with the removal in DetachEditingControl; without that removal, each edit
            // session would add another handler to the grid.
            this.DataGridView.CellErrorTextChanged += this.ErrorTextChanged;
        }

        public override void DetachEditingControl()
        {
            this.DataGridView.CellErrorTextChanged -= this.ErrorTextChanged;
            base.DetachEditingControl();
        }

        /// <summary>
        /// Runs for a change to any cell's error text in the grid, but pushes this cell's ErrorText
        /// to the editor only while this cell is in edit mode.
        /// </summary>
        private void ErrorTextChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (this.IsInEditMode)
            {
                ((sender as DataGridView).EditingControl as DataGridViewSelneDorBoxEditingControl).SetErrorText(this.ErrorText);
            }
        }

    }
}
