using System;
using System.Linq;

namespace Obnevio.ClientAutomation
{
    /// <summary>
    /// Enum that defines the toolbar position.
    /// </summary>
    public enum ToolbarPosition
    {
        /// <summary>
        /// Attaches the toolbar to the top side of the window.
        /// </summary>
        Top = 0,

        /// <summary>
        /// Attaches the toolbar to the bottom side of the window.
        /// </summary>
        Bottom = 1,

        /// <summary>
        /// Attaches the toolbar to the left side of the window.
        /// </summary>
        Left = 2,

        /// <summary>
        /// Attaches the toolbar to the right side of the window.
        /// </summary>
        Right = 3,

        /// <summary>
        /// Divorces the toolbar from the sides of the window and floats
        /// it above the client area.
        /// </summary>
        Floating = 4
    }
}
