using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Obnevio.Project;

namespace Obnevio.UI
{
	/// <summary>
	/// Draws a rounded light-gray border, a rounded hover highlight, shortened separators and
	/// shifted item text.
	/// </summary>
	internal class TakenMenuRenderer : ToolStripProfessionalRenderer
	{
		private int cornerRadius = 3; // Adjust the rounding level to your preference
		// Constructor
		public TakenMenuRenderer() : base( new ScanningCheckBoxColorTable())
		{
		}
		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{
			// Draw the border for the menu
			Graphics g = e.Graphics;
			// One pixel less each way, so the 1-pixel pen's right and bottom edges stay inside the
			// strip.
			Rectangle rect = new Rectangle(0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1);
			using (GraphicsPath path = GetRoundedRectanglePath(rect, cornerRadius))
			{
				using (Pen pen = new Pen(Color.LightGray, 1))
				{
					g.DrawPath(pen, path);
				}
			}
		}
		protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
		{
			// Override rendering for disabled items
			if (!e.Item.Enabled)
			{
				// Disabled items keep the base renderer's image drawing.
				base.OnRenderItemImage(e);
				return;
			}
			Graphics g = e.Graphics;
			Rectangle imageRect = e.ImageRectangle;
			Image image = e.Image;

			if (image != null)
			{
					// Calculate the image position
					int x = imageRect.X + (imageRect.Width - image.Width) / 2;
					// Centres the image at its own size, one pixel higher. A 16-pixel image in a
					// 20×22 rectangle at (2,0) is drawn at (4,2).
					int y = imageRect.Y + (imageRect.Height - image.Height) / 2 - 1;

					e.Graphics.DrawImage(image, x, y, image.Width, image.Height);
			}
		}
		protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
		{
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			// Create a copy of the original item bounds.
			Rectangle originalBounds = new Rectangle(Point.Empty, e.Item.Size);

			// Shrink the copy by 1 pixel on each side.
			originalBounds.Inflate(-1, -1);

			using (GraphicsPath path = GetRoundedRectanglePath(originalBounds, cornerRadius))
			{
				if (e.Item.Enabled) // This is for not changing the back color when it disabled item is hover with mouse
				{
					if (e.Item.Selected || e.Item.Pressed)
					{
						// Fill the item with a light blue color for the hover state
						using (SolidBrush brush = new SolidBrush(ColorTranslator.FromHtml("#D6E0F3")))
						{
							g.FillPath(brush, path);
						}
					}
				}
			}
		}
		protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
		{
			// Set the desired gray color for the separator line
			Color separatorColor = ColorTranslator.FromHtml("#E4E4E4");
			Graphics g = e.Graphics;
			Rectangle bounds = new Rectangle(Point.Empty, e.Item.Size);

			// Vertically centred and 30 pixels short on the image side: the left side for
			// left-to-right, the right side for right-to-left.
			if (e.ToolStrip.RightToLeft == RightToLeft.Yes)
			{
				int y = bounds.Top + (bounds.Height / 2);
				using (Pen pen = new Pen(separatorColor, 1))
				{
					 g.DrawLine(pen, bounds.Left, y, bounds.Right - 30, y);
				}
			}
			else
			{

				int y = bounds.Top + (bounds.Height / 2);
				using (Pen pen = new Pen(separatorColor, 1))
				{
					g.DrawLine(pen, bounds.Left + 30, y, bounds.Right, y);
				}

			}
		}
		protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
		{
			// Adjust the text position here
			Rectangle textRect = e.TextRectangle;
			bool isRTL = e.ToolStrip.RightToLeft == RightToLeft.Yes;
			// Moves text 20 pixels away from the image side and 2 down, mirrored for
			// right-to-left.
			textRect.Offset(!isRTL ? 20 : -20, 2); // Adjust the offset as needed
			ToolStripItemTextRenderEventArgs newArgs = new ToolStripItemTextRenderEventArgs(
			e.Graphics, e.Item, e.Text, textRect, e.TextColor, e.TextFont, e.TextFormat);

			base.OnRenderItemText(newArgs);

		}
		/// <summary>
		/// Left empty so no image-margin background is painted.
		/// </summary>
		protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
		{
			// Avoid painting the default ToolStrip background color on the left side
		}
		/// <summary>
		/// Four corner arcs of 2 × radius, clockwise from the top left. A radius of 3 gives 6×6
		/// corner boxes, so the rectangle needs at least that size. The caller disposes the
		/// returned path.
		/// </summary>
		private GraphicsPath GetRoundedRectanglePath(RectangleF rect, int radius)
		{
			GraphicsPath path = new GraphicsPath();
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
