/*
 * Declares a dependency requirement enum and the menu font and color settings a property edit
 * panel theme adds to the edit panel and tab themes.
 */
using Obnevio.UI.EditPanel;
using System.Drawing;

namespace Obnevio.UI.Properties
{
    public enum PropertyDependencyRequirement
    {
        /// <summary>
        /// IsSet shares the value 0, so code cannot tell the two members apart at run time.
        /// </summary>
        NotNull = 0,
        /// <summary>
        /// The watched property must have a value (the same as NotNull).
        /// </summary>
        IsSet = NotNull,
        IsValid = 1,
        None = 2
    }
    
    public interface IPropertyEditPanelMenuTheme
    {
        int MenuFontSize { get; }
 
        FontStyle MenuFontStyle { get; }
 
        int MenuBorderSize { get; }
    }

    public interface IPropertyEditPanelTheme : IEditPanelTheme, IEditPanelTabTheme
    {
        Color MenuBackColor { get; }

        Color MenuGradientColor { get; }

        Color MenuInnerBackColor { get; }

        Color MenuInnerGradientColor { get; }

        Color MenuInnerBorderColor { get; }

        Color MenuTextColor { get; }
    }
}
