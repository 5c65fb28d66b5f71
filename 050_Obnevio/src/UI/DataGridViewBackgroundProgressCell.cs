/*
 * Draws a grid cell whose background is partly filled in proportion to a progress percentage, with
 * a status string drawn over it, and uses DataGridViewBackgroundProgressControl as its editor. The
 * cell value is a DataGridViewProgressInformation: Paint reads its Progress and Status, and
 * InitializeEditingControl hands the same Value to the editor. The private MouseDown flag is set
 * and cleared by the mouse handlers and triggers a repaint, so the focus rectangle is hidden while
 * the left button is held on the cell.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Obnevio.UI
{
    public class DataGridViewBackgroundProgressCell : DataGridViewCell
    {
        /// <summary>
        /// Set by a left-button press on this cell and cleared by any release over it; while it is
        /// true, Paint draws no focus rectangle.
        /// </summary>
        private bool mouseDown;
        private Color progessColor = SystemColors.ControlLightLight;

        /// <summary>
        /// Every read builds a fresh instance, so no two new-row values share one object.
        /// </summary>
        public override object DefaultNewRowValue
        {
            get { return new DataGridViewProgressInformation(); }
        }

        public Color ProgressColor
        {
            get { return this.progessColor; }
            set { this.progessColor = value; }
        }

        public override Type ValueType
        {
            get
            {
                return typeof(DataGridViewProgressInformation);
            }
        }

        public override Type EditType
        {
            get
            {
                return typeof(DataGridViewBackgroundProgressControl);
            }
        }

        /// <summary>
        /// Paint draws text on one line with an end ellipsis, a literal '&amp;' and vertical
        /// centering; in a right-to-left grid the text is also right-aligned and laid out right to
        /// left.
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

        /// <summary>
        /// The setter invalidates the cell only on a real change, so a repeated press or release
        /// causes no extra repaint.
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

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue,
                                                      DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            DataGridViewBackgroundProgressControl ctl = this.DataGridView.EditingControl as DataGridViewBackgroundProgressControl;
            // The editor gets the cell's Value, not initialFormattedValue; a Value of any other
            // type makes this cast throw.
            ctl.Value = (DataGridViewProgressInformation)this.Value;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // A zero-sized cell has nothing to draw; returning here also skips base.Paint.
            if (cellBounds.Height == 0 || cellBounds.Width == 0)
            {
                return;
            }


            // The colors follow the cellState passed in rather than the cell's Selected property.
            Color backColor = (cellState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ? cellStyle.SelectionBackColor : cellStyle.BackColor;
            Color foreColor = (cellState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;
            DataGridViewProgressInformation dgvpi = (DataGridViewProgressInformation)value;
            using (SolidBrush backBrush = new SolidBrush(backColor))
            {
                if ((paintParts & DataGridViewPaintParts.Background) != 0)
                {
                    graphics.FillRectangle(backBrush, cellBounds);
                }

                if ((paintParts & DataGridViewPaintParts.Border) != 0)
                {
                    PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
                }



                // The focus rectangle is drawn only on the grid's current cell while the grid has
                // focus and no left press is held. In right-to-left layout it moves one pixel
                // right and keeps its width minus one.
                if (this.DataGridView.CurrentCell == this && (paintParts & DataGridViewPaintParts.Focus) != 0 && this.DataGridView.Focused && !this.MouseDown)
                {
                    Rectangle focusRect = new Rectangle(cellBounds.X, cellBounds.Y, cellBounds.Width - 1, cellBounds.Height - 1);
                    if (this.DataGridView.RightToLeft == RightToLeft.Yes)
                    {
                        focusRect.X = cellBounds.X + 1;
                    }
                    ControlPaint.DrawFocusRectangle(graphics, focusRect, Color.Empty, backBrush.Color);
                }

                if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0)
                {
                    // A missing value counts as 0 percent, and anything over 100 is clamped. For
                    // example, Progress 50 in a 200-pixel cell gives 0.5 * 200 = 100 pixels, and
                    // Progress 150 gives the full 200.
                    float progress = (dgvpi != null) ? dgvpi.Progress : 0.0f;
                    if (progress > 100.0f)       // percent is larger than 100
                    {
                        progress = 100.0f;
                    }

                    Size size = cellBounds.Size;
                    progress /= 100.0F;
                    progress *= size.Width;
                    // The bar is drawn only for a positive width and only when the cell is not
                    // selected, so a selected cell shows plain selection color. The bar starts one
                    // pixel in and is 3 pixels narrower, so 100 pixels becomes 97.
                    if (progress > 0.0f && (cellState & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected)
                    {
                        RectangleF bounds = new RectangleF(cellBounds.X + 1, cellBounds.Y + 1, progress - 3.0f, cellBounds.Height - 3);
                        graphics.FillRectangle(SystemBrushes.ControlLight, bounds);
                    }

                    const int boxMarginLeft = 3;

                    // The text is inset 3 pixels on each side, so a 200-pixel cell leaves 194
                    // pixels for text; right-to-left alignment comes from Flags.
                    Rectangle r = new Rectangle(cellBounds.X + boxMarginLeft, cellBounds.Y, cellBounds.Width - 2 * boxMarginLeft, cellBounds.Height);
                    if (this.DataGridView.RightToLeft == RightToLeft.Yes)
                    {
                        r.X = cellBounds.X + boxMarginLeft;
                    }
                    string s = string.Empty;
                    // Without a value, an empty string is drawn.
                    if (dgvpi != null)
                    {
                        s = dgvpi.Status;
                    }
                    TextRenderer.DrawText(graphics, s, cellStyle.Font, r, foreColor, Flags);
                }

                if (this.DataGridView.ShowCellErrors && (paintParts & DataGridViewPaintParts.ErrorIcon) != 0)
                {
                    // The whole cell rectangle serves as both the clip and the value bounds for
                    // the icon.
                    PaintErrorIcon(graphics, cellBounds, cellBounds, errorText);
                }
            }
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && (e.ColumnIndex == this.ColumnIndex && e.RowIndex == this.RowIndex))
            {
                this.MouseDown = true;
            }
        }
        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.ColumnIndex == this.ColumnIndex && e.RowIndex == this.RowIndex)
            {
                this.MouseDown = false;
            }
        }

    }
}
