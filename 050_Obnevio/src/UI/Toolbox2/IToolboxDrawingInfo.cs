using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Obnevio.UI.Toolbox2
{
    /// <summary>
    /// One drawing state for a toolbox member; a settings object holds one each for normal,
    /// selected, hot, and selected and hot.
    /// </summary>
    public interface IToolboxDrawingInfo : IDisposable
    {
        /// <summary>
        /// Gets or sets the color of the text.
        /// </summary>
        /// <value>The color of the text.</value>
        Color TextColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the background.
        /// </summary>
        /// <value>The color of the background.</value>
        Color BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        /// <value>The color of the border.</value>
        Color BorderColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the gradient end color.
        /// </summary>
        /// <value>The color of the gradient.</value>
        Color GradientColor { get; set; }

        /// <summary>
        /// Gets or sets the linear gradient mode.
        /// </summary>
        /// <value>The linear gradient mode.</value>
        LinearGradientMode GradientMode { get; set; }

        /// <summary>
        /// Determines whether a gradient will be used when filling the background.
        /// </summary>
        /// <value><c>true</c> if a gradient will be used; otherwise, <c>false</c>.</value>
        bool UseGradient { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a border will be drawn.
        /// </summary>
        /// <value><c>true</c> if a border will be drawn; otherwise, <c>false</c>.</value>
        bool DrawBorder { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether focus rectangles will be drawn around objects that can have the focus.
        /// </summary>
        bool DrawFocusRectangle { get; set; }

        /// <summary>
        /// Gets or sets the Windows Forms TextFormatFlags for an object.
        /// </summary>
        TextFormatFlags TextFormatFlags { get; set; }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        /// <value>The font.</value>
        Font Font { get; set; }
    }
}
