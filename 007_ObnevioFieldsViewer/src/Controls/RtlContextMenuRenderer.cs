/*
 * Paints menus with rounded corners, a light one-pixel border, a rounded fill behind hovered items
 * and no image margin. It shifts item text and separators to leave room for images in both reading
 * directions. Each rounded shape comes from one path helper, which builds a closed path of four
 * corner arcs. The callers dispose that path after drawing.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obnevio.FieldsViewer.Controls
{
    internal class RtlContextMenuRenderer : System.Windows.Forms.ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Corner radius in pixels, shared by the menu border and the item highlight, so both keep
        /// the same curve.
        /// </summary>
        private int cornerRadius = 3;

        public RtlContextMenuRenderer() : base()
        {
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            Graphics graphics = e.Graphics;
            // One pixel less in width and height keeps the right and bottom edges of a one-pixel
            // pen inside the strip's client area.
            Rectangle menuRectangle = new Rectangle(0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1);
            using (GraphicsPath menuPath = GetRoundedRectanglePath(menuRectangle, cornerRadius))
            {
                using (Pen pen = new Pen(Color.LightGray, 1))
                {

                    e.Graphics.DrawPath(pen, menuPath);
                }
            }
        }
        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            // Disabled items fall back to the base renderer, which draws the image in its greyed
            // form.
            if (e.Item.Enabled == false)
            {
                base.OnRenderItemImage(e);
                return;
            }
            Graphics g = e.Graphics;
            Rectangle imageRectangle = e.ImageRectangle;
            Image image = e.Image;
            bool rtl = e.ToolStrip.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
            if (image != null)
            {
                if (!rtl)
                {
                    // Centres the image in its slot; a 20 by 20 slot with a 16 by 16 image gives x
                    // = X + 2 and y = Y + 2 + 1.
                    int x = imageRectangle.X + ((imageRectangle.Width - image.Width) / 2);
                    int y = imageRectangle.Y + ((imageRectangle.Height - image.Height) / 2) + 1;
                    e.Graphics.DrawImage(image, x, y, image.Width, image.Height);
                }
                else
                {
                    int x = imageRectangle.X + ((imageRectangle.Width - image.Width) / 2);
                    // Same centring, but the right-to-left layout places the image one pixel lower
                    // than the left-to-right case.
                    int y = imageRectangle.Y + ((imageRectangle.Height - image.Height) / 2) + 2;
                    e.Graphics.DrawImage(image, x, y, image.Width, image.Height);
                }
            }
        }
        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle menuItemRectangle = new Rectangle(Point.Empty, e.Item.Size);
            // Shrinking by one pixel on every side keeps the highlight inside the menu's rounded
            // border.
            menuItemRectangle.Inflate(-1, -1);
            using (GraphicsPath menuPath = GetRoundedRectanglePath(menuItemRectangle, cornerRadius))
            {
                // Nothing is drawn for idle or disabled items, so they show the menu background.
                if (e.Item.Enabled)
                {
                    if (e.Item.Selected || e.Item.Pressed)
                    {
                        Color hoverColor = ColorTranslator.FromHtml("#D6E0F3");
                        using (SolidBrush brush = new SolidBrush(hoverColor))
                        {
                            g.FillPath(brush, menuPath);
                        }
                    }
                }
            }
        }
        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            Color borderColor = ColorTranslator.FromHtml("#E4E4E4");
            Graphics g = e.Graphics;
            Rectangle separatorRect = new Rectangle(Point.Empty, e.Item.Size);
            // The line is drawn at mid-height and leaves 30 pixels blank on the image side; a 100
            // by 7 item gives y = 3, running from 0 to 70 in right-to-left and from 30 to 100
            // otherwise.
            if (e.ToolStrip.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                int y = separatorRect.Top + separatorRect.Height / 2;
                using (Pen pen = new Pen(borderColor, 1))
                {
                    g.DrawLine(pen, separatorRect.Left, y, separatorRect.Right - 30, y);
                }
            }
            else
            {
                int y = separatorRect.Top + separatorRect.Height / 2;
                using (Pen pen = new Pen(borderColor, 1))
                {
                    g.DrawLine(pen, separatorRect.Left + 30, y, separatorRect.Right, y);
                }
            }
        }
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            Rectangle rectangle = e.TextRectangle;
            bool rtl = e.ToolStrip.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
            // Moves text 20 pixels toward the reading direction's end and 3 pixels down; a new
            // args object is needed because the text rectangle can't be changed in place.
            rectangle.Offset(rtl ? -20 : 20, 3);
            ToolStripItemTextRenderEventArgs args = new ToolStripItemTextRenderEventArgs(e.Graphics, e.Item, e.Text, rectangle, e.TextColor, e.TextFont, e.TextFormat);
            base.OnRenderItemText(args);
        }
        /// <summary>
        /// Left empty so the image-margin background is not painted.
        /// </summary>
        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            //do nothing
        }

        /// <summary>
        /// Traces the corners clockwise from the top-left, starting at 180 degrees and sweeping 90
        /// each; for (0, 0, 99, 29) with radius 3 the right arcs start at x = 93. The caller owns
        /// the returned path.
        /// </summary>
        private GraphicsPath GetRoundedRectanglePath(Rectangle rect, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            int diameter = radius * 2;
            path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90); // top-left
            path.AddArc(rect.X + rect.Width - diameter, rect.Y, diameter, diameter, 270, 90); // top-right
            path.AddArc(rect.X + rect.Width - diameter, rect.Y + rect.Height - diameter, diameter, diameter, 0, 90); // bottom-right
            path.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 90, 90); // bottom-left
            path.CloseFigure();
            return path;
        }
    }
}
