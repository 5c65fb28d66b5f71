using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Obnevio.Base.Menu
{
    /// <summary>
    /// List of menus that should be visited
    /// </summary>
    public enum MenuItemCategory
    {
        /// <summary>
        /// Padding menu category for root menus that need a small padding before it, such as the plugin options menu.
        /// </summary>
        PaddingRootMenu,
        /// <summary>
        /// Category of a root level menu that is always included in menu modification.
        /// Example: Configuration menu
        /// </summary>
        CommonRootMenu,
        /// <summary>
        /// Padding menu category that keeps an RTL shortcut string at no less than 30
        /// pixels from the end of the menu to which it is added.
        /// </summary>
        RtlShortPaddingSubMenu,
        /// <summary>
        /// Category of the sub level menu that is always included in menu modification.
        /// Example: target dropdown menus such as Train button dropdown menu
        /// </summary>
        CommonSubMenu,
        DropdownMenu,
        ToolbarMenu,
        HomeTabMenu,
        Document
    }
}
