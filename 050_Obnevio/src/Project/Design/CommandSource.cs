namespace Obnevio.Project.Design
{
    /// <summary>
    /// Defines where a command was invoked from.
    /// </summary>
    public enum CommandSource
    {
        /// <summary>
        /// The source is not known.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// A toolbar.
        /// </summary>
        Toolbar = 1,
        /// <summary>
        /// A context menu.
        /// </summary>
        ContextMenu = 2,
        /// <summary>
        /// The main menu.
        /// </summary>
        MainMenu = 3,
        /// <summary>
        /// A command key.
        /// </summary>
        CommandKey = 4,
        /// <summary>
        /// Invoked from code.
        /// </summary>
        Programmatic = 5,
        /// <summary>
        /// A user control.
        /// </summary>
        UserControl = 6,
        /// <summary>
        /// A docked pop-up window.
        /// </summary>
        DockPopup = 7,
        /// <summary>
        /// The name other callers give <see cref="MainMenu"/>.
        /// </summary>
        Menu = MainMenu
    }
}
