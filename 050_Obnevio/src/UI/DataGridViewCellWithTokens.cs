/*
 * Draws and drives a grid text cell that shows its string value beside a small push button, and
 * edits it through DataGridViewControlWithTokens. The cell's mouse events record where each press
 * began and keep a hover flag and a pressed flag. Each change to either flag repaints the cell,
 * and Paint reads both flags to choose how the button looks. OnClick starts editing, and when the
 * press began on the button it also clicks the editor's token button. The button sits at the right
 * edge, or at the left edge when the grid is right-to-left, and the text, the focus box and the
 * button all follow that setting.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Obnevio.UI
{
    public class DataGridViewCellWithTokens : DataGridViewTextBoxCell
    {
        /// <summary>
        /// The button is a fixed 20 by 20 square; Paint cuts BUTTON_WIDTH pixels from the text area
        /// for it, and ButtonBounds uses both sizes for hit tests.
        /// </summary>
        private const int BUTTON_WIDTH = 20;
        private const int BUTTON_HEIGHT = 20;

        /// <summary>
        /// Static, so the single font that ButtonFont creates on first use is shared by every cell
        /// of this type.
        /// </summary>
        private static Font font;
        private bool hot;
        private bool mouseDown;
        /// <summary>
        /// Set on every press over the cell, in cell coordinates, and read by OnClick to tell a
        /// press on the button from a press on the text.
        /// </summary>
        private Point mouseDownLoc = Point.Empty;

        public override Type EditType
        {
            get
            {
                return typeof(DataGridViewControlWithTokens);
            }
        }

        public override Type ValueType
        {
            get
            {
                return typeof(string);
            }
        }

        public override object DefaultNewRowValue
        {
            get
            {
                // Use an empty string as the default value for each new row.
                return String.Empty;
            }
        }

        private static Font ButtonFont
        {
            get
            {
                if (font == null)
                {
                    font = new Font("Microsoft Sans Serif", 6.25f);
                }
                return font;
            }
        }

        private bool Hot
        {
            get
            {
                return hot;
            }
            set
            {
                // The cell is repainted only when the flag actually changes, so mouse moves that
                // stay on or off the button do not invalidate it again.
                if (hot != value)
                {
                    hot = value;
                    this.DataGridView.InvalidateCell(this);
                }
            }
        }

        private bool MouseDown
        {
            get
            {
                return mouseDown;
            }
            set
            {
                // As with Hot, the cell repaints only on a change, because Paint takes the pressed
                // look from this flag.
                if (mouseDown != value)
                {
                    mouseDown = value;
                    this.DataGridView.InvalidateCell(this);
                }
            }
        }

        /// <summary>
        /// Gives the button rectangle relative to the cell, matching the locations that the cell
        /// mouse events carry. With a column 100 pixels wide in left-to-right layout it covers X 79
        /// to 98 and Y 0 to 19; in right-to-left layout it starts at X 1.
        /// </summary>
        private Rectangle ButtonBounds
        {
            get
            {
                int cellWidth = this.DataGridView.Columns[this.ColumnIndex].Width;

                if (this.DataGridView.RightToLeft == RightToLeft.No)
                {
                    return new Rectangle(cellWidth - BUTTON_WIDTH - 1, 0, BUTTON_WIDTH, BUTTON_HEIGHT);
                }
                else
                {
                    return new Rectangle(1, 0, BUTTON_WIDTH, BUTTON_HEIGHT);
                }
            }
        }

        /// <summary>
        /// Text stays on one line, is cut with an ellipsis and is centred vertically; NoPrefix
        /// keeps an ampersand from turning into a mnemonic underline. Right-to-left grids also
        /// right-align the text.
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

        private string ButtonText
        {
            get
            {
                return this.DataGridView.RightToLeft == RightToLeft.Yes ? "<" : ">";
            }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // The base call runs first so the grid's editing control is in place; the raw cell
            // Value then replaces the editor's text.
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            DataGridViewControlWithTokens control = this.DataGridView.EditingControl as DataGridViewControlWithTokens;

            control.InputControl.Text = (string)this.Value;
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Recorded for any mouse button, so OnClick, which runs after the release, can still
            // see where the press began.
            mouseDownLoc = e.Location;

            // Only a left press on this very cell shows the button as pressed.
            if (e.Button == MouseButtons.Left && e.ColumnIndex == this.ColumnIndex && e.RowIndex == this.RowIndex)
            {
                this.MouseDown = true;
            }
        }

        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Releasing any button over this cell clears the pressed look.
            if (e.ColumnIndex == this.ColumnIndex && e.RowIndex == this.RowIndex)
            {
                this.MouseDown = false;
            }
        }

        protected override void OnClick(DataGridViewCellEventArgs e)
        {
            base.OnClick(e);

            if (e.ColumnIndex == this.ColumnIndex && e.RowIndex == this.RowIndex)
            {
                // A click that starts inside the button passes false to BeginEdit, so the text is
                // not selected, and opens the token picker once that click has begun the edit.
                bool intraCell = !ButtonBounds.Contains(mouseDownLoc);

                // Select entire cell value unless they click on the button
                if (!this.DataGridView.IsCurrentCellInEditMode && this.DataGridView.BeginEdit(intraCell) && !intraCell)
                {
                    ((DataGridViewControlWithTokens)this.DataGridView.EditingControl).TokenButton.PerformClick();
                }
            }
        }

        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Hot tracks whether the pointer is over the button; together with MouseDown it picks
            // the Normal, Hot or Pressed look in Paint.
            this.Hot = ButtonBounds.Contains(e.Location);
        }

        protected override void OnMouseLeave(int rowIndex)
        {
            base.OnMouseLeave(rowIndex);
            this.Hot = false;
        }


        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // A zero-sized cell has nothing to draw, so painting stops before any brush is
            // created.
            if (cellBounds.Height == 0 || cellBounds.Width == 0)
            {
                return;
            }

            using (SolidBrush cellbackbrush = new SolidBrush(cellStyle.BackColor))
            {
                if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
                {
                    graphics.FillRectangle(cellbackbrush, cellBounds);
                }

                if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
                {
                    this.PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
                }

                // The focus box is drawn only for the current cell of a focused grid, and it is
                // left out while a left press is held on the cell.
                if (this.DataGridView.CurrentCell == this && ((paintParts & DataGridViewPaintParts.Focus) == DataGridViewPaintParts.Focus) && this.DataGridView.Focused && !this.MouseDown)
                {
                    // One pixel comes off the width and height so the dotted box fits inside the
                    // cell; in right-to-left layout it also shifts one pixel to the right.
                    Rectangle focusBounds = new Rectangle(cellBounds.X, cellBounds.Y, cellBounds.Width - 1, cellBounds.Height - 1);
                    if (this.DataGridView.RightToLeft == RightToLeft.Yes)
                    {
                        focusBounds.X = cellBounds.X + 1;
                    }

                    ControlPaint.DrawFocusRectangle(graphics, focusBounds, Color.Empty, cellbackbrush.Color);
                }

                // Draw content over top of cell background.
                if ((paintParts & DataGridViewPaintParts.ContentForeground) == DataGridViewPaintParts.ContentForeground)
                {
                    // The text area drops a 3-pixel inset on each side plus the button width. For
                    // a cell at X 10 that is 100 wide, the area starts at X 13 and is 74 wide; in
                    // right-to-left layout it starts at X 33, past the button.
                    Rectangle x = new Rectangle(cellBounds.X + 3, cellBounds.Y, cellBounds.Width - (3 + 3) - BUTTON_WIDTH, cellBounds.Height);

                    if (this.DataGridView.RightToLeft == RightToLeft.Yes)
                    {
                        x.X = cellBounds.X + BUTTON_WIDTH + 3;
                    }

                    TextRenderer.DrawText(graphics, (string)formattedValue, cellStyle.Font, x, cellStyle.ForeColor, this.Flags);

                    // Draw Button
                    Rectangle buttonBounds = new Rectangle(cellBounds.Right - BUTTON_WIDTH - 1, cellBounds.Top, BUTTON_WIDTH, BUTTON_HEIGHT);

                    // Unlike ButtonBounds, this rectangle is in grid coordinates taken from
                    // cellBounds: the same 20 by 20 square at the cell's right edge, or 1 pixel in
                    // from the left edge in right-to-left layout.
                    if (this.DataGridView.RightToLeft == RightToLeft.Yes)
                    {
                        buttonBounds.X = cellBounds.Left + 1;
                    }

                    // Pressed needs both the hover flag and the pressed flag, so a press that
                    // slides off the button draws it as Normal; the focus-cue argument is passed
                    // as false.
                    ButtonRenderer.DrawButton(
                        graphics,
                        buttonBounds,
                        this.ButtonText,
                        ButtonFont,
                        false,
                        Hot ? (MouseDown ? System.Windows.Forms.VisualStyles.PushButtonState.Pressed : System.Windows.Forms.VisualStyles.PushButtonState.Hot) : System.Windows.Forms.VisualStyles.PushButtonState.Normal
                        );
                }

                // Error icons follow the grid's ShowCellErrors setting, and the cell bounds are
                // passed as both the cell rectangle and the clip rectangle.
                if (this.DataGridView.ShowCellErrors && (paintParts & DataGridViewPaintParts.ErrorIcon) == DataGridViewPaintParts.ErrorIcon)
                {
                    this.PaintErrorIcon(graphics, cellBounds, cellBounds, errorText);
                }
            }
        }
    }
}
