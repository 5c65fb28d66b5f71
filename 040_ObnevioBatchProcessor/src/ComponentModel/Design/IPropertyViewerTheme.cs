/*
 * Adds to the edit-panel, tab and property edit-panel themes the colors for the viewer's command
 * link list and its process list.
 */
using System.Drawing;
using Obnevio.UI.EditPanel;
using Obnevio.UI.Properties;

namespace Obnevio.BatchProcessor.ComponentModel.Design;

/// <summary>
/// Maintains colors properties for the <see cref="IPropertyViewer"/>
/// </summary>
public interface IPropertyViewerTheme: IPropertyEditPanelTheme, IEditPanelTheme, IEditPanelTabTheme
{
    /// <summary>
    /// Command links have enabled and disabled colors, and the list also has instruction text and a
    /// background.
    /// </summary>
    Color CommandListLinkColor { get; }
    Color CommandListInstructionsColor { get; }
    Color CommandListDisabledLinkColor { get; }
    Color CommandListBackColor { get; }
    Color ProcessListLinkColor { get; }
    Color ProcessListBackColor { get; }
    Color ProcessListCategoryTextColor { get; }
    /// <summary>
    /// Category headers take a back color, a gradient color and a border color.
    /// </summary>
    Color ProcessListCategoryBackColor { get; }
    Color ProcessListCategoryGradientColor { get; }
    Color ProcessListCategoryBorderColor { get; }
}
