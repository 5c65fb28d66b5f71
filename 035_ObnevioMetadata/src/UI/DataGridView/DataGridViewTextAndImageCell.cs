/*
 * Text box cell for a DataGridView that can show an image to the left of its text, or to the right
 * when the grid is right-to-left. GetPreferredSize widens the cell by OffsetWidth for the image,
 * and Paint lets the base class draw everything except the text, then draws the image and the text
 * itself in the space that remains. ComputeTextFormatFlagsForCellStyleAlignment turns the cell
 * style into TextRenderer flags, and Clone carries the image into copies such as rows made from a
 * column template.
 */
namespace Obnevio.Metadata.UI.DataGridView
{
    using System.Windows.Forms;
    using System.Drawing;
    using System;
    
    public class DataGridViewTextAndImageCell : DataGridViewTextBoxCell
    {

        /// <summary>
        /// Null means the cell paints and sizes exactly like a plain text box cell.
        /// </summary>
        private Image imageValue;

        /// <summary>
        /// Image width plus a 3-pixel gap, e.g. 19 for a 16-pixel image; it dereferences the image,
        /// so callers read it only after checking that Image is not null.
        /// </summary>
        private int OffsetWidth
        {
            get
            {
                return (((this.imageValue.Size.Width) + 3));
            }
        }

        public Image Image
        {
            get
            {
                return this.imageValue;
            }
            set
            {
                if (object.ReferenceEquals(this.imageValue, value) == false)
                {
                    this.imageValue = value;
                }
            }
        }

        /// <summary>
        /// Mirrors the horizontal part of the alignment for right-to-left: a Left alignment gets
        /// the Right flag in RTL, a Right alignment gets it only in left-to-right, and centered
        /// alignments are unchanged.
        /// </summary>
        private TextFormatFlags ComputeTextFormatFlagsForCellStyleAlignment(bool rightToLeft, DataGridViewContentAlignment alignment, DataGridViewTriState wrapMode)
        {
            TextFormatFlags textFormatFlags;
            switch (alignment)
            {
                case DataGridViewContentAlignment.TopLeft:
                    {
                        textFormatFlags = TextFormatFlags.Default;
                        if (rightToLeft)
                        {
                            textFormatFlags = textFormatFlags | TextFormatFlags.Right;
                        }
                        break;
                    }
                case DataGridViewContentAlignment.TopCenter:
                    {
                        textFormatFlags = TextFormatFlags.HorizontalCenter;
                        break;
                    }
                case DataGridViewContentAlignment.TopRight:
                    {
                        textFormatFlags = TextFormatFlags.Default;
                        if (!rightToLeft)
                        {
                            textFormatFlags = textFormatFlags | TextFormatFlags.Right;
                        }
                        break;
                    }
                case DataGridViewContentAlignment.MiddleLeft:
                    {
                        textFormatFlags = TextFormatFlags.VerticalCenter;
                        if (rightToLeft)
                        {
                            textFormatFlags = textFormatFlags | TextFormatFlags.Right;
                        }
                        break;
                    }
                case DataGridViewContentAlignment.MiddleCenter:
                    {
                        textFormatFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                        break;
                    }
                case DataGridViewContentAlignment.MiddleRight:
                    {
                        textFormatFlags = TextFormatFlags.VerticalCenter;
                        if (!rightToLeft)
                        {
                            textFormatFlags = textFormatFlags | TextFormatFlags.Right;
                        }
                        break;
                    }
                case DataGridViewContentAlignment.BottomLeft:
                    {
                        textFormatFlags = TextFormatFlags.Bottom;
                        if (rightToLeft)
                        {
                            textFormatFlags = textFormatFlags | TextFormatFlags.Right;
                        }
                        break;
                    }
                case DataGridViewContentAlignment.BottomCenter:
                    {
                        textFormatFlags = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                        break;
                    }
                case DataGridViewContentAlignment.BottomRight:
                    {
                        textFormatFlags = TextFormatFlags.Bottom;
                        if (!rightToLeft)
                        {
                            textFormatFlags = textFormatFlags | TextFormatFlags.Right;
                        }
                        break;
                    }
                // NotSet or any other alignment value centers the text both ways.
                default:
                    {
                        textFormatFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                        break;
                    }
            }
            // Only an explicit False gives single-line text; True and NotSet both wrap at words.
            if (wrapMode == DataGridViewTriState.False)
            {
                textFormatFlags = textFormatFlags | TextFormatFlags.SingleLine;
            }
            else
            {
                textFormatFlags = textFormatFlags | TextFormatFlags.WordBreak;
            }
            // NoPrefix draws ampersands literally instead of as mnemonic underlines, and
            // PreserveGraphicsClipping keeps the clip set on the Graphics.
            textFormatFlags = textFormatFlags | TextFormatFlags.NoPrefix;
            textFormatFlags = textFormatFlags | TextFormatFlags.PreserveGraphicsClipping;
            if (rightToLeft)
            {
                textFormatFlags = textFormatFlags | TextFormatFlags.RightToLeft;
            }
            return textFormatFlags;
        }

