using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Obnevio.UI.Toolbox2
{
	/// <summary>
	/// Implements a set of rendering information.
	/// </summary>
	public class ToolboxDrawingInfo : IToolboxDrawingInfo, IDisposable
	{
		#region Private fields

		private Color textColor = Color.Black;
		private Color backgroundColor = SystemColors.Control;
		private Color borderColor = SystemColors.Control;
		private Color gradientColor = SystemColors.Control;
		private LinearGradientMode gradientMode;
		private bool useGradient = false;
		private Font font = null;
		private bool drawBorder = true;
		/// <summary>
		/// NoPrefix makes '&amp;' in names draw literally instead of as a mnemonic underline.
		/// </summary>
		private TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine |
			TextFormatFlags.EndEllipsis | TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix;
		private bool drawFocusRectangle = false;
		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the text color.
		/// </summary>
		public virtual Color TextColor { get { return textColor; } set { textColor = value; } }

		/// <summary>
		/// Gets or sets the background color.
		/// </summary>
		public virtual Color BackgroundColor { get { return backgroundColor; } set { backgroundColor = value; } }

		/// <summary>
		/// Gets or sets the border color.
		/// </summary>
		public virtual Color BorderColor { get { return borderColor; } set { borderColor = value; } }

		/// <summary>
		/// Gets or sets a second background color.
		/// </summary>
		public virtual Color GradientColor { get { return gradientColor; } set { gradientColor = value; } }

		/// <summary>
		/// Gets or sets the gradient orientation.
		/// </summary>
		public virtual LinearGradientMode GradientMode { get { return gradientMode; } set { gradientMode = value; } }

		/// <summary>
		/// Gets or sets a value indicating whether to use a gradient or not.
		/// </summary>
		public virtual bool UseGradient { get { return useGradient; } set { useGradient = value; } }

		/// <summary>
		/// Gets or sets a value indicating whether to draw a border or not.
		/// </summary>
		public virtual bool DrawBorder { get { return drawBorder; } set { drawBorder = value; } }

		/// <summary>
		/// Gets or sets a value indicating whether to draw a focus rectangle or not.
		/// </summary>
		public virtual bool DrawFocusRectangle { get { return drawFocusRectangle; } set { drawFocusRectangle = value; } }

		/// <summary>
		/// Gets or sets the text format flags.
		/// </summary>
		public TextFormatFlags TextFormatFlags { get { return flags; } set { flags = value; } }

		/// <summary>
		/// Gets or sets the font to use to draw text.
		/// </summary>
		public virtual Font Font
		{
			get
			{
				return font;
			}
			set
			{
				// An equal font is not replaced. Otherwise the font held here is disposed and a
				// clone of the new one is stored, so this object owns its font and the caller
				// keeps ownership of the one it passed in.
				if (font == null || !font.Equals(value))
				{
					if (font != null)
						font.Dispose();

					if (value == null)
						font = null;
					else
						font = (Font)value.Clone();
				}
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Disposes the object, releasing all references.
		/// </summary>
		public virtual void Dispose()
		{
            // Only the cloned font is owned and released here; colours and flags need no cleanup.
            if (this.font != null)
            {
                this.font.Dispose();
                this.font = null;
            }
		}

		#endregion
    }
}
