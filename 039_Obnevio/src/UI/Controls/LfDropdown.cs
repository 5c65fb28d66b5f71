/*
 * Clips a context menu strip to a rounded rectangle once its window handle exists. The region is
 * computed from the size at that moment. For an overflow sub-dropdown, the rectangle is slightly
 * narrower and shorter and shifted right by half a pixel.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Obnevio.UI.Controls
{
    public class LfDropdown : ContextMenuStrip
    {
        private bool isOverflowSubDropdown;

        public LfDropdown(bool isOverflowSubDropdown)
        {
            this.isOverflowSubDropdown = isOverflowSubDropdown;
        }

        // override Region of the dropdown to have rounded corners
        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);

            int cornerRadius = 6;
            RectangleF rect = isOverflowSubDropdown
                ? new RectangleF( 0.5f, 0, this.Size.Width - 2, this.Size.Height - 1.75f)
                : new RectangleF(0, 0, this.Size.Width - .75f, this.Size.Height - .75f);

            using (GraphicsPath roundedPath = this.GetRoundedRectPath(rect, cornerRadius))
            {
                // now we can apply the rounded GraphicsPath to our Region.
                this.Region = new Region(roundedPath);
            }
        }

        /// <summary>
        /// The radius is used as each arc's bounding width and height, so with 6 each corner curve
        /// has a radius of 3 pixels. The four arcs run clockwise from the top-left corner and
        /// CloseFigure joins the last arc to the first.
        /// </summary>
        private GraphicsPath GetRoundedRectPath(RectangleF rect, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
            path.AddArc(rect.Right - radius, rect.Y, radius, radius, 270, 90);
            path.AddArc(rect.Right - radius, rect.Bottom - radius, radius, radius, 0, 90);
            path.AddArc(rect.X, rect.Bottom - radius, radius, radius, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
