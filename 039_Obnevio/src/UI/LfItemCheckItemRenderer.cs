/*
 * Paints menu strips with a flat look on top of ToolStripProfessionalRenderer: a light gray
 * rounded border, a pale blue rounded highlight for the hovered or pressed enabled item, and no
 * image margin. Text and separators are shifted to leave room for item images. Horizontal offsets
 * flip with RightToLeft so the gap always stays on the image side.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Obnevio.UI
{
    public class LfItemCheckItemRenderer : ToolStripProfessionalRenderer
    {
        private int cornerRadius = 3;

        public LfItemCheckItemRenderer() : base() { }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            // Subtracting one from width and height keeps the right and bottom edges of the
            // 1-pixel pen inside the strip.
            Rectangle rect = new Rectangle(0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1);
            using (GraphicsPath path = GetRoundedRectanglePath(rect, cornerRadius))
            using (Pen borderPen = new Pen(Color.LightGray, 1))
            {
                g.DrawPath(borderPen, path);
            }
        }

        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            //override to disallow ToolStripProfessionalRenderer behavior of applying highlight borders around image
            if (!e.Item.Enabled)
            {
                base.OnRenderItemImage(e);
                return;
            }

            Graphics g = e.Graphics;
            Rectangle itemBounds = e.ImageRectangle;
            Image itemImage = e.Image;

            if (itemImage != null)
            {
                // Centers the image in its rectangle at its own size, without scaling. For a
                // 20-pixel box and a 16-pixel image, x is X + 2, and y ends up one pixel above
                // center.
                int x = itemBounds.X + (itemBounds.Width - itemImage.Width) / 2;
                int y = itemBounds.Y + (itemBounds.Height - itemImage.Height) / 2 - 1; // shifted up by 1 pixel

                e.Graphics.DrawImage(itemImage, x, y, itemImage.Width, itemImage.Height);
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle rect = new Rectangle(Point.Empty, e.Item.Size);
            // Shrinking by one pixel on each side keeps the anti-aliased highlight edge inside the
            // item. Items that are not selected or pressed get no background fill at all.
            rect.Inflate(-1, -1);
            using (GraphicsPath path = GetRoundedRectanglePath(rect, cornerRadius))
            {
                if (e.Item.Enabled && (e.Item.Selected || e.Item.Pressed))
                {
                    using (SolidBrush brush = new SolidBrush(ColorTranslator.FromHtml("#D6E0F3")))
                    {
                        g.FillPath(brush, path);
                    }
                }
            }
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            Color lineColor = System.Drawing.ColorTranslator.FromHtml("#E4E4E4");
            Graphics g = e.Graphics;
            Rectangle bounds = new System.Drawing.Rectangle(System.Drawing.Point.Empty, e.Item.Size);
            // The 30-pixel gap sits on the image side: at the right end in RightToLeft and at the
            // left start otherwise, so the line begins past the image column.
            if (e.ToolStrip.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                int midY = bounds.Top + (bounds.Height / 2);
                using (System.Drawing.Pen p = new System.Drawing.Pen(lineColor, 1))
                {
                    g.DrawLine(p, bounds.Left, midY, bounds.Right - 30, midY);
                }
            }
            else
            {
                int midY = bounds.Top + (bounds.Height / 2);
                using (System.Drawing.Pen p = new System.Drawing.Pen(lineColor, 1))
                {
                    g.DrawLine(p, bounds.Left + 30, midY, bounds.Right, midY);
                }
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            Rectangle originalRect = e.TextRectangle;
            bool rtl = e.ToolStrip.RightToLeft == RightToLeft.Yes;

            // Moves the text 20 pixels away from the image side, leftward in RightToLeft and
            // rightward otherwise, and 3 pixels down, then lets the base class draw it in the
            // shifted rectangle.
            originalRect.Offset(rtl ? -20 : 20, 3);
            ToolStripItemTextRenderEventArgs modifiedArgs = new ToolStripItemTextRenderEventArgs( e.Graphics, e.Item, e.Text, originalRect, e.TextColor, e.TextFont, e.TextFormat );
            base.OnRenderItemText(modifiedArgs);
        }

        /// <summary>
        /// Empty override so the professional renderer's shaded image margin is not drawn.
        /// </summary>
        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e) { }

        private GraphicsPath GetRoundedRectanglePath(RectangleF rect, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            // Here the radius is doubled to the arc's bounding size, so a radius of 3 gives a
            // 3-pixel corner curve.
            int diameter = radius * 2;
            path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);
            path.AddArc(rect.X + rect.Width - diameter, rect.Y, diameter, diameter, 270, 90);
            path.AddArc(rect.X + rect.Width - diameter, rect.Y + rect.Height - diameter, diameter, diameter, 0, 90);
            path.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
