using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Represents the ISupportTitleBarRenderer interface.
    /// </summary>
    public interface ISupportTitleBarRenderer //published interface
    {
        /// <summary>
        /// Gets the width of the border.
        /// </summary>
        int BorderWidth { get; }

        /// <summary>
        /// Gets the color of the border.
        /// </summary>
        Color BorderColor { get; }

        /// <summary>
        /// Gets the background color.
        /// </summary>
        Color BackColor { get; }

        /// <summary>
        /// Gets the gradient color.
        /// </summary>
        Color GradientColor { get; }

        /// <summary>
        /// Gets the gradient mode.
        /// </summary>
        LinearGradientMode GradientMode { get; }
    }
}
