using System;

namespace Obnevio.Project
{
    /// <summary>
    /// Type of the menu items.
    /// </summary>
    public enum LfMenuItemType
    {
        /// <summary>
        /// Menu item is a regular button.
        /// </summary>
        Button,
        /// <summary>
        /// Menu item is a separator.
        /// </summary>
        Separator,
        /// <summary>
        /// Menu item is a check button that belongs to a radio group.
        /// When any item in a radio group is checked, all other items
        /// in the same group are unchecked.
        /// </summary>
        Choice,
        /// <summary>
        /// Menu item is a sub-menu button.
        /// </summary>
        DynamicSubMenu,
        /// <summary>
        /// The menu item is a custom item
        /// </summary>
        Custom
    }
}
