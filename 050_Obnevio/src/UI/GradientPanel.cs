using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;


#nullable disable

namespace Obnevio.UI
{
	/// <summary>
	/// Panel with attractive gradient.
	/// </summary>
	[Designer("System.Windows.Forms.Design.PanelDesigner, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
#if AddIn
	[System.AddIn.StandardAddIn()]
#endif
	public class GradientPanel : Panel
	{
		#region Private Fields
		private Color gradientColor = SystemColors.ControlLight;
		private LinearGradientMode gradientMode;
		private Color borderColor = Color.Black;
		private bool useBorder;
		private bool useGradient = true;
		#endregion

		#region Constructor
		public GradientPanel() : base()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// If the <see cref="BorderStyle"/> property is True, this property determines the border color of the GradientPanel.
		/// </summary>
		[DefaultValue(typeof(Color), "0, 0, 0")]
		public Color BorderColor
		{
			get { return borderColor; }
			set
			{
				if (borderColor != value)
				{
					this.borderColor = value;
					this.Invalidate(true);
				}
			}
		}

		/// <summary>
		/// If set to true, a border will be drawn around the panel.
		/// </summary>
		[DefaultValue(false)]
		public bool BorderStyle
		{
			get { return useBorder; }
			set
			{
				if (useBorder != value)
				{
					this.useBorder = value;
					this.Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Turn off or on the gradient shading.
		/// </summary>
		[DefaultValue(true)]
		public bool UseGradient
		{
			get { return useGradient; }
			set
			{
				if (useGradient != value)
				{
					this.useGradient = value;
					this.Invalidate(true);
				}
			}
		}

		/// <summary>
		/// This color will be painted at the bottom right corner of the GradientPanel.
		/// </summary>
		[DefaultValue(typeof(Color), "ControlLight")]
		public Color GradientColor
		{
			get { return gradientColor; }
			set
			{
				if (gradientColor != value)
				{
					this.gradientColor = value;
					this.Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Determines the direction of the gradient.
		/// </summary>
		[DefaultValue(LinearGradientMode.Horizontal)]
		public LinearGradientMode GradientMode
		{
			get { return gradientMode; }
			set
			{
				if (gradientMode != value)
				{
					this.gradientMode = value;
					this.Invalidate(true);
				}
			}
		}
        #endregion

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (UseGradient && Width > 0 && Height > 0)
			{
				Rectangle rect = new Rectangle(new Point(0, 0), Size);
				LinearGradientBrush backgroundBrush;

				using (backgroundBrush = new LinearGradientBrush(rect, this.BackColor, GradientColor, GradientMode))
				{
					e.Graphics.FillRectangle(backgroundBrush, rect);
				}
				if (useBorder)
				{
					using (Pen borderPen = new Pen(BorderColor))
					{
						e.Graphics.DrawRectangle(borderPen, new Rectangle(0, 0, rect.Width - 1, rect.Height - 1));
					}
				}
			}
			else
			{
				base.OnPaintBackground(e);
			}
		}

		protected override void OnResize(EventArgs eventargs)
		{
			base.OnResize(eventargs);

			this.Invalidate();
		}
	}
}
