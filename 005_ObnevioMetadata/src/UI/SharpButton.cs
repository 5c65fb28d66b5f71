/*
 * Draws a normal button, then paints its one-pixel outline and the four pixels just inside its
 * corners in the parent's background color so the edge blends into the parent.
 */
namespace Obnevio.Metadata.UI;

using System.Drawing;
using System.Windows.Forms;

public class SharpButton : Button
{
	protected override void OnPaint(PaintEventArgs pevent)
	{
		base.OnPaint(pevent);
		//Paint 4 corner points
		//Define rectangle
		Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
		using (Pen p = new Pen(this.Parent.BackColor))
		{
			// Width and Height minus one keep the outline on the last visible column and row.
			pevent.Graphics.DrawRectangle(p, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
		}

		using (Brush b = new SolidBrush(this.Parent.BackColor))
		{
			Point point1 = new Point(rect.X + 1, rect.Y + 1);
			// For a 10-pixel-wide button X is 1 + 10 - 3 = 8, the second-to-last column, mirroring
			// point1 at column 1.
			Point point2 = new Point((rect.X + 1) + rect.Width - 3, rect.Y + 1);
			Point point3 = new Point(rect.X + 1, (rect.Y + 1) + rect.Height - 3);
			Point point4 = new Point((rect.X + 1) + rect.Width - 3, (rect.Y + 1) + rect.Height - 3);
			Size size = new Size(1, 1);
			pevent.Graphics.FillRectangle(b, new Rectangle(point1, size));
			pevent.Graphics.FillRectangle(b, new Rectangle(point2, size));
			pevent.Graphics.FillRectangle(b, new Rectangle(point3, size));
			pevent.Graphics.FillRectangle(b, new Rectangle(point4, size));
		}
	}
}
