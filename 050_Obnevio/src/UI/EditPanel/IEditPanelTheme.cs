/*
 * Declares the read-only colors an edit panel theme supplies: title colors, header, footer and
 * container backgrounds, and the panel body's back, text and border colors.
 */
using System.Drawing;

namespace Obnevio.UI.EditPanel
{
    /// <summary>
    /// Provides the colors used to draw edit panels.
    /// </summary>
    public interface IEditPanelTheme
    {
        Color TitleBackColor { get; }

        Color HeaderPanelBackColor { get; }

        Color FooterPanelBackColor { get; }

        Color TitleGradientColor { get; }

        Color TitleTextColor { get; }

        /// <summary>
        /// These three selected colors mirror the unselected trio of TitleBackColor,
        /// TitleGradientColor and TitleTextColor.
        /// </summary>
        Color TitleSelectedBackColor { get; }

        Color TitleSelectedGradientColor { get; }

        Color TitleSelectedTextColor { get; }

        Color PanelContainerBackColor { get; }

        Color PanelBackColor { get; }

        Color PanelTextColor { get; }

        Color PanelBorderColor { get; }
    }
}
