/*
 * A Button whose corners look clipped: after the normal button paint, it draws a one-pixel frame
 * around the edge in the parent's back color, then fills one pixel just inside each corner in that
 * same color. This hides the outer border line and the tip of each corner, so the button blends
 * into its container.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// This class draws a button with round corner.
    /// </summary>
    public class SharpButton : Button
    {
        /// <summary>
        /// Paint the corner of the button.
        /// </summary>
        /// <param name="pevent">Paint event.</param>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            Rectangle newRectangle = new Rectangle(0, 0, this.Width, this.Height);
            using (Pen p = new Pen(this.Parent.BackColor))
            {
                // Rectangle outlines cover Width-1 by Height-1 pixels from the origin, so
                // subtracting 1 keeps the frame on the last visible column and row.
                pevent.Graphics.DrawRectangle(p, newRectangle.X, newRectangle.Y,
                            newRectangle.Width - 1, newRectangle.Height - 1);
            }

            using (Brush b = new SolidBrush(this.Parent.BackColor))
            {
                Point topLeft = new Point(newRectangle.X + 1, newRectangle.Y + 1);
                // For a 75 by 23 button, the corner pixels land at (1,1), (73,1), (1,21) and
                // (73,21), one pixel in from the frame on each side.
                Point topRight = new Point(newRectangle.X + 1 + newRectangle.Width - 3,
                                 newRectangle.Y + 1);
                Point bottomLeft = new Point(newRectangle.X + 1,
                                 newRectangle.Y + 1 + newRectangle.Height - 3);
                Point bottomRight = new Point(newRectangle.X + 1 + newRectangle.Width - 3,
                                               newRectangle.Y + 1 + newRectangle.Height - 3);
                pevent.Graphics.FillRectangle(b, new Rectangle(topLeft, new Size(1, 1)));
                pevent.Graphics.FillRectangle(b, new Rectangle(topRight, new Size(1, 1)));
                pevent.Graphics.FillRectangle(b, new Rectangle(bottomLeft, new Size(1, 1)));
                pevent.Graphics.FillRectangle(b, new Rectangle(bottomRight, new Size(1, 1)));
            }
        }
    }
}
