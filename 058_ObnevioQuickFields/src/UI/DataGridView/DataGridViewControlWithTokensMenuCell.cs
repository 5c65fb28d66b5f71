using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;

namespace Obnevio.QuickFields.UI.DataGridView
{
    /// <summary>
    /// Implements a DataGridViewCell that has a ControlWithTokens (ie, a TokenTextBox with
    /// a text button associated with it) as its EditType.
    /// </summary>
    public class DataGridViewControlWithTokensMenuCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Shared by every cell and created on first use by ButtonFont; it is never disposed.
        /// </summary>
        private static Font font;

        /// <summary>
        /// Fires when the children of the class are requesting the available tokens.
        /// </summary>
        public event EventHandler<RequestEventArgs<TokenListMenuItem[]>> GetAvailableTokens;

        /// <summary>
        /// Set while the pointer is over the token button; DrawTokenButton uses it to choose the
        /// Hot or Pressed look.
        /// </summary>
        private bool hot;
        private bool mouseDown;
        /// <summary>
        /// Kept from the last mouse-down so OnClick can tell whether the click began on the token
        /// button or on the text.
        /// </summary>
        private Point mouseDownLoc = Point.Empty;
        /// <summary>
        /// Written on every Paint and returned by GetErrorIconBounds, so the error icon area
        /// follows the text area of the last paint.
        /// </summary>
        private Rectangle errorBounds = Rectangle.Empty;

        /// <summary>
        /// Initializes a new instance of the DataGridViewControlWithTokensMenuCell class.
        /// </summary>
        public DataGridViewControlWithTokensMenuCell()
        {
        }

        /// <summary>
        /// Returns the type of the hosted editing control.  Must be defined in classes that derive from DataGridViewCell.
        /// </summary>
        /// <returns></returns>
        public override Type EditType
        {
            get { return typeof(DataGridViewTextWithTokensMenuEditingControl); }
        }