        /// <summary>
        /// Adds OffsetWidth to the base width when an image is set and keeps the base height, e.g.
        /// a 60-pixel text width with a 16-pixel image becomes 79.
        /// </summary>
        protected override System.Drawing.Size GetPreferredSize(System.Drawing.Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex, System.Drawing.Size constraintSize)
        {
            System.Drawing.Size size1 = base.GetPreferredSize(graphics, cellStyle, rowIndex, constraintSize);
            if (this.Image == null)
                return size1;
            else
                return new System.Drawing.Size(size1.Width + this.OffsetWidth, size1.Height);
        }

        protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (this.Image == null)
            {
                // If there is no image, call the base method (DataGridViewTestBoxCell.Paint) 
                // and return.
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            // Call the base method with formattedValue = null in order to avoid letting DataGridViewTextBoxCell.Paint paint the formatted value.
            // Painting of the formattedValue will be done here in this override.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, null /* formattedValue */, errorText, cellStyle, advancedBorderStyle, paintParts);

            // Read from the grid, so this cell must be attached to a DataGridView when painted.
            bool rightToLeft = (this.DataGridView.RightToLeft == RightToLeft.Yes);
            // The container isolates the clip change below so EndContainer undoes it before the
            // text is drawn.
            System.Drawing.Drawing2D.GraphicsContainer container = graphics.BeginContainer();

            graphics.SetClip(cellBounds);
            // E.g. for a 16-pixel image, LTR draws at Left + 3 and RTL at Right - 19, which leaves
            // the same 3-pixel gap at the right edge; the image is drawn at its own size, 3 pixels
            // below the top.
            int newX = rightToLeft ? cellBounds.Right - this.OffsetWidth : cellBounds.Left + 3;
            Point newLocation = new Point(newX, cellBounds.Top + 3);
            graphics.DrawImageUnscaled(this.Image, newLocation);
            graphics.EndContainer(container);


            Rectangle newClipBounds = cellBounds;
            Rectangle borders = this.BorderWidths(advancedBorderStyle);

            // In RTL the image sits on the right, so the text keeps the left edge and only its
            // width is reduced; in LTR it moves right past the left border and the image.
            int newOffsetXForRTL = rightToLeft ? 0 : (borders.Left + this.OffsetWidth);

            newClipBounds.Offset(newOffsetXForRTL, borders.Top);
            newClipBounds.Width -= borders.Right + this.OffsetWidth;
            newClipBounds.Height -= borders.Bottom;

            // Padding shifts the text by the leading side's padding, right in RTL and left in LTR,
            // and shrinks it by the total of both sides.
            if (cellStyle.Padding != Padding.Empty)
            {
                if (rightToLeft)
                {
                    newClipBounds.Offset(cellStyle.Padding.Right, cellStyle.Padding.Top);
                }
                else
                {
                    newClipBounds.Offset(cellStyle.Padding.Left, cellStyle.Padding.Top);
                }
                newClipBounds.Width -= cellStyle.Padding.Horizontal;
                newClipBounds.Height -= cellStyle.Padding.Vertical;
            }

            // Paint the content in formattedValue if formattedValue 
            // is a string.
            System.String formattedString = formattedValue as System.String;
            // Compares the grid's current cell with this cell's column and the painted row; when
            // they match and an editing control exists, only the base background and the image are
            // drawn.
            bool editingtThisCell = this.DataGridView.CurrentCellAddress.X == this.ColumnIndex && this.DataGridView.CurrentCellAddress.Y == rowIndex && this.DataGridView.EditingControl != null;
            if ((formattedString != null) && !editingtThisCell)
            {
                // E.g. a 22-pixel high area with wrapping off shifts down 2 and becomes 19 high;
                // with wrapping on it shifts 1 and becomes 20.
                int autoLayoutMargin = cellStyle.WrapMode == DataGridViewTriState.True ? 1 : 2;
                newClipBounds.Offset(0, autoLayoutMargin);
                newClipBounds.Height -= autoLayoutMargin + 1;

                // Skips the text for narrow or short cells, where the image, borders and padding
                // can leave no room.
                if (newClipBounds.Width > 0 && newClipBounds.Height > 0)
                {

                    TextFormatFlags flags = ComputeTextFormatFlagsForCellStyleAlignment(rightToLeft, cellStyle.Alignment, cellStyle.WrapMode);

                    if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0)
                    {

                        // Single-line text that does not fit is cut with an ellipsis.
                        if ((flags & TextFormatFlags.SingleLine) != 0)
                        {
                            flags |= TextFormatFlags.EndEllipsis;
                        }
                        // Selected cells draw text in SelectionForeColor, others in ForeColor.
                        bool cellselected = (cellState & DataGridViewElementStates.Selected) != 0;

                        TextRenderer.DrawText(graphics, formattedString, cellStyle.Font, newClipBounds, cellselected ? cellStyle.SelectionForeColor : cellStyle.ForeColor, flags);
                    }
                }
            }
        }

        public override object Clone()
        {
            DataGridViewTextAndImageCell dataGridViewCell = (DataGridViewTextAndImageCell)base.Clone();
            // Copies the image reference onto the clone, so a template and the cells cloned from
            // it share one Image instance.
            dataGridViewCell.imageValue = imageValue;
            return dataGridViewCell;
        }


    }
}
