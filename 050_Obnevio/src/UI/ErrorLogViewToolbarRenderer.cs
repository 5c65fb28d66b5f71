/*
 * Restyles a ToolStrip. It draws thin centered separators and paints the strip border in the
 * strip's own back color. Hover, press and checked states get flat or rounded fills, and enabled
 * item images are centered by this class. The button and drop-down fills share
 * GetRoundedRectanglePath. Items at rest get no background, because none of these overrides calls
 * the base painting.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Obnevio.UI
{
    internal class ErrorLogViewToolbarRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Corner radius in pixels, used only for drop-down highlights; plain buttons pass 6.
        /// </summary>
        int cornerRadius = 3;

        public ErrorLogViewToolbarRenderer() : base()
        {
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            Color separatorColor = ColorTranslator.FromHtml("#E4E4E4");

            Graphics g = e.Graphics;
            Rectangle bounds = new Rectangle(Point.Empty, e.Item.Size);
            // Strips at least 8 pixels tall lose 4 pixels at top and bottom, so at height 20 the
            // line runs from y 4 to 15; shorter ones keep their full height.
            if (bounds.Height >= 8)
            {
                bounds.Inflate(0, -4);
            }

            int midpoint = bounds.Width / 2;
            using (Pen separatorPen = new Pen(separatorColor, 1f))
            {
                g.DrawLine(separatorPen, midpoint, bounds.Top, midpoint, bounds.Bottom - 1);
            }
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            using (var borderPen = new Pen(e.ToolStrip.BackColor))
            {
                e.Graphics.DrawRectangle(borderPen, new Rectangle(Point.Empty, e.ToolStrip.Size));
            }
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Rectangle bounds = new Rectangle(Point.Empty, e.Item.Size);
            // Shrinks one pixel per side: a 30x22 item gets a 28x20 highlight at (1,1).
            bounds.Inflate(-1, -1);

            using (GraphicsPath path = GetRoundedRectanglePath(bounds, this.cornerRadius))
            {
                if (e.Item.Selected || e.Item.Pressed)
                {
                    using (SolidBrush selectedBrush = new SolidBrush(ColorTranslator.FromHtml("#D6E0F3")))
                    {
                        g.FillPath(selectedBrush, path);
                    }
                }
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle bounds = new Rectangle(Point.Empty, e.Item.Size);

            if (e.Item.Selected || e.Item.Pressed)
            {
                using (SolidBrush selectedBrush = new SolidBrush(ColorTranslator.FromHtml("#D6E0F3")))
                {
                    g.FillRectangle(selectedBrush, bounds);
                }
            }
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            // Inflate then trims a pixel per side: a 24x22 item goes from (-2,-1,26,23) to
            // (-1,0,24,21), one pixel past the left edge.
            Rectangle bounds = new Rectangle(-2, -1, e.Item.Width+2, e.Item.Height + 1);
            bounds.Inflate(-1, -1);

            using (GraphicsPath path = GetRoundedRectanglePath(bounds, 6))
            {
                // Pressed outranks hover, and hover outranks checked, so a checked button under
                // the mouse shows the hover fill.
                if (e.Item.Pressed)
                {
                    using (SolidBrush pressedBrush = new SolidBrush(ColorTranslator.FromHtml("#A3BDE3")))

                    {
                        g.FillPath(pressedBrush, path);
                    }
                    
                }
                else if (e.Item.Selected)
                {
                    using (SolidBrush selectedBrush = new SolidBrush(ColorTranslator.FromHtml("#D6E0F3")))
                    {
                        g.FillPath(selectedBrush, path);
                    }
                }
                else if (((ToolStripButton)e.Item).Checked)
                {
                    using (SolidBrush checkedBrush = new SolidBrush(ColorTranslator.FromHtml("#C1D6F3")))
                    {
                        g.FillPath(checkedBrush, path);
                    }
                }
            }
        }

        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            // Disabled items go to the base renderer; only enabled images are placed below.
            if (!e.Item.Enabled)
            {
                base.OnRenderItemImage(e);
                return;
            }

            Graphics g = e.Graphics;
            Rectangle bounds = e.ImageRectangle;
            Image image = e.Image;

            if (image != null)
            {
                // Centered at the image's own size, not scaled, then shifted one pixel left: a
                // 16-wide image in a 16-wide rectangle at x 3 lands at x 2.
                int x = bounds.X + (bounds.Width - image.Width) / 2 - 1;
                int y = bounds.Y + (bounds.Height - image.Height) / 2;
                e.Graphics.DrawImage(image, x, y, image.Width, image.Height);
            }
        }

        private GraphicsPath GetRoundedRectanglePath(Rectangle rect, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            // With rect (1,1,20,10) and radius 3, the corner squares start at x 1 or 14 and y 1 or
            // 5, the right ones pulled in one extra pixel; AddArc joins consecutive arcs with
            // lines.
            int diameter = radius * 2;

            path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90); // Top-left
            path.AddArc(rect.X + rect.Width - diameter - 1, rect.Y, diameter, diameter, 270, 90); // Top-right
            path.AddArc(rect.X + rect.Width - diameter - 1, rect.Y + rect.Height - diameter, diameter, diameter, 0, 90); // Bottom-right
            path.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 90, 90); // Bottom-left
            path.CloseFigure();

            // Callers dispose the returned path through their using blocks.
            return path;
        }
    }
}
