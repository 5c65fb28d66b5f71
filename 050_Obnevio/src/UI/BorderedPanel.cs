/*
 * Draws a one-pixel border in a chosen colour around a panel, keeping that colour as a cached pen
 * that is replaced on each change; Color.Empty drops the pen and the border with it.
 */
using System.Drawing;

#nullable disable

namespace Obnevio.UI
{
	public class BorderedPanel : System.Windows.Forms.Panel
	{
		private Pen borderPen;

		public BorderedPanel()
		{
			this.BorderStyle = System.Windows.Forms.BorderStyle.None;
		}

		public Color BorderColor
		{
			get
			{
                return this.borderPen == null ? Color.Empty : this.borderPen.Color;
			}
			set
			{
                if(this.BorderColor != value)
				{
					if(this.borderPen != null)
					{
						borderPen.Dispose();
					}
                    this.borderPen = value != Color.Empty ? new Pen(value) : null;
                    this.Invalidate();
				}
			}
		}

		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			if(this.borderPen != null)
			{
				// Subtracting one keeps the right and bottom edges inside the panel, since
				// DrawRectangle spans width plus one pixels.
				e.Graphics.DrawRectangle(this.borderPen, new Rectangle(0, 0, Width - 1, this.Height - 1));
			}
		}
	}
}