        /// <summary>
        /// Returns the underlying value type of the cell.  This member can be overridden.
        /// </summary>
        /// <returns></returns>
        public override Type ValueType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Gets the default value that is used when a new record is created.  Must be overridden in
        /// classes that derive from DataGridViewCell.
        /// </summary>
        /// <returns>
        /// The default value that is used when a new record is created.
        /// </returns>
        public override object DefaultNewRowValue
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Gets or sets a value determines if the cell will be read-only.
        /// </summary>
        /// <returns>
        /// A boolean value detertmines if the cell is read-only.
        /// </returns>
        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
                if (DataGridView != null)
                {
                    // Repaints at once so the gray text and disabled button appear without waiting
                    // for another paint.
                    DataGridView.InvalidateCell(this);
                }
            }
        }

        /// <summary>
        /// Gets the styling for the grid buttons (">" and "<").
        /// </summary>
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

        /// <summary>
        /// Gets or sets a value determines if the cell should be repainted when getting or losing mouse focus.
        /// </summary>
        private bool Hot
        {
            get
            {
                return hot;
            }
            set
            {
                if (hot != value)
                {
                    hot = value;
                    // Both setters call DataGridView without a null check, so they should only run
                    // while the cell belongs to a grid.
                    DataGridView.InvalidateCell(this);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value determines if the mouse is down in pressed state.
        /// </summary>
        protected bool MouseDown
        {
            get
            {
                return mouseDown;
            }
            set
            {
                if (mouseDown != value)
                {
                    mouseDown = value;
                    DataGridView.InvalidateCell(this);
                }
            }
        }

        /// <summary>
        /// Gets the button bounds depending on the reading direction.
        /// </summary>
        private Rectangle ButtonBounds
        {
            get
            {
                int width = DataGridView.Columns[ColumnIndex].Width;
                if (DataGridView.RightToLeft == RightToLeft.Yes)
                {
                    // Cell-relative, not grid-relative, so it can be tested against mouse
                    // locations from cell events. In right-to-left the 20x20 button sits 1 pixel
                    // from the left edge.
                    return new Rectangle(1, 0, 20, 20);
                }
                // For a 120 pixel column the button covers x 99 to 118, leaving 1 pixel before the
                // right edge. Only the top 20 pixels of a taller row count as the button.
                return new Rectangle(width - 20 - 1, 0, 20, 20);
            }
        }

        /// <summary>
        /// Gets the text alignment depending on the reading direction.
        /// </summary>
        private TextFormatFlags Flags
        {
            get
            {
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix |
                        TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter
                        | TextFormatFlags.NoPadding;
                if (DataGridView.RightToLeft == RightToLeft.Yes)
                {
                    flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }
                return flags;
            }
        }

        /// <summary>
        /// Gets the button text depending on the reading direction.
        /// </summary>
        private string ButtonText
        {
            get
            {
                if (DataGridView.RightToLeft == RightToLeft.Yes)
                {
                    return "<";
                }
                return ">";
            }
        }

        /// <summary>
        /// Initializes the hosted editing control with the current cell value.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="initialFormattedValue"></param>
        /// <param name="dataGridViewCellStyle"></param>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            ControlWithTokens cwt = DataGridView.EditingControl as ControlWithTokens;
            // The editor text is taken from the raw Value, not initialFormattedValue, so a Value
            // that is not a string throws here.
            cwt.InputControl.Text = (string)Value;
            // The handler is added each time an editor is attached and is removed when the editor
            // is detached.
            cwt.GetAvailableTokens += HandleGetAvailableTokens;
            OnAttachingEditor(cwt);
        }

        /// <summary>
        /// Called after a cell editor is about to be released (no longer attached to the grid).
        /// </summary>
        public override void DetachEditingControl()
        {
            ControlWithTokens cwt = DataGridView.EditingControl as ControlWithTokens;
            if (cwt != null)
            {
                // The null check lets detaching go on when the editing control is not a
                // ControlWithTokens.
                cwt.GetAvailableTokens -= HandleGetAvailableTokens;
                OnDetachingEditor(cwt);
            }
            base.DetachEditingControl();
        }

        /// <summary>
        /// Called after the editing control has been attached to the grid.
        /// </summary>
        /// <param name="control">The control that has been attached</param>
        protected virtual void OnAttachingEditor(ControlWithTokens control)
        {
        }

        /// <summary>
        /// Called before the editing control is released (no longer attached to the grid).
        /// </summary>
        /// <param name="control">The control that is about to get released</param>
        protected virtual void OnDetachingEditor(ControlWithTokens control)
        {
        }

        /// <summary>
        /// Sets the mouseDown value to TRUE and save the mouse current mouse location.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The location is saved for every button and every cell, so a later click is tested
            // against the most recent press.
            this.mouseDownLoc = e.Location;
            if (e.Button == System.Windows.Forms.MouseButtons.Left && e.ColumnIndex == this.ColumnIndex &&
                e.RowIndex == this.RowIndex)
            {
                MouseDown = true;
            }
        }

        /// <summary>
        /// when the mouse is up, set the mouseDown value to FALSE.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.ColumnIndex == this.ColumnIndex && e.RowIndex == this.RowIndex)
            {
                MouseDown = false;
            }
        }

        /// <summary>
        /// When the mouse button was down in the button, go to the edit state and open
        /// the popup dialog. When the mouse button wasn't down in the button,
        /// go to the edit state and put the focus into the edit control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClick(DataGridViewCellEventArgs e)
        {
            base.OnClick(e);
            if (e.ColumnIndex == this.ColumnIndex && e.RowIndex == this.RowIndex)
            {
                // A click that began on the button starts editing without focusing the text and
                // then opens the token menu; any other click focuses the text.
                bool putFocusInEditor = !this.ButtonBounds.Contains(this.mouseDownLoc);
                DataGridView.BeginEdit(putFocusInEditor);
                if (!putFocusInEditor)
                {
                    var editingControl = DataGridView.EditingControl as DataGridViewTextWithTokensMenuEditingControl;
                    if(editingControl != null){
                        // This only runs when BeginEdit produced the matching editing control; if
                        // editing was refused, nothing opens.
                        editingControl.TokenButton.PerformClick();
                    }
                }
            }
        }

        /// <summary>
        /// When the mouse is on the token button, it is hot.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The location is relative to the cell, which is what ButtonBounds expects.
            this.Hot = this.ButtonBounds.Contains(e.Location);
        }

        /// <summary>
        /// when the mouse leaves the cell, set the hot value to FALSE.
        /// </summary>
        /// <param name="rowIndex"></param>
        protected override void OnMouseLeave(int rowIndex)
        {
            base.OnMouseLeave(rowIndex);
            this.Hot = false;
        }

        /// <summary>
        /// Painting the cell's content: the tokenTextbox and the token button.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="clipBounds"></param>
        /// <param name="cellBounds"></param>
        /// <param name="rowIndex"></param>
        /// <param name="cellState"></param>
        /// <param name="value"></param>
        /// <param name="formattedValue"></param>
        /// <param name="errorText"></param>
        /// <param name="cellStyle"></param>
        /// <param name="advancedBorderStyle"></param>
        /// <param name="paintParts"></param>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Skips painting for cells that are collapsed or scrolled to zero size.
            if (cellBounds.Height == 0 || cellBounds.Width == 0)
            {
                return;
            }

            bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
            using (SolidBrush cellBackground = new SolidBrush(selected ? cellStyle.SelectionBackColor : cellStyle.BackColor))
            {
                // Paint the content's background
                if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
                {
                    graphics.FillRectangle(cellBackground, cellBounds);
                }

                if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
                {
                    this.PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
                }

                // Paints the focus
                if (this.DataGridView.CurrentCell == this && (paintParts & DataGridViewPaintParts.Focus) == DataGridViewPaintParts.Focus && this.DataGridView.Focused && !this.MouseDown)
                {
                    Rectangle r = new Rectangle(cellBounds.X, cellBounds.Y, cellBounds.Width - 1, cellBounds.Height - 1);
                    if (DataGridView.RightToLeft == RightToLeft.Yes)
                    {
                        r.X = cellBounds.X + 1;
                    }
                    ControlPaint.DrawFocusRectangle(graphics, r, Color.Empty, cellBackground.Color);
                }

                // Leaves 3 pixels on each side plus 20 for the button. A 120 pixel cell gives text
                // 94 pixels wide starting 3 pixels in.
                Rectangle resizedBounds = new Rectangle(cellBounds.X + 3, cellBounds.Y, cellBounds.Width - 6 - 20, cellBounds.Height);
                //Paint the content's forground: painting the token button and the tokenTextbox
                if ((paintParts & DataGridViewPaintParts.ContentForeground) == DataGridViewPaintParts.ContentForeground)
                {
                    if (this.DataGridView.RightToLeft == RightToLeft.Yes)
                    {
                        // In right-to-left the button is on the left, so the text starts after the
                        // button and its 3 pixel margin.
                        resizedBounds.X = cellBounds.X + 20 + 3;
                    }

                    Color textColor;
                    if (this.ReadOnly)
                    {
                        textColor = Color.Gray;
                    }
                    else if (selected)
                    {
                        textColor = cellStyle.SelectionForeColor;
                    }
                    else
                    {
                        textColor = cellStyle.ForeColor;
                    }
                    // A formattedValue that is not a string throws here.
                    TextRenderer.DrawText(graphics, (string)formattedValue, cellStyle.Font, resizedBounds, textColor, this.Flags);

                    //painting the token button.
                    DrawTokenButton(cellBounds, graphics, cellBackground, textColor);
                }

                // Paint the error icon if it is available
                if (this.DataGridView.ShowCellErrors && (paintParts & DataGridViewPaintParts.ErrorIcon) == DataGridViewPaintParts.ErrorIcon)
                {
                    // Setup the ivar before painting
                    this.errorBounds = new Rectangle(0, 0, resizedBounds.Width, resizedBounds.Height);
                    // errorBounds has to be set before this call because the base class reads it
                    // through GetErrorIconBounds.
                    this.PaintErrorIcon(graphics, resizedBounds, resizedBounds, errorText);
                }
                else
                {
                    this.errorBounds = Rectangle.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the bounds of the rectangle in which the DataGridViewCell draws the error icon.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="cellStyle"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        protected override Rectangle GetErrorIconBounds(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex)
        {
            return this.errorBounds;
        }

        /// <summary>
        /// Makes sure a null value is stored as String.Empty.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override bool SetValue(int rowIndex, object value)
        {
            if (value == null)
            {
                // Null is stored as an empty string, so the editor and the (string) casts never
                // get null from a value set through here.
                value = String.Empty;
            }

            return base.SetValue(rowIndex, value);
        }

        /// <summary>
        /// Called when the token button is being drawn. This function draws the picture of the button "<" for RTL or ">" for not RTL.
        /// </summary>
        /// <param name="cellBounds">The cell's bounds</param>
        /// <param name="graphics">The gride view graphics</param>
        /// <param name="brush">The token button brush</param>
        /// <param name="textColor">the text color</param>
        protected void DrawTokenButton(Rectangle cellBounds, Graphics graphics, Brush brush, Color textColor)
        {
            // Uses the same 20x20 size and 1 pixel inset as ButtonBounds, but in grid coordinates,
            // so painting and hit testing stay in line.
            Rectangle tb = new Rectangle(cellBounds.Right - 20 - 1, cellBounds.Top, 20, 20);
            if (DataGridView.RightToLeft == RightToLeft.Yes)
            {
                tb.X = cellBounds.Left + 1;
            }
            graphics.FillRectangle(brush, tb);

            PushButtonState pb = PushButtonState.Normal;
            // this conditional is used because when a cell is being edited, the button is drawn, therfore the token drop down can't be closed by 
            // clicking it.
            if (ReadOnly)
            {
                pb = PushButtonState.Disabled;
            }
            else if (this.Hot)
            {
                pb = (this.MouseDown) ? PushButtonState.Pressed : PushButtonState.Hot;
            }

            // A read-only cell draws the button and text separately so the glyph uses the gray
            // text color and not the renderer's disabled color.
            if (this.ReadOnly)
            {
                ButtonRenderer.DrawButton(graphics, tb, pb);
                TextRenderer.DrawText(graphics, this.ButtonText, ButtonFont, tb, textColor);
            }
            else
            {
                ButtonRenderer.DrawButton(graphics, tb, this.ButtonText, ButtonFont, false, pb);
            }
        }

        /// <summary>
        /// Raises the GetAvailableTokens event.
        /// </summary>
        /// <param name="e">A RequestEventArgs that contains token event data.</param>
        protected virtual void OnGetAvailableTokens(RequestEventArgs<TokenListMenuItem[]> e)
        {
            if (this.GetAvailableTokens != null)
            {
                this.GetAvailableTokens(this, e);
            }
        }


        /// <summary>
        /// Handles the event that is requesting the available tokens.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleGetAvailableTokens(object sender, RequestEventArgs<TokenListMenuItem[]> e)
        {
            OnGetAvailableTokens(e);
        }
    }
}
