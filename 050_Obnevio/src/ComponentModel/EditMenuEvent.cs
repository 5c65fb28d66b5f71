namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Enumeration that specifies what type of change the user made for the edit menu.
    /// </summary>
    public enum EditMenuEvent
    {
        /// <summary>None</summary>
        None = 0,

        /// <summary>Indicates the edit menu cut command</summary>
        Cut = 1,

        /// <summary>Indicates the edit menu copy command.</summary>
        Copy = 2,

        /// <summary>Indicates the edit menu paste command.</summary>
        Paste = 3,

        /// <summary>Indicates the edit menu select all command.</summary>
        SelectAll = 4,

        /// <summary>Indicates the edit menu delete command.</summary>
        Delete = 5,

        /// <summary>Occurs when the user clicks Undo.</summary>
        Undo = 6,

        /// <summary>Occurs when the user clicks Redo.</summary>
        Redo = 7,

        /// <summary>Indicates the user has invoked a custom menu item.</summary>
        Custom = 8
    }
}
