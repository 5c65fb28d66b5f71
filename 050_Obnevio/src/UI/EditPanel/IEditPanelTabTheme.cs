using System.Drawing;

namespace Obnevio.UI.EditPanel
{
    /// <summary>
    /// Represents theme-able properties for the LtTab.
    /// </summary>
    public interface IEditPanelTabTheme
    {
        /// <summary>
        /// Gets the background color of the tab strip.
        /// </summary>
        Color TabStripBackColor { get; }

        /// <summary>
        /// Gets the border color of the tab.
        /// </summary>
        Color TabBorderColor { get; }

        /// <summary>
        /// Gets the color of the highlight when a tab is selected and the mouse is hovering over it.
        /// </summary>
        Color ButtonCheckedHighlight { get; }

        /// <summary>
        /// Gets the starting color of the gradient when a tab is checked. This color begins at the top of the tab.
        /// </summary>
        Color ButtonCheckedGradientBegin { get; }

        /// <summary>
        /// Gets the middle color of the gradient when a tab is checked.  This color applies at the middle of the tab.
        /// </summary>
        Color ButtonCheckedGradientMiddle { get; }

        /// <summary>
        /// Gets the ending color of the gradient when a tab is checked.  This color begins at the bottom of the tab.
        /// </summary>
        Color ButtonCheckedGradientEnd { get; }

        /// <summary>
        /// Gets the border color of a tab's highlight when a tab is selected and the mouse is hovering over it.
        /// </summary>
        Color ButtonCheckedHighlightBorder { get; }

        /// <summary>
        /// Gets the border color of a tab's highlight when a tab is selected.
        /// </summary>
        Color ButtonSelectedBorder { get; }
    }
}
