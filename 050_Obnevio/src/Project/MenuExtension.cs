using System;

namespace Obnevio.Project
{
    /// <summary>
    /// An extension to the <see cref="LfMenu"/>
    /// </summary>
    public abstract class MenuExtension
    {
        /// <summary>
        /// Creates a new <see cref="LfMenu"/> based on the class attributes and the <see cref="LfMainMenu"/> and context
        /// </summary>
        /// <param name="mainMenu">The main menu that the extension is attached to.  Before this method is called, the main menu
        /// has created the menu using the CreateMenu() method.</param>
        /// <param name="context">A service provider that provides services specific to the context</param>
        /// <returns>A new instance of the <see cref="LfMenu"/></returns>
        public abstract LfMenu CreateMenu(LfMainMenu mainMenu, IServiceProvider context);
    }
}
