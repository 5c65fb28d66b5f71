using System;
using System.Collections.Generic;

namespace Obnevio.Project
{
    /// <summary>
    /// A main menu bar: the top-level menus that LfMenuSystem reads, writes and registers by id.
    /// </summary>
    public class LfMainMenu
    {
        private readonly LfMenuCollection menus = new LfMenuCollection();

        public LfMenuCollection Menus
        {
            get { return menus; }
        }
    }

    /// <summary>
    /// The menus of a main menu.
    /// </summary>
    public class LfMenuCollection : List<LfMenu>
    {
        /// <summary>
        /// The menu with the key, or else the first with the name; null when there is none.
        /// </summary>
        public LfMenu this[string keyOrName]
        {
            get { return Find(menu => menu.Key == keyOrName) ?? Find(menu => menu.Name == keyOrName); }
        }
    }

    /// <summary>Names the menu that was added to or removed from a menu collection.</summary>
    public class LfMenuArgs : EventArgs
    {
    }

    /// <summary>Names the toolbar that was added to or removed from a toolbar collection.</summary>
    public class LfToolbarArgs : EventArgs
    {
    }

    /// <summary>The toolbars of a window.</summary>
    public class LfToolbarCollection : List<LfToolbar>
    {
    }

    /// <summary>Names the menu item whose name or type changed.</summary>
    public class MenuItemArgs : EventArgs
    {
    }
}
